/*
 * Drives a spotlight that hovers above and behind the player, with a looping 3D helicopter sound.
 * GetSharedInstance builds the light switched off. SetOnOff picks the main-menu character or the
 * in-game player as the target and places the light. While the light is on, Update slowly turns it
 * toward the target and eases it after the target's z, adding a small random drift.
 */
using UnityEngine;

public class HeliSearchLightController : MonoBehaviour
{
	private static HeliSearchLightController _sharedInstance;

	/// <summary>
	/// Drift state: the offset moves from the old to the new random point over _randomFlightTime
	/// seconds.
	/// </summary>
	private float _randomFlightTime = 1.0f;
	private float _randomFlightCurrTime = 0.0f;
	private Vector3 _randomFlightPos = Vector3.zero;
    private Vector3 _randomFlightOldPos = Vector3.zero;

	private Transform _playerTransform;

    public static HeliSearchLightController GetSharedInstance()
    {
        if (_sharedInstance == null)
        {
			GameObject obj = new GameObject("HeliSearchLightController");
			_sharedInstance = obj.AddComponent<HeliSearchLightController>();
            Light light = obj.AddComponent<Light>();
            light.type = LightType.Spot;
            light.intensity = 2.7f;
            light.range = 85;
            light.spotAngle = 30;
			light.shadows = LightShadows.Hard;
			light.shadowStrength = 0.6f;
			light.enabled = false;
			light.color = new Color(254.0f / 255.0f, 255.0f / 255.0f, 191.0f / 255.0f);

			// The sound is parented to this object so it moves with the light. SetOnOff plays it
			// only outside the main menu.
			AudioManager.GetSharedInstance().Add3DAudioClip("Sounds/Theme/SFX_STG7_Challenge_Helicopter_loop_3D", "HelicopterSound", obj.transform, 1.0f, 500.0f, true);
        }
        return _sharedInstance;
    }

	public void SetOnOff(bool isOn)
	{
		if (isOn)
		{
			// Returning early keeps a running light from snapping back to its start pose.
			if (light.enabled)
			{
				return;
			}

			if (CharacterInfoManager.GetSharedInstance()._isMainMenu)
			{
				_playerTransform = MainMenuCharacterController.GetSharedInstance().transform;
			}
			else
			{
				_playerTransform = PlayerController.GetSharedInstance().transform;
				AudioManager.GetSharedInstance().PlayAudioSource("HelicopterSound");
			}

			// Start pose is 10 units up and 4.5 behind the target, tilted down 51 degrees.
			transform.position = _playerTransform.position + new Vector3(0.0f, 10.0f, -4.5f);
			transform.rotation = Quaternion.Euler(51.0f, 0.0f, 0.0f);

			light.enabled = true;
		}
		else
		{
			AudioManager.GetSharedInstance().StopAudioSource("HelicopterSound");
			light.enabled = false;
		}
	}

	void Update()
	{
		if (light.enabled)
		{
			Vector3 playerPos = _playerTransform.position;
			Vector3 myPos = transform.position;

			if (!CharacterInfoManager.GetSharedInstance()._isMainMenu)
			{
				// After a crash the light aims at the player itself, otherwise 5 units ahead in z.
				// The factor deltaTime × 0.1 makes the turn very slow.
				if (PlayerController.GetSharedInstance().GetPlayerState() == PlayerController.PlayerState.Crashed)
				{
					transform.forward = Vector3.Lerp(transform.forward, playerPos - myPos, Time.deltaTime * 0.1f);
				}
				else
				{
					transform.forward = Vector3.Lerp(transform.forward, (playerPos + new Vector3(0.0f, 0.0f, 5.0f)) - myPos, Time.deltaTime * 0.1f);
				}
			}
			else
			{
				transform.forward = Vector3.Lerp(transform.forward, (playerPos + new Vector3(0.0f, 0.0f, 5.0f)) - myPos, Time.deltaTime * 0.1f);
			}

			Vector3 randomFlightPos = Vector3.zero;
			if (_randomFlightCurrTime < _randomFlightTime)
			{
				randomFlightPos = Vector3.Lerp(_randomFlightOldPos, _randomFlightPos, _randomFlightCurrTime / _randomFlightTime);
				_randomFlightCurrTime += Time.deltaTime;
			}
			else
			{
				randomFlightPos = _randomFlightPos;
				_randomFlightOldPos = _randomFlightPos;
				// Each new drift target lies within 5 units and is reached over 0.5 to 2 s.
				_randomFlightPos = Random.insideUnitSphere * 5.0f;
                _randomFlightTime = 0.5f + Random.value * 1.5f;
				_randomFlightCurrTime = 0.0f;
			}

			// Only the target's z is followed: x stays at 0 and height at 10, plus the drift.
			transform.position = Vector3.Lerp(myPos, new Vector3(0.0f, 0.0f, playerPos.z) + new Vector3(0.0f, 10.0f, -4.5f) + randomFlightPos, Time.deltaTime * 4.0f);
		}
	}
}
