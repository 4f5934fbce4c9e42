/*
 * Drives one falling-truck obstacle on the challenge road. A lazily built singleton carries two
 * trailer models and switches between them on each SetOnFallingTruck call. The truck is placed 220
 * units ahead of the player and runs at 40% of the player's max velocity. When the player comes
 * within 20 units it charges at full player speed and asks a chasing cop to ram it. A crash plays
 * a random breaking animation, a sound and delayed sparks while speed eases to zero over 4
 * seconds. Every frame also pushes the game's twist values into the trailers' shared materials.
 */
using UnityEngine;
using System.Collections;

public class ChallengeRoadTraillerController : MonoBehaviour 
{
	/// <summary>
	/// Update sets velocity only in Run, Charge and Crashed; in CrashByPlayer it no longer touches
	/// the rigidbody's velocity.
	/// </summary>
	private enum TraillerState
	{
		Off,
		Run,
		Charge,
		Crashed,
		CrashByPlayer
	}
	
	private static ChallengeRoadTraillerController _sharedInstance;
	
	/// <summary>
	/// Starts at 1 so the first SetOnFallingTruck switches to 0 and shows the normal trailer first;
	/// later calls go 1, 0, 1 and so on.
	/// </summary>
	private int 			_currTraillerIndex 	= 1;
	private GameObject[] 	_traillerObject;
	private TraillerState 	_traillerState;
	
	private float			_playerVelocity;
	private Transform		_playerTransform;
	private float 			_velocity;
	private float			_crashTime;
	
	private ParticleSystem[] _rearSparkParticle;
	private ParticleSystem[] _frontSparkParticle;
	
	private System.Collections.Generic.List<Material> _sharedMaterialList = new System.Collections.Generic.List<Material>();
	
	/// <summary>
	/// Builds the host on the first call: a 6000-mass rigidbody that can only move along Z, an
	/// ObjectController of the falling-truck type, layer 12, and both trailer prefabs under the
	/// names Awake looks up. This component is added last because its Awake runs during
	/// AddComponent and needs those children.
	/// </summary>
	public static ChallengeRoadTraillerController GetSharedInstance()
	{
		if(_sharedInstance == null)
		{
			GameObject go = new GameObject("ChallengeRoadTraillerController");
			go.AddComponent<Rigidbody>();
       		go.rigidbody.mass 		= 6000;
			go.rigidbody.interpolation 	= RigidbodyInterpolation.Interpolate;
			go.rigidbody.constraints = RigidbodyConstraints.FreezePositionX|RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;

			go.AddComponent<ObjectController>().SetObjectType(ObjectManager.ObjectType.ChallengeRoadFallingTruck);
			go.layer 				= 12;
			
			GameObject go2 			= (GameObject)Instantiate(Resources.Load("Prefab/Object/ChallengeRoadTheme/ChallengeRoadTrailler"));
			go2.transform.parent 	= go.transform;			
			go2.name 				= "NormalFallingTrailler";
			
			GameObject up_go 		= (GameObject)Instantiate(Resources.Load("Prefab/Object/ChallengeRoadTheme/ChallengeRoadTraillerBig"));
			up_go.transform.parent 	= go.transform;			
			up_go.name 				= "BigFallingTrailler";
			
			_sharedInstance = go.AddComponent<ChallengeRoadTraillerController>();
		}		
		
		return _sharedInstance;		
	}
	
	void Awake()
	{		
		// Index 0 is the normal trailer and index 1 the big one; the names must match those set in
		// GetSharedInstance, or Find returns null and .gameObject throws.
		_traillerObject 		= new GameObject[2];
		_traillerObject[0] 		= transform.Find("NormalFallingTrailler").gameObject;
		_traillerObject[1] 		= transform.Find("BigFallingTrailler").gameObject;
		
		_playerTransform		= PlayerController.GetSharedInstance().transform;
		// Read once here, so later changes to the max velocity do not reach this truck.
		_playerVelocity			= CharacterInfoManager.GetSharedInstance()._maxVelocity;

		_frontSparkParticle		= new ParticleSystem[2];
		_rearSparkParticle		= new ParticleSystem[2];
		
		_frontSparkParticle[0]	= Util.SearchHierarchyForNode(_traillerObject[0].transform, "FrontSpark").particleSystem;
		_frontSparkParticle[1]	= Util.SearchHierarchyForNode(_traillerObject[1].transform, "FrontSpark").particleSystem;
		_rearSparkParticle[0]	= Util.SearchHierarchyForNode(_traillerObject[0].transform, "RearSpark").particleSystem;
		_rearSparkParticle[1]	= Util.SearchHierarchyForNode(_traillerObject[1].transform, "RearSpark").particleSystem;
	}
	
