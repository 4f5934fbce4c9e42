/*
 * Drives the character and bike seen riding in the main-menu backdrop. On creation it builds the
 * selected bike with the rider seated on it, parents the main camera to itself, and later tweens
 * the camera into its final framing. Each frame it moves forward along z at a fixed speed, while
 * lane changes from SetDirection ease its x position toward -3, 0 or 3 and cross-fade lean
 * animations. On the ChallengeRoad background a coroutine keeps picking new lanes on a timer. The
 * shared materials it collects receive the twist offsets and emission colour.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainMenuCharacterController : MonoBehaviour
{
	// singleton
	private static MainMenuCharacterController _sharedInstance = null;
	
	private Transform _bikeTransform = null;

	private Transform _characterTransform = null;
	
	/// <summary>
	/// Starts at -1 so the first SetBikeObject call never matches it and always builds a bike.
	/// </summary>
	private int _bikeIndex = -1;
	
	private bool _isEvade = false;

	/// <summary>
	/// Lane sign used by Update: -1 for left, 0 for centre, 1 for right; the target x is this times
	/// 3.
	/// </summary>
	private int _evadeDirection = 0;

	public float _startX = 0;
	
	public float _evadeTime = 0;
	
	public float _evadeDuration = 0;
	
	private float _moveAcc = 0;
	
	private float _movePosX = 0;
	
	private float _velocity = 0;
	
	/// <summary>
	/// Distinct materials found under this object at Start; SetTwist and SetPlayerEmissionColor
	/// write to these shared assets rather than to per-renderer copies.
	/// </summary>
	private List<Material> _sharedMaterialList = new List<Material>();
	
	/// <summary>
	/// The first wait of the challenge-road loop is 10 seconds; after that the coroutine overwrites
	/// it with a value from 3 to 5.
	/// </summary>
	private float _challengeRoadSetDirectionCoolTime = 10;
	
	public DirectionNodeController.DirectionType _dirType = DirectionNodeController.DirectionType.Center;
	
	/////////////////////////////////////////////////////////////
	
	// singleton function
	public static MainMenuCharacterController GetSharedInstance()
	{
		// AddComponent runs Awake at once, so a lazily created instance also builds its bike and
		// takes over the camera before this returns.
		if(_sharedInstance == null)
		{
			GameObject sharedObject = new GameObject("MainMenuCharacter");
			_sharedInstance = sharedObject.AddComponent<MainMenuCharacterController>();
		}
		
		return _sharedInstance;
	}
	
	void Awake()
	{
		_sharedInstance = this;
		
		SetBikeObject(GameDataManager.GetSelectedBikeIndex());
		
		// Parenting the camera to this object makes it follow the forward motion applied in
		// LateUpdate.
		Camera.main.transform.parent = transform;
		Camera.main.transform.localPosition = new Vector3(3.5f, 2.9f, -5.4f);
		Camera.main.transform.localRotation = Quaternion.Euler(14.5f, -22f, 0);
		
		HeliSearchLightController.GetSharedInstance();
	}
	
	void Start()
	{
		TweenManager.GetSharedInstance().PositionEaseDelay(
			Camera.main.gameObject, TweenManager.EaseType.EaseInOutQuart, 
			new Vector3(3.37f, 4.27f, -6.1f), 1.5f, 0.5f, true, false, null);
		
		TweenManager.GetSharedInstance().RotationEaseDelay(
			Camera.main.gameObject, TweenManager.EaseType.EaseInOutQuart, 
			Quaternion.Euler(18.85f, -26.47f, 0), 1.5f, 0.5f, true, false, null);
		
		// Runs in Start, after Awake has built the bike and rider, so their materials are
		// included; the list is not rebuilt when SetBikeObject runs later.
		Renderer[] rendererList = transform.GetComponentsInChildren<Renderer>();
		foreach(Renderer render in rendererList)
		{
			foreach(Material material in render.sharedMaterials)
			{
				if(_sharedMaterialList.Contains(material) == false)
					_sharedMaterialList.Add(material);
			}
		}
		
		if(MainMenuUIBackgroundController.GetSharedInstance().GetBackgroundTheme() == BackgroundManager.BackgroundTheme.ChallengeRoad)
		{
			HeliSearchLightController.GetSharedInstance().SetOnOff(true);
			
			StartCoroutine(ChallengeRoadCoroutine());
		}
		else
		{
			HeliSearchLightController.GetSharedInstance().SetOnOff(false);
		}
		
		SetTwist(20, -10);
		
		//Set player emission color
		SetPlayerEmissionColor(Color.black);
	}
	
	public Transform GetCharacterTransform()
	{
		return _characterTransform.Find("Bip001/Bip001 Pelvis");
	}
	
	public float GetPlayerVelocity()
	{
		return _velocity;
	}
	
	public void SetBikeObject(int index)
	{
		// Set before the same-bike check, so the menu speed cap is refreshed even when the bike is
		// unchanged.
		CharacterInfoManager.GetSharedInstance()._maxVelocity = Constants._playerMaxVelocity[index] * 0.7f;
		
		if(_bikeIndex == index)
			return;
		
		_bikeIndex = index;
		
		if(_bikeTransform != null)
		{
			Destroy(_bikeTransform.gameObject);
		}
		
		GameObject newPrefab = Instantiate(Resources.Load("Prefab/Bike/Bike_" + index)) as GameObject;
		newPrefab.name = "Bike";
		newPrefab.transform.parent = transform;
		newPrefab.transform.localPosition = Vector3.zero;
		newPrefab.transform.localRotation = Quaternion.identity;
		
		newPrefab.AddComponent<MainMenuBikeCollisionController>();
		
		BikeColorController bikeController = newPrefab.GetComponent<BikeColorController>() as BikeColorController;
		bikeController.SetBikeTexture(GameDataManager.GetBikeColorSelectedIndex(index));
		
		_bikeTransform = newPrefab.transform;
		
		// Bikes 0 and 1 share the Bike_0 and BikeRide_0 animation folders; _bikeIndex keeps the
		// real index for colours and the effect check below.
		if(index < 2)
			index = 0;
		
		_bikeTransform.animation.AddClip(Resources.Load("Animation/Bike/Bike_" + index + "/" + Constants._aniNameRun) as AnimationClip, Constants._aniNameRun);
		_bikeTransform.animation[Constants._aniNameRun].clip.wrapMode = WrapMode.Loop;
		
		_bikeTransform.animation.AddClip(Resources.Load("Animation/Bike/Bike_" + index + "/" + Constants._aniNameLeftRun) as AnimationClip, Constants._aniNameLeftRun);
		_bikeTransform.animation[Constants._aniNameRun].clip.wrapMode = WrapMode.Loop;
		
		_bikeTransform.animation.AddClip(Resources.Load("Animation/Bike/Bike_" + index + "/" + Constants._aniNameRightRun) as AnimationClip, Constants._aniNameRightRun);
		_bikeTransform.animation[Constants._aniNameRun].clip.wrapMode = WrapMode.Loop;
		
		_bikeTransform.Find("Sheet/Booster01").gameObject.SetActive(false);
		_bikeTransform.Find("Sheet/Shackles").gameObject.SetActive(false);
		
		GameObject characterPrefab = Instantiate(Resources.Load("Prefab/Character/Amanda")) as GameObject;
		characterPrefab.name = "Character";
		characterPrefab.transform.parent = _bikeTransform.transform.Find("Sheet");
		characterPrefab.transform.localPosition = Vector3.zero;
		characterPrefab.transform.localRotation = Quaternion.identity;
		
		_characterTransform = characterPrefab.transform;
		
		CharacterColorController colorController = _characterTransform.GetComponent<CharacterColorController>() as CharacterColorController;
		colorController.SetCharacterColor(_bikeIndex, GameDataManager.GetBikeColorSelectedIndex(_bikeIndex));
		
		_characterTransform.animation.AddClip(Resources.Load("Animation/Character/BikeRide_" + index + "/run_front") as AnimationClip, Constants._aniNameRun);
		_characterTransform.animation[Constants._aniNameRun].clip.wrapMode = WrapMode.Loop;
		
		_characterTransform.animation.AddClip(Resources.Load("Animation/Character/BikeRide_" + index + "/run_left") as AnimationClip, Constants._aniNameLeftRun);
		_characterTransform.animation[Constants._aniNameRun].clip.wrapMode = WrapMode.Loop;
		
		_characterTransform.animation.AddClip(Resources.Load("Animation/Character/BikeRide_" + index + "/run_right") as AnimationClip, Constants._aniNameRightRun);
		_characterTransform.animation[Constants._aniNameRun].clip.wrapMode = WrapMode.Loop;
		
		_bikeTransform.animation.Play(Constants._aniNameRun);
		_characterTransform.animation.Play(Constants._aniNameRun);
		
		_bikeTransform.Find("Parent_Bone/Parent_Point/Body_Bone/RagdollColliderNode").collider.enabled = false;
		
		// Forward speed uses entry 3 of the velocity table scaled by 0.7 for every bike, not the
		// selected bike's entry.
		_velocity = Constants._playerMaxVelocity[3] * 0.7f;
		
		if(_bikeIndex == 5 || _bikeIndex == 4)
		{
			_bikeTransform.Find("Body_0").GetComponent<TronEffectController>().SetOnTronEffectCycle(3, 0.1f, 2);
		}
	}
	
	public void SetTwist(float twistValue, float yValue)
	{
		foreach(Material material in _sharedMaterialList)
		{
			material.SetFloat("_QOffset", twistValue);
			material.SetFloat("_yOffset", yValue);
		}
	}
	
	public void SetPlayerEmissionColor(Color emissionColor)
	{
		foreach(Material material in _sharedMaterialList)
		{
			material.SetColor("_Color", emissionColor);
		}
	}
	
	public void SetDirection(DirectionNodeController.DirectionType dirType)
	{
		// Repeating the current lane is ignored, so no animation restarts and the ease in progress
		// is left as it is.
		if(_dirType == dirType)
			return;
		
		switch(dirType)
		{
		case DirectionNodeController.DirectionType.Left:
			if(_dirType != DirectionNodeController.DirectionType.Left)
			{
				_bikeTransform.animation.CrossFade(Constants._aniNameLeftRun, 0.3f);
				_characterTransform.animation.CrossFade(Constants._aniNameLeftRun, 0.3f);
				_evadeDirection = -1;
			}
			break;
		// Returning to centre leans the opposite way to the current lane: from Left it plays the
		// right-lean clip, and from Right it plays the left-lean clip.
		case DirectionNodeController.DirectionType.Center:
			if(_dirType == DirectionNodeController.DirectionType.Left)
			{
				_bikeTransform.animation.CrossFade(Constants._aniNameRightRun, 0.3f);
				_characterTransform.animation.CrossFade(Constants._aniNameRightRun, 0.3f);
				_evadeDirection = 0;
			}
			else if(_dirType == DirectionNodeController.DirectionType.Right)
			{
				_bikeTransform.animation.CrossFade(Constants._aniNameLeftRun, 0.3f);
				_characterTransform.animation.CrossFade(Constants._aniNameLeftRun, 0.3f);
				_evadeDirection = 0;
			}
			break;
		case DirectionNodeController.DirectionType.Right:
			if(_dirType != DirectionNodeController.DirectionType.Right)
			{
				_bikeTransform.animation.CrossFade(Constants._aniNameRightRun, 0.3f);
				_characterTransform.animation.CrossFade(Constants._aniNameRightRun, 0.3f);
				_evadeDirection = 1;
			}
			break;
		// Random chooses one of the two lanes other than the current one with even odds and
		// recurses; the recursive call updates all state, so this branch returns early.
		case DirectionNodeController.DirectionType.Random:
			if(_dirType == DirectionNodeController.DirectionType.Left)
			{
				if(Random.value > 0.5f)
					SetDirection(DirectionNodeController.DirectionType.Center);
				else
					SetDirection(DirectionNodeController.DirectionType.Right);
			}
			else if(_dirType == DirectionNodeController.DirectionType.Center)
			{
				if(Random.value > 0.5f)
					SetDirection(DirectionNodeController.DirectionType.Left);
				else
					SetDirection(DirectionNodeController.DirectionType.Right);
			}
			else
			{
				if(Random.value > 0.5f)
					SetDirection(DirectionNodeController.DirectionType.Left);
				else
					SetDirection(DirectionNodeController.DirectionType.Center);
			}
			
			return;
		}
		
		_dirType = dirType;
		
		_evadeTime = 0;
		// Raw duration is 0.15 seconds per unit of x distance to the target lane; e.g. moving from
		// x = 0 to the right lane (x = 3) gives 0.45.
		_evadeDuration = Mathf.Abs(_evadeDirection * 3 - transform.position.x) * 0.15f;
		// The raw value is divided by 0.9 and passed through the ease-out curve between 0 and 0.9;
		// in the example above the curve receives 0.5.
		_evadeDuration = TweenManager.easeOutQuad(0, 0.9f, _evadeDuration / 0.9f);
		_startX = transform.position.x;
	}
	
	//////////////////////////////////////////////////////////////////////
	
	void Update()
	{
		// When the duration is 0, because the character is already on the target lane, no movement
		// is applied.
		if(_evadeTime < _evadeDuration)
		{
			_movePosX = TweenManager.easeInOutQuad(_startX, _evadeDirection * 3, _evadeTime / _evadeDuration);
			_evadeTime += Time.deltaTime;
			
			// In the final 0.3 seconds of the move it cross-fades back to the straight run clip,
			// so the lean unwinds as the lane is reached.
			if(_evadeTime >= _evadeDuration - 0.3f)
			{
				_bikeTransform.animation.CrossFade(Constants._aniNameRun, 0.3f);
                _characterTransform.animation.CrossFade(Constants._aniNameRun, 0.3f);
					
			}
		}
	}
	
	private IEnumerator ChallengeRoadCoroutine()
	{
		// The coroutine restarts itself after each change, so it keeps running until this object
		// is destroyed or disabled.
		yield return new WaitForSeconds(_challengeRoadSetDirectionCoolTime);
		
		_challengeRoadSetDirectionCoolTime = Random.value * 2 + 3;
		
		// Random.Range with integers excludes the maximum, so this passes only the enum values 0
		// and 1.
		SetDirection((DirectionNodeController.DirectionType)Random.Range(0, 2));
		
		StartCoroutine(ChallengeRoadCoroutine());
	}
	
	void LateUpdate()
	{
		float movePosZ = transform.position.z + _velocity * Time.deltaTime;
		// y is pinned to 0 and x comes from the eased lane position, so Update only computes
		// _movePosX and this step applies it.
		transform.position = new Vector3(_movePosX, 0, movePosZ);
	}
}
