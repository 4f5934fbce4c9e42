/*
 * Plays the health potion pickup effect: a burst object scales in while 25 or 50 cloned particles
 * spread out around it and then fly to the heart icon of the game UI, each destroyed when it
 * arrives.
 */
using UnityEngine;
using System.Collections;

public class NormalHealthPotionEffectController : MonoBehaviour {

    private GameObject _effectObject;
    private GameObject _healthParticleSprite;
    private bool _isLargePotion;

    /// <summary>
    /// Requires Awake to have found both children; the burst object is destroyed three seconds
    /// after this call, so it can be shown only once per component.
    /// </summary>
    public void SetOnEffect(bool isLarge) {
        this._isLargePotion = isLarge;
        this._effectObject.SetActive(true);
        TweenManager.GetSharedInstance().ScaleEase(this._effectObject, TweenManager.EaseType.EaseOutBack, Vector3.zero, Vector3.one, 0.3f);
        for (int i=0; i<(this._isLargePotion ? 50 : 25); i++) {
            
            this.StartCoroutine(this.HeathParticleAction());
        }
        
        Destroy(this._effectObject, 3f);
    }
    
    
    
    /// <summary>
    /// Each particle gets a scale from 0.5 to 1, a target within 120 units of the centre and a
    /// spread time from 0.3 to 0.5 seconds; e.g. with 0.4 the outward tween is stopped at 0.36
    /// seconds, before its end, and the flight to the heart takes another 0.4 to 0.6 seconds.
    /// </summary>
    private IEnumerator HeathParticleAction() {
        GameObject particleObj = Instantiate(this._healthParticleSprite) as GameObject;
        particleObj.transform.parent = this._healthParticleSprite.transform.parent;
        particleObj.transform.localPosition = Vector3.zero;
        particleObj.transform.localScale = Vector3.one * (0.5f + Random.value * 0.5f);
        particleObj.GetComponent<UISprite>().enabled = true;
        particleObj.transform.GetChild(0).GetComponent<UISprite>().enabled = true;
        Vector2 randPos = Random.insideUnitCircle * 120f;
        float delta_time = 0.3f + Random.value * 0.2f;
        TweenManager.GetSharedInstance().PositionEase(particleObj, TweenManager.EaseType.EaseOutSine, new Vector3(randPos.x, randPos.y, 0f), delta_time, true, false);
        yield return new WaitForSeconds(delta_time * 0.9f);
        TweenManager.GetSharedInstance().PositionEaseStop(particleObj);
        delta_time = 0.4f + Random.value * 0.2f;
        TweenManager.GetSharedInstance().PositionEase(particleObj, TweenManager.EaseType.EaseInQuint, GameUIController.GetSharedInstance().GetHeartSpritePosition(), delta_time, false, false, HealthParticleMoveEndEvent, particleObj);
    }
    
    private void HealthParticleMoveEndEvent(object obj) {
        GameObject particleObj = obj as GameObject;
        Destroy(particleObj);
    }
    
    // Use this for initialization
    void Awake() {
        this._effectObject = this.transform.Find("Fx_Health_Item").gameObject;
        this._healthParticleSprite = this.transform.Find("HealthParticleSprite").gameObject;
    }
    
}
