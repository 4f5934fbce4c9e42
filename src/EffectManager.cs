/*
 * Spawns and removes effects around the player and the game UI. Lasting effects are attached as
 * named children of the player's transform. The name lets each Play method skip a second copy and
 * each Remove or Stop method find it again. One-shot effects are destroyed by a delayed coroutine.
 * Coin and buck pickups are handed to a GetCoinSackEffectController created under the game UI.
 * Start caches the player and character transforms, so the effect methods expect Start to have
 * run.
 */
using UnityEngine;
using System.Collections;

public class EffectManager : MonoBehaviour
{
	private static EffectManager _sharedInstance;

	private Transform _playerTransform;
	private Transform _characterTransform;

    /// <summary>
    /// Lazily creates the manager, placed at z -1000. It is not marked to survive scene loads.
    /// </summary>
    public static EffectManager GetSharedInstance()
    {
        if (_sharedInstance == null)
        {
			GameObject obj = new GameObject("EffectManager");
			_sharedInstance = obj.AddComponent<EffectManager>();
			obj.transform.position = new Vector3(0.0f, 0.0f, -1000.0f);
        }
        return _sharedInstance;
    }

	void Start()
	{
		_playerTransform = PlayerController.GetSharedInstance().transform;
		_characterTransform = PlayerController.GetSharedInstance().GetCharacterTransform();
 	}

	/// <summary>
	/// Waits the given seconds of scaled game time, as WaitForSeconds does, before destroying the
	/// effect.
	/// </summary>
	IEnumerator DestroyEffect(GameObject effectObj, float delay)
	{
		yield return new WaitForSeconds(delay);

		Destroy(effectObj);
	}

	public void PlayMagnetEffect()
	{
		// Transform.Find with a plain name searches only direct children. The new instance is
		// renamed to "MagnetEffect" so this check and RemoveMagnetEffect match it.
		Transform effectTransform = _playerTransform.Find("MagnetEffect");
		if (effectTransform == null)
		{
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefab/Effect/FX_Magnetic"));
			obj.transform.parent = _playerTransform;
			obj.transform.localPosition = new Vector3(0.0f, 2.5f, 0.0f);
			obj.name = "MagnetEffect";
		}
	}

	public void RemoveMagnetEffect()
	{
		Transform effectTransform = _playerTransform.Find("MagnetEffect");
		if (effectTransform != null)
		{
			Destroy(effectTransform.gameObject);
		}
	}


	public void PlayMagnetIconEffect()
	{
		Transform effectTransform = _playerTransform.Find("MagnetIconEffect");
		if (effectTransform == null)
		{
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefab/Effect/MagnetEffect"));
			obj.transform.parent = _playerTransform;
			obj.transform.localPosition = new Vector3(0.0f, 2.5f, 0.0f);
			// Starts at zero scale and pops to 0.5 over 0.3 s with an overshooting ease.
			obj.transform.localScale = Vector3.zero;
			TweenManager.GetSharedInstance().ScaleEase(obj, TweenManager.EaseType.EaseOutBack, new Vector3(0.5f, 0.5f, 0.5f), 0.3f, false, null);
			obj.name = "MagnetIconEffect";
		}
	}

	public void RemoveMagnetIconEffect()
	{
		Transform effectTransform = _playerTransform.Find("MagnetIconEffect");
		if (effectTransform != null)
		{
			Destroy(effectTransform.gameObject);
		}
	}

	/// <summary>
	/// Not deduplicated: every call adds a new particle object, removed after 3 s.
	/// </summary>
	public void PlayGetBuckEffect()
	{
		GameObject obj = (GameObject)Instantiate(Resources.Load("Prefab/Effect/GetBuckParticleEffect"));
		obj.transform.parent = _playerTransform;
		obj.transform.localPosition = new Vector3(0.0f, 2.5f, 0.0f);

		StartCoroutine(DestroyEffect(obj, 3.0f));
	}

	public void PlayCurseEffect()
	{
		// Only the bottle is checked, so the aura is created together with it once.
		// StopCurseEffect removes both by name.
		Transform effectTransform = _playerTransform.Find("CurseBottle");
		if (effectTransform == null)
		{
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefab/Effect/CurseBottle"));
			obj.transform.parent = _playerTransform;
			obj.name = "CurseBottle";
			obj.transform.localPosition = new Vector3(0.0f, 1.5f, 0.0f);
			obj.transform.localScale = Vector3.zero;
            TweenManager.GetSharedInstance().ScaleEase(obj, TweenManager.EaseType.EaseOutBack, new Vector3(0.7f, 0.7f, 0.7f), 0.3f, false, null);

			GameObject auraObj = (GameObject)Instantiate(Resources.Load("Prefab/Effect/FX_Curse_Aura"));
			auraObj.transform.parent = _playerTransform;
			auraObj.name = "CurseAura";
			auraObj.transform.localPosition = new Vector3(0.0f, 1.0f, 0.0f);
		}
	}
	
	public void StopCurseEffect()
	{
		Transform effectTransform = _playerTransform.Find("CurseBottle");
		if (effectTransform != null)
		{
			Destroy(effectTransform.gameObject);
		}

		effectTransform = _playerTransform.Find("CurseAura");
		if (effectTransform != null)
		{
			Destroy(effectTransform.gameObject);
		}
    }

	/// <summary>
	/// Placed in world space rather than parented, so it stays where it was spawned. It is
	/// destroyed after 2 s.
	/// </summary>
	public void PlayFallInLavaEffect(Vector3 effectPos)
	{
		GameObject obj = (GameObject)Instantiate(Resources.Load("Prefab/Effect/FallInLavaEffect"));
		obj.transform.position = effectPos;

		StartCoroutine(DestroyEffect(obj, 2.0f));
	}
	
	public void PlayCharacterFlameEffect()
    {
		GameObject obj = (GameObject)Instantiate(Resources.Load("Prefab/Effect/CharacterFlameEffect"));
		// Parented to a spine bone of the character rig so it follows the animation. It has no
		// timed removal here.
		obj.transform.parent = _characterTransform.Find("Bip001 Spine/Bip001 Spine1");
		obj.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// The controller flies count pieces toward the gold counter and credits value per piece.
	/// isCoin changes only the pieces' look and scale.
	/// </summary>
	public void PlayGetCoinsEffect(Vector3 pos, int count, int value, bool isCoin, bool isMission = false)
	{
		GameObject obj = (GameObject)Instantiate(Resources.Load("Prefab/Effect/GetCoinsEffect"));
		obj.transform.parent = GameUIController.GetSharedInstance().GetGameUITransform();
		obj.transform.position = pos;
		obj.transform.localScale = Vector3.one;
		obj.GetComponent<GetCoinSackEffectController>().CreateCoin(count, value, GameUIController.GetSharedInstance().GetGoldUIPos(), isCoin, isMission);
	}

	/// <summary>
	/// Same as coins, but aimed at the cash counter and credited as cash.
	/// </summary>
	public void PlayGetBucksEffect(Vector3 pos, int count, int value = 1, bool isMission = false)
	{
		GameObject obj = (GameObject)Instantiate(Resources.Load("Prefab/Effect/GetCoinsEffect"));
		obj.transform.parent = GameUIController.GetSharedInstance().GetGameUITransform();
		obj.transform.position = pos;
		obj.transform.localScale = Vector3.one;
		obj.GetComponent<GetCoinSackEffectController>().CreateBucks(count, value, GameUIController.GetSharedInstance().GetCashUIPos(), isMission);
	}

	void Update()
	{
	}
}