	void Start()
	{
		// Collects each distinct shared material, so Update sets the twist values once per
		// material rather than once per renderer.
		for(int i = 0; i < 2; i++)
		{
			Renderer[] renderer = _traillerObject[i].GetComponentsInChildren<Renderer>();
			foreach(Renderer R in renderer)
			{
				Material m = R.sharedMaterial;
				if(!_sharedMaterialList.Contains(m))
				{
					_sharedMaterialList.Add(m);
				}	
			}
		}		

		// Both trailers stay hidden until SetOnFallingTruck.
		SetOffFallingTruck();
	}
	
	public void SetOnFallingTruck()	
	{			
		_currTraillerIndex						= _currTraillerIndex == 0 ? 1 : 0;		
		_traillerObject[0].SetActive(_currTraillerIndex == 0 ? true : false);		
		_traillerObject[1].SetActive(_currTraillerIndex == 1 ? true : false);
		_traillerObject[_currTraillerIndex].transform.parent	= transform;
		
		// Re-applies the Z-only constraints, because Update skips all movement while the
		// constraints are None.
		rigidbody.constraints 									= RigidbodyConstraints.FreezePositionX|RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
		// For example, a player at z=1000 puts the truck at z=1220, centred on x=0.
		transform.position 										= new Vector3(0, 0, _playerTransform.position.z + 220.0f);				
		transform.rotation 										= Quaternion.identity;
		
		_traillerState 											= TraillerState.Run;
		
		_crashTime 												= 0;
		// Only a placeholder; the first Run frame in Update overwrites it.
		_velocity												= 0.1f;
		
		// Clears sparks left over from an earlier crash of this trailer.
		_frontSparkParticle[_currTraillerIndex].Stop();		
		_rearSparkParticle[_currTraillerIndex].Stop();
		
		_traillerObject[_currTraillerIndex].animation.Play("run");
	}
	
	public void SetOffFallingTruck()
	{					
		_traillerObject[0].SetActive(false);		
		_traillerObject[1].SetActive(false);
	}

	/// <summary>
	/// Stops the animation and moves to a state that Update ignores, so the body is no longer
	/// driven.
	/// </summary>
	public void CrashByBoostPlayer()
	{
		_traillerObject[_currTraillerIndex].animation.Stop();
		_traillerState													= TraillerState.CrashByPlayer;
	}
	
	public void SetCrash()
	{
		// Only a charging truck can crash. Calls made in any other state are ignored, so the
		// CheckCrash fallback does nothing once a cop has already crashed it.
		if(_traillerState == TraillerState.Charge)
		{
			if(Random.value > 0.5f)
			{
				// Each trailer has its own clip names; the coin flip picks a left-side or
				// right-side break for the active one.
				_traillerObject[_currTraillerIndex].animation.CrossFade(_currTraillerIndex == 0 ? "breaking_R_center" : "MaxTruck_breaking_L_Left", 0.3f);				
			}
			else
			{
				_traillerObject[_currTraillerIndex].animation.CrossFade(_currTraillerIndex == 0 ? "breaking_L_center" : "MaxTruck_breaking_R_right", 0.3f);				
			}
			
			_traillerState												= TraillerState.Crashed;			
			_traillerObject[_currTraillerIndex].audio.Play();			
			AudioManager.GetSharedInstance().PlaySimple3DSound("Sounds/Theme/SFX_STG7_Challenge_Car_Crash_3D", transform.position);
			
			StartCoroutine(SparkParticleOn());			
		}
	}
	
