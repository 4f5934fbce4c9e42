/*
 * Plays a tanker's explosion effect and sound once the player comes within 80 units, then destroys
 * the tanker 10 seconds later.
 */
using UnityEngine;

public class ExplosionTankerController : MonoBehaviour 
{
	private Transform 	_playerTransform;
	private ParticleSystem _explosionEffect;
	
	private bool 		_isTrigger;
	
	void Start()
	{
		_playerTransform		= PlayerController.GetSharedInstance().transform;
		_explosionEffect		= transform.Find("TankExplosion").particleSystem;
		
		Renderer[] renderers		= _explosionEffect.GetComponentsInChildren<Renderer>();
		foreach(Renderer R in renderers)
		{
			// Writes to shared materials once at Start, so every renderer using those materials
			// gets these twist values.
			R.sharedMaterial.SetFloat("_QOffset", GameManager.GetSharedInstance()._twistValue);
			R.sharedMaterial.SetFloat("_yOffset", GameManager.GetSharedInstance()._twistYValue);
		}
	}
	
	void Update()
	{
		// The flag makes the explosion fire only once.
		if(!_isTrigger)
		{
			if(_playerTransform.position.z > transform.position.z - 80.0f)
			{
				_isTrigger			= true;
				_explosionEffect.Play();
				
				Destroy(gameObject, 10.0f);
				
				AudioManager.GetSharedInstance().PlayAudioSource("ChallengeRoad Explosion");
			}
		}
	}
}
