/*
 * Runs a one-shot gate opening. When the player gets within one and a half times the character's
 * top speed of the gate, it switches the camera, halts the player for 3.5 seconds and plays the
 * door animation. SetChallengeLoadTrigger claims the same flag instead: it plays the animation
 * from 0.8 seconds in, restores speed, shakes the camera and destroys the gate after five seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HalloweenThemeLastGateController : MonoBehaviour
{
	private Transform _playerTransform;

	private float _velocity;
	private bool _isTrigger;
	private bool _isTrigger2;

	private void Start()
	{
		this._playerTransform = PlayerController.GetSharedInstance().transform;
		this._velocity = CharacterInfoManager.GetSharedInstance()._maxVelocity;
	}

	/// <summary>
	/// Setting _isTrigger here keeps Update from also starting the door cinematic, provided this
	/// runs before the player reaches the trigger distance.
	/// </summary>
	public void SetChallengeLoadTrigger()
	{
		this._isTrigger = true;
		StartCoroutine(this.ChallengeRoadActionStart());
	}

	private void Update()
	{
		if (!this._isTrigger)
		{
			// E.g. a top speed of 20 triggers once the player is within 30 units of the gate along
			// z.
			if (this._playerTransform.position.z > transform.position.z - this._velocity * 1.5f)
			{
				this._isTrigger = true;
				StartCoroutine(this.OpenTheDoorCoroutine());
			}
		}
	}

	IEnumerator OpenTheDoorCoroutine()
	{
		CameraController.GetSharedInstance().SetCameraState(CameraController.CameraState.HalloweenLastCameraAction);
		PlayerController.GetSharedInstance().SetVelocityMultiply(0f);
		GameManager.GetSharedInstance().SetThemeChangeCinematic();
		yield return new WaitForSeconds(0.5f);
		animation.Play("Ghost_Door_open");
		yield return new WaitForSeconds(3f);
		PlayerController.GetSharedInstance().SetVelocityMultiply(1f);
		yield break;
	}

	private IEnumerator ChallengeRoadActionStart()
	{
		yield return new WaitForSeconds(1f);
		this.animation["Ghost_Door_open"].time = 0.8f;
		this.animation.Play("Ghost_Door_open");
		yield return new WaitForSeconds(0.2f);
		PlayerController.GetSharedInstance().SetVelocityMultiply(1f);
		CameraController.GetSharedInstance().CameraShakeOn(new Vector3(0.08f, 0.08f, 0.08f), 1f);
		Destroy(this.gameObject, 5f);
		yield break;
	}
}