	/// <summary>
	/// Sparks start 2.5 s after the crash and run for 1.5 s on whichever trailer index is current
	/// at that moment.
	/// </summary>
	IEnumerator SparkParticleOn()
	{
		yield return new WaitForSeconds(2.5f);
		
		_frontSparkParticle[_currTraillerIndex].Play();		
		_rearSparkParticle[_currTraillerIndex].Play();
		
		yield return new WaitForSeconds(1.5f);

		_frontSparkParticle[_currTraillerIndex].Stop();		
		_rearSparkParticle[_currTraillerIndex].Stop();
	}
	
	/// <summary>
	/// If neither side has a chasing cop, the truck crashes at once. With one cop, that cop
	/// charges; with both, one is picked at random. CheckCrash then forces the crash after 1.8 s.
	/// </summary>
	private void ChasingCopCharge()
	{
		if(ChallengeRoadTrafficManager.GetSharedInstance().GetLeftChasingCop() == null &&
			ChallengeRoadTrafficManager.GetSharedInstance().GetRightChasingCop() == null)
		{
			SetCrash();						
		}
		else if(ChallengeRoadTrafficManager.GetSharedInstance().GetLeftChasingCop() == null)
		{
			ChallengeRoadTrafficManager.GetSharedInstance().RightCopCharge();						
			StartCoroutine(CheckCrash());			
		}
		else if(ChallengeRoadTrafficManager.GetSharedInstance().GetRightChasingCop() == null)
		{			
			ChallengeRoadTrafficManager.GetSharedInstance().LeftCopCharge();						
			StartCoroutine(CheckCrash());			
		}
		else
		{			
			if(Random.value > 0.5f)
			{				
				ChallengeRoadTrafficManager.GetSharedInstance().LeftCopCharge();
			}
			else
			{
				ChallengeRoadTrafficManager.GetSharedInstance().RightCopCharge();
			}
									
			StartCoroutine(CheckCrash());
		}
	}	
	
	IEnumerator CheckCrash()
	{
		yield return new WaitForSeconds(1.8f);
		
		if(_traillerState != TraillerState.Crashed)
		{
			SetCrash();			
		}
	}
	
	void Update()
	{
		foreach(Material m in _sharedMaterialList)
		{
			m.SetFloat("_QOffset", GameManager.GetSharedInstance()._twistValue);
			m.SetFloat("_yOffset", GameManager.GetSharedInstance()._twistYValue);
		}
		
		// With the constraints cleared, motion is left to physics; the material update above still
		// runs.
		if(rigidbody.constraints == RigidbodyConstraints.None) return;
		
		switch(_traillerState)
		{
		case TraillerState.Run:
			
			// For example, a max velocity of 20 gives 8 units/s while the player closes in.
			_velocity												= _playerVelocity * 0.4f;			
			rigidbody.velocity										= new Vector3(0.0f, 0.0f, _velocity);
			
			if(_playerTransform.position.z > transform.position.z - 20.0f)
			{
				_velocity											= _playerVelocity * 1.0f;
				_traillerState										= TraillerState.Charge;				
				ChasingCopCharge();
			}			
			break;
			
		case TraillerState.Charge:
			
			rigidbody.velocity										= new Vector3(0.0f, 0.0f, _velocity);			
			break;
			
		case TraillerState.Crashed:
			// Eases from full player speed to 0 over 4 s; at _crashTime=2 the ease input is 0.5.
			// After 4 s the last computed velocity is kept.
			if(_crashTime < 4.0f)
			{
				_velocity										= TweenManager.easeInQuart(1.0f, 0.0f, _crashTime/4.0f) * _playerVelocity;				
				_crashTime										+= Time.deltaTime;
			}				
			
			rigidbody.velocity									= new Vector3(0, 0, _velocity);
			
			// Only the trailer models are hidden, so the host and this Update keep running until
			// the next SetOnFallingTruck.
			if(transform.position.z < _playerTransform.position.z - 50.0f)
			{
				SetOffFallingTruck();				
			}
			
			break;
			
		case TraillerState.CrashByPlayer:
			
			break;
		}
	}
}
