/*
 * Pulses _AllPower on the shared material between 1 and 3, one full sine cycle per second.
 */
using UnityEngine;

public class ShieldEffectController : MonoBehaviour {
    
    private float _shieldEffectTime;
    
    // Use this for initialization
    void Start () {
	
    }
    private void Update() {
        this._shieldEffectTime += 360.0f * Time.deltaTime;
        float allPower = 2f + Mathf.Sin(this._shieldEffectTime * Mathf.Deg2Rad);
        this.renderer.sharedMaterial.SetFloat("_AllPower", allPower);
    }
}
