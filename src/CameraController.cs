/*
 * Runs a follow camera as a per-frame state machine. Callers pick a CameraState through
 * SetCameraState, which may place the camera and seed a phase timer, and Update then moves and
 * turns the camera each frame for the current state, reading positions from PlayerController's
 * shared instance. Several transition states count _sceneChangeActionTime up from a negative value
 * through timed phases and then call SetCameraState to hand over to Run or Jump. A random shake
 * offset is computed at the top of Update and added to the position by many of the states. The
 * class also publishes a static shared instance from Awake, toggles a particle effect and moves an
 * audio listener child node.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
	/// <summary>
	/// Update switches on these values each frame, and SetCameraState runs one-time setup for some
	/// of them.
	/// </summary>
	public enum CameraState
	{
		Run = 0,
		Fever = 1,
		Crashed = 2,
		FeverTruck = 3,
		FeverTruckEntrance = 4,
		FeverTruckAndBoost = 5,
		Jump = 6,
		SkyFever = 7,
		StartCameraAction = 8,
		ChangeJungleAction = 9,
		ChangeRailroadActionStart = 10,
		ChangeRailroadActionEnd = 11,
		ChangeSnowvilleActionEnd = 12,
		TornadoStartAction = 13,
		TornadoEndAction = 14,
		ChangeLavaActionEnd = 15,
		ChangeChallengeRoadActionEnd = 16,
		Fall = 17,
		HalloweenLastCameraAction = 18,
		TutorialAction = 19
	}

	/// <summary>
	/// Assigned in Awake, so GetSharedInstance returns null until this component has awoken.
	/// </summary>
	private static CameraController _sharedInstance;

	private CameraState _cameraState;

	private bool _isShakeOn;

	private Vector3 _shakeSensitivity;

	/// <summary>
	/// Lerp rate for the z axis in the two fever states. SetCameraState seeds it with 2 or 4, and
	/// Update then eases it toward 8 or 10.
	/// </summary>
	private float _feverCameraSpeed;

	/// <summary>
	/// Seconds of shake left. It only counts down while _isShakeOn is true.
	/// </summary>
	private float _shakeTime;

	private ParticleSystem _feverCameraEffect;

	/// <summary>
	/// Per-axis lerp rates used only while StartCameraAction, ChangeJungleAction or
	/// TornadoStartAction blend into Run. Run itself uses fixed rates.
	/// </summary>
	private float _posXSpeed;

	private float _posYSpeed;

	private float _posZSpeed;

	/// <summary>
	/// Starts at zero and is only ever incremented, so the five-second opening ramp runs from
	/// wherever it last stopped.
	/// </summary>
	private float _startCameraActionTime;

	/// <summary>
	/// Phase timer for transition states. Negative values mark a lead-in phase, and a 0 to 1 range
	/// marks a blend phase in the states that have one.
	/// </summary>
	private float _sceneChangeActionTime;

	/// <summary>
	/// Intermediate aim point or position target, shared by the railroad and Fall states.
	/// </summary>
	private Vector3 _targetPos = Vector3.zero;

	/// <summary>
	/// Tutorial camera velocities in units per second, applied to the position at the end of the
	/// TutorialAction case. X starts at 2.
	/// </summary>
	private float _tutorialMoveX = 2f;

	private float _tutorialMoveY;

	private float _tutorialMoveZ;

	public static CameraController GetSharedInstance()
	{
		return _sharedInstance;
	}

	private void Awake()
	{
		_sharedInstance = GetComponent<CameraController>();
		// Needs a child named FeverCameraEffect that carries a ParticleSystem. If it is absent,
		// Find returns null and this line throws.
		_feverCameraEffect = base.transform.Find("FeverCameraEffect").GetComponent<ParticleSystem>();
	}

	private void Start()
	{
	}

	public CameraState GetCameraState()
	{
		return _cameraState;
	}

	/// <summary>
	/// Stores the state first, then runs one-time setup. States with no case here (Crashed, Jump,
	/// SkyFever, FeverTruck, FeverTruckEntrance, StartCameraAction) only change the state, and
	/// states that do not set _sceneChangeActionTime keep its old value.
	/// </summary>
	public void SetCameraState(CameraState state)
	{
		_cameraState = state;
		switch (state)
		{
		case CameraState.Run:
			// Update finishes several transitions by calling SetCameraState(Run), so each of those
			// also stops the fever particle effect.
			SetOnFeverCameraEffect(false);
			break;
		case CameraState.Fever:
			// Starting rates that the fever cases in Update then ease upward.
			_feverCameraSpeed = 2f;
			break;
		case CameraState.FeverTruckAndBoost:
			_feverCameraSpeed = 4f;
			break;
		case CameraState.ChangeJungleAction:
			// Puts the camera at a fixed point and gives it a 3.5 second lead-in. The forward Lerp
			// on the next line uses this frame's deltaTime, so it makes only a small partial turn
			// toward the character.
			GetSharedInstance().transform.position = new Vector3(3f, 2f, 15f);
			_sceneChangeActionTime = -3.5f;
			base.transform.forward = Vector3.Lerp(base.transform.forward, PlayerController.GetSharedInstance().GetCharacterTransform().position - base.transform.position, Time.deltaTime * 3f);
			break;
		case CameraState.ChangeRailroadActionStart:
			// Update has an empty case for this state, so the camera stays where it is until
			// another state is set.
			_sceneChangeActionTime = 1f;
			break;
		case CameraState.ChangeRailroadActionEnd:
			// Five seconds in all: the first 2.5 watch the train from a fixed point, and the next
			// 2.5 pan the aim toward the player.
			_sceneChangeActionTime = -5f;
			base.transform.position = new Vector3(-10f, 3f, 55f);
			base.transform.forward = TrainController.GetSharedInstance().GetTrainTransform(true).position - base.transform.position;
			break;
		case CameraState.ChangeSnowvilleActionEnd:
			_sceneChangeActionTime = -4f;
			base.transform.position = new Vector3(-3f, 10f, 10f);
			// Aims at the world origin, which Update then orbits around.
			base.transform.LookAt(Vector3.zero);
			break;
		case CameraState.ChangeLavaActionEnd:
			_sceneChangeActionTime = -5f;
			base.transform.position = new Vector3(7f, 10f, 15f);
			base.transform.LookAt(Vector3.zero);
			break;
		case CameraState.TornadoStartAction:
			_sceneChangeActionTime = -5f;
			break;
		case CameraState.TornadoEndAction:
			// Places the camera at a fixed offset from the tornado and aims it at the character.
			// Update then only turns it.
			base.transform.position = TornadoController.GetSharedInstance().GetTornadoPosition() + new Vector3(-7f, 3f, -30f);
			base.transform.forward = PlayerController.GetSharedInstance().GetCharacterTransform().position - base.transform.position;
			break;
		case CameraState.Fall:
			// Gives Fall a half-second lead-in of Run-style following.
			_sceneChangeActionTime = -0.5f;
			break;
		case CameraState.HalloweenLastCameraAction:
			_sceneChangeActionTime = -3.5f;
			// These three states start from hard-coded world poses.
			base.transform.position = new Vector3(19.21453f, 13.34532f, 4985.421f);
			base.transform.rotation = Quaternion.Euler(18.50427f, -74.93634f, 0f);
			break;
		case CameraState.ChangeChallengeRoadActionEnd:
			base.transform.position = new Vector3(18.82877f, 7.707723f, 13.83229f);
			base.transform.rotation = Quaternion.Euler(16.56767f, -113.597f, 0f);
			break;
		case CameraState.TutorialAction:
			base.transform.position = new Vector3(-25f, 13f, 200f);
			base.transform.rotation = Quaternion.Euler(14f, 166f, 0f);
			break;
		}
	}

	/// <summary>
	/// Rather than disabling anything, it moves the AudioListenerNode child to local (0, 10000, 0)
	/// when off and back to its parent origin when on.
	/// </summary>
	public void SetOnOffListenerNode(bool isOn)
	{
		base.transform.Find("AudioListenerNode").localPosition = ((!isOn) ? new Vector3(0f, 10000f, 0f) : Vector3.zero);
	}

	/// <summary>
	/// Uses the same two targets as SetOnOffListenerNode, but TweenManager eases the move over 0.1
	/// seconds instead of jumping.
	/// </summary>
	public void FadeInOutListenerNode(bool isOn)
	{
		Vector3 targetLocalPosition = ((!isOn) ? new Vector3(0f, 10000f, 0f) : Vector3.zero);
		TweenManager.GetSharedInstance().PositionEase(base.transform.Find("AudioListenerNode").gameObject, TweenManager.EaseType.EaseInOutQuad, targetLocalPosition, 0.1f, true, true);
	}

	/// <summary>
	/// Depends on Awake having found the particle system.
	/// </summary>
	public void SetOnFeverCameraEffect(bool isOn)
	{
		if (isOn)
		{
			_feverCameraEffect.Play();
		}
		else
		{
			_feverCameraEffect.Stop();
		}
	}

	/// <summary>
	/// A duration of 10000 seconds keeps the shake going until it is switched off. Passing false
	/// stops it on the next frame because Update checks _isShakeOn first, and the sensitivity is
	/// stored either way.
	/// </summary>
	public void CameraShakeOnOff(bool isOn, Vector3 sensitivity)
	{
		_isShakeOn = isOn;
		_shakeSensitivity = sensitivity;
		_shakeTime = 10000f;
	}

	/// <summary>
	/// Timed shake. A duration of zero or less makes the next Update call StopShake without
	/// producing any offset.
	/// </summary>
	public void CameraShakeOn(Vector3 sensitivity, float duration)
	{
		_isShakeOn = true;
		_shakeSensitivity = sensitivity;
		_shakeTime = duration;
	}

	private void StopShake()
	{
		_isShakeOn = false;
	}

	private void Update()
	{
		// When timeScale is below 0.1 the whole update is skipped, including the shake countdown.
		if (Time.timeScale < 0.1f)
		{
			return;
		}
		float z = 0f;
		float x = 0f;
		float y = 0f;
		Vector3 playerPosition = PlayerController.GetSharedInstance().transform.position;
		Vector3 cameraPosition = base.transform.position;
		Vector3 shakeOffset = Vector3.zero;
		if (_isShakeOn)
		{
			// Takes a random point on the unit sphere and scales it per axis. For example,
			// sensitivity (0.1, 0.2, 0) gives up to 0.1 in x, 0.2 in y and nothing in z. The
			// offset is drawn fresh each frame.
			if (_shakeTime > 0f)
			{
				shakeOffset = Random.onUnitSphere;
				shakeOffset = new Vector3(shakeOffset.x * _shakeSensitivity.x, shakeOffset.y * _shakeSensitivity.y, shakeOffset.z * _shakeSensitivity.z);
				_shakeTime -= Time.deltaTime;
			}
			else
			{
				// The shake ends with a zero offset on the frame after its time runs out.
				StopShake();
			}
		}
		switch (_cameraState)
		{
		// Ramps the lerp rates linearly from 0 to the values 5, 13 and 10 over five seconds. At
		// 2.5 s the rates are 2.5, 6.5 and 5. After that it fixes them and switches to Run.
		case CameraState.StartCameraAction:
			if (_startCameraActionTime < 5f)
			{
				_posXSpeed = TweenManager.linear(0f, 5f, _startCameraActionTime / 5f);
				_posZSpeed = TweenManager.linear(0f, 13f, _startCameraActionTime / 5f);
				_posYSpeed = TweenManager.linear(0f, 10f, _startCameraActionTime / 5f);
				_startCameraActionTime += Time.deltaTime;
			}
			else
			{
				_posXSpeed = 5f;
				_posZSpeed = 13f;
				_posYSpeed = 10f;
				SetCameraState(CameraState.Run);
			}
			// Follow formula: z sits 3.5 behind the player, x at 70% of the player's x, and y 3.2
			// above the player plus 0.09 times the z gap. With a rate of 10 at 60 fps, each frame
			// covers about 1/6 of the remaining distance. Mathf.Lerp clamps t at 1, so at very low
			// frame rates it snaps to the target.
			z = Mathf.Lerp(cameraPosition.z, playerPosition.z - 3.5f, Time.smoothDeltaTime * _posZSpeed);
			x = Mathf.Lerp(cameraPosition.x, playerPosition.x * 0.7f, Time.smoothDeltaTime * _posXSpeed);
			y = Mathf.Lerp(cameraPosition.y, 3.2f + playerPosition.y + (playerPosition.z - cameraPosition.z) * 0.09f, Time.smoothDeltaTime * _posYSpeed);
			base.transform.position = new Vector3(x, y, z) + shakeOffset;
			base.transform.rotation = Quaternion.Lerp(base.transform.rotation, Quaternion.Euler(14f, 0f, 0f), Time.smoothDeltaTime * 10f);
			break;
		case CameraState.ChangeJungleAction:
			// Lead-in: the camera creeps forward at half the player's velocity and turns toward
			// the character, advancing the timer by smoothDeltaTime.
			if (_sceneChangeActionTime < 0f)
			{
				base.transform.position += new Vector3(0f, 0f, PlayerController.GetSharedInstance().GetVelocity() * 0.5f * Time.smoothDeltaTime);
				base.transform.forward = Vector3.Lerp(base.transform.forward, PlayerController.GetSharedInstance().GetCharacterTransform().position - cameraPosition, Time.smoothDeltaTime * 3f);
				_sceneChangeActionTime += Time.smoothDeltaTime;
				break;
			}
			// One-second blend in which the rates ease from 3 toward the Run values, with the
			// timer now advancing by deltaTime.
			if (_sceneChangeActionTime < 1f)
			{
				_posXSpeed = TweenManager.easeInQuad(3f, 5f, _sceneChangeActionTime / 1f);
				_posZSpeed = TweenManager.easeInQuad(3f, 13f, _sceneChangeActionTime / 1f);
				_posYSpeed = TweenManager.easeInQuad(3f, 10f, _sceneChangeActionTime / 1f);
				_sceneChangeActionTime += Time.deltaTime;
				z = Mathf.Lerp(cameraPosition.z, playerPosition.z - 3.5f, Time.smoothDeltaTime * _posZSpeed);
				x = Mathf.Lerp(cameraPosition.x, playerPosition.x * 0.7f, Time.smoothDeltaTime * _posXSpeed);
				y = Mathf.Lerp(cameraPosition.y, 3.2f + playerPosition.y + (playerPosition.z - cameraPosition.z) * 0.09f, Time.smoothDeltaTime * _posYSpeed);
				base.transform.position = new Vector3(x, y, z) + shakeOffset;
				base.transform.rotation = Quaternion.Lerp(base.transform.rotation, Quaternion.Euler(14f, 0f, 0f), Time.smoothDeltaTime * 3f);
				break;
			}
			// After the blend, the state is set to Run and this frame still gets one Run-style
			// follow step.
			_posXSpeed = 5f;
			_posZSpeed = 13f;
			_posYSpeed = 10f;
			SetCameraState(CameraState.Run);
			z = Mathf.Lerp(cameraPosition.z, playerPosition.z - 3.5f, Time.smoothDeltaTime * _posZSpeed);
			x = Mathf.Lerp(cameraPosition.x, playerPosition.x * 0.7f, Time.smoothDeltaTime * _posXSpeed);
			y = Mathf.Lerp(cameraPosition.y, 3.2f + playerPosition.y + (playerPosition.z - cameraPosition.z) * 0.09f, Time.smoothDeltaTime * _posYSpeed);
			base.transform.position = new Vector3(x, y, z) + shakeOffset;
			base.transform.rotation = Quaternion.Lerp(base.transform.rotation, Quaternion.Euler(14f, 0f, 0f), Time.smoothDeltaTime * 10f);
			break;
		case CameraState.ChangeRailroadActionStart:
			break;
		case CameraState.ChangeRailroadActionEnd:
			// First phase, from -5 to -2.5: the camera holds its position and re-aims at the train
			// every frame.
			if (_sceneChangeActionTime < -2.5f)
			{
				_sceneChangeActionTime += Time.deltaTime;
				base.transform.forward = TrainController.GetSharedInstance().GetTrainTransform(true).position - base.transform.position;
				break;
			}
			// Second phase: the timer is clamped at 0 so the tween input stays within 0 to 1. The
			// input 1 - time / -2.5 gives 0 at -2.5, 0.5 at -1.25 and 1 at 0, which slides the aim
			// point from the train to the player.
			if (_sceneChangeActionTime < 0f)
			{
				_sceneChangeActionTime += Time.deltaTime;
				if (_sceneChangeActionTime > 0f)
				{
					_sceneChangeActionTime = 0f;
				}
				float t = TweenManager.easeInQuart(0f, 1f, 1f - _sceneChangeActionTime / -2.5f);
				_targetPos = Vector3.Lerp(TrainController.GetSharedInstance().GetTrainTransform(true).position, playerPosition, t);
				base.transform.forward = Vector3.Lerp(base.transform.forward, _targetPos - base.transform.position, Time.smoothDeltaTime * 2f);
				break;
			}
			// Final phase: x is pinned at -10, y eases toward the follow height, and z advances at
			// 0.3 of the player's velocity. This state stays in effect until another state is set.
			y = Mathf.Lerp(cameraPosition.y, 3.2f + playerPosition.y + (playerPosition.z - cameraPosition.z) * 0.09f, Time.smoothDeltaTime * 10f);
			base.transform.position = new Vector3(-10f, Mathf.Lerp(base.transform.position.y, y, Time.smoothDeltaTime), base.transform.position.z + PlayerController.GetSharedInstance().GetVelocity() * 0.3f * Time.smoothDeltaTime);
			base.transform.forward = Vector3.Lerp(base.transform.forward, playerPosition - cameraPosition, Time.smoothDeltaTime * 2f);
			break;
		case CameraState.ChangeSnowvilleActionEnd:
			// Four-second move that drops 1 unit per second along the camera's local Y while
			// orbiting the origin at 20 degrees per second and looking at it, then hands over to
			// Jump.
			if (_sceneChangeActionTime < 0f)
			{
				base.transform.Translate(new Vector3(0f, -1f * Time.smoothDeltaTime, 0f));
				base.transform.RotateAround(Vector3.zero, Vector3.up, 20f * Time.smoothDeltaTime);
				base.transform.LookAt(Vector3.zero);
				_sceneChangeActionTime += Time.deltaTime;
			}
			else
			{
				SetCameraState(CameraState.Jump);
			}
			break;
		case CameraState.ChangeLavaActionEnd:
			// First 2.5 s: descend while looking at the origin. The shake goes through Translate,
			// so it is applied along the camera's local axes.
			if (_sceneChangeActionTime < -2.5f)
			{
				base.transform.Translate(new Vector3(0f, -1f * Time.smoothDeltaTime, 0f) + shakeOffset);
				base.transform.LookAt(Vector3.zero);
				_sceneChangeActionTime += Time.deltaTime;
			}
			else if (_sceneChangeActionTime < 0f)
			{
				base.transform.forward = Vector3.Lerp(base.transform.forward, playerPosition - base.transform.position, Time.smoothDeltaTime * 0.6f);
				base.transform.position = new Vector3(base.transform.position.x - 1f * Time.smoothDeltaTime, base.transform.position.y, base.transform.position.z + PlayerController.GetSharedInstance().GetVelocity() * 0.3f * Time.smoothDeltaTime) + shakeOffset;
				_sceneChangeActionTime += Time.deltaTime;
			}
			else
			{
				SetCameraState(CameraState.Run);
			}
			break;
		case CameraState.TornadoStartAction:
			// Five-second lead-in: the camera sits 5 ahead of the player near x = -1 and looks at
			// a point 2 above the tornado.
			if (_sceneChangeActionTime < 0f)
			{
				z = Mathf.Lerp(cameraPosition.z, playerPosition.z + 5f, Time.smoothDeltaTime * 5f);
				x = Mathf.Lerp(cameraPosition.x, -1f, Time.smoothDeltaTime * 5f);
				y = Mathf.Lerp(cameraPosition.y, 1.5f + playerPosition.y + (playerPosition.z - cameraPosition.z) * 0.09f, Time.smoothDeltaTime * 5f);
				base.transform.forward = Vector3.Lerp(base.transform.forward, TornadoController.GetSharedInstance().GetTornadoPosition() + new Vector3(0f, 2f, 0f) - cameraPosition, Time.smoothDeltaTime * 5f);
				_sceneChangeActionTime += Time.deltaTime;
			}
			else if (_sceneChangeActionTime < 1f)
			{
				_posXSpeed = TweenManager.linear(5f, 5f, _sceneChangeActionTime);
				_posZSpeed = TweenManager.linear(5f, 13f, _sceneChangeActionTime);
				_posYSpeed = TweenManager.linear(5f, 10f, _sceneChangeActionTime);
				x = Mathf.Lerp(cameraPosition.x, Mathf.Lerp(playerPosition.x - 0.5f, playerPosition.x * 0.7f, _sceneChangeActionTime / 1f), Time.smoothDeltaTime * _posXSpeed);
				y = Mathf.Lerp(cameraPosition.y, Mathf.Lerp(1.5f + playerPosition.y + (playerPosition.z - cameraPosition.z) * 0.09f, 3.2f + playerPosition.y + (playerPosition.z - cameraPosition.z) * 0.09f, _sceneChangeActionTime / 1f), Time.smoothDeltaTime * _posYSpeed);
				z = Mathf.Lerp(cameraPosition.z, Mathf.Lerp(playerPosition.z + 5f, playerPosition.z - 3.5f, _sceneChangeActionTime / 1f), Time.smoothDeltaTime * _posZSpeed);
				base.transform.rotation = Quaternion.Lerp(base.transform.rotation, Quaternion.Euler(Mathf.Lerp(10f, 14f, _sceneChangeActionTime / 1f), 0f, 0f), Time.smoothDeltaTime * 10f);
				_sceneChangeActionTime += Time.deltaTime;
				if (_sceneChangeActionTime >= 1f)
				{
					SetCameraState(CameraState.Run);
				}
			}
			base.transform.position = new Vector3(x, y, z) + shakeOffset;
			break;
		case CameraState.TornadoEndAction:
			// Only turns slowly toward the player's root transform. The position stays where
			// SetCameraState placed it.
			base.transform.forward = Vector3.Lerp(base.transform.forward, PlayerController.GetSharedInstance().transform.position - base.transform.position, Time.smoothDeltaTime * 0.5f);
			break;
		case CameraState.Run:
			// Standard follow with fixed rates 13.5, 5 and 10, and the pitch eased toward 14
			// degrees.
			z = Mathf.Lerp(cameraPosition.z, playerPosition.z - 3.5f, Time.smoothDeltaTime * 13.5f);
			x = Mathf.Lerp(cameraPosition.x, playerPosition.x * 0.7f, Time.smoothDeltaTime * 5f);
			y = Mathf.Lerp(cameraPosition.y, 3.2f + playerPosition.y + (playerPosition.z - cameraPosition.z) * 0.09f, Time.smoothDeltaTime * 10f);
			base.transform.position = new Vector3(x, y, z) + shakeOffset;
			base.transform.rotation = Quaternion.Lerp(base.transform.rotation, Quaternion.Euler(14f, 0f, 0f), Time.smoothDeltaTime * 10f);
			break;
		case CameraState.Fever:
			// The z rate eases toward 8. The camera closes to 0.5 behind the player, rises faster
			// with the z gap (0.4 instead of 0.09), and looks 9 units ahead.
			_feverCameraSpeed = TweenManager.easeOutQuad(_feverCameraSpeed, 8f, Time.smoothDeltaTime * 0.3f);
			z = Mathf.Lerp(cameraPosition.z, playerPosition.z - 0.5f, Time.smoothDeltaTime * _feverCameraSpeed);
			x = Mathf.Lerp(cameraPosition.x, playerPosition.x * 0.7f, Time.smoothDeltaTime * 5f);
			y = Mathf.Lerp(cameraPosition.y, playerPosition.y + 2f + (playerPosition.z - cameraPosition.z) * 0.4f, Time.smoothDeltaTime * 10f);
			base.transform.position = new Vector3(x, y, z) + shakeOffset;
			base.transform.forward = Vector3.Lerp(base.transform.forward, playerPosition + new Vector3(0f, 0f, 9f) - base.transform.position, Time.smoothDeltaTime * 0.5f);
			break;
		case CameraState.FeverTruckAndBoost:
			// Moves ahead of the player (15 in z, 10.5 up) with an 18 degree pitch while the z
			// rate eases toward 10.
			_feverCameraSpeed = Mathf.Lerp(_feverCameraSpeed, 10f, Time.smoothDeltaTime * 0.3f);
			z = Mathf.Lerp(cameraPosition.z, playerPosition.z + 15f, Time.smoothDeltaTime * _feverCameraSpeed);
			x = Mathf.Lerp(cameraPosition.x, playerPosition.x * 0.7f, Time.smoothDeltaTime * 5f);
			y = Mathf.Lerp(cameraPosition.y, playerPosition.y + 10.5f + (playerPosition.z - cameraPosition.z) * 0.4f, Time.smoothDeltaTime * 10f);
			base.transform.position = new Vector3(x, y, z) + shakeOffset;
			base.transform.rotation = Quaternion.Lerp(base.transform.rotation, Quaternion.Euler(18f, 0f, 0f), Time.smoothDeltaTime * 10f);
			break;
		case CameraState.Crashed:
		{
			// Slowly looks at the character while moving to a point 3 left, 3 up and 1 ahead of
			// it. The y value is clamped so the camera never goes below 0.
			base.transform.forward = Vector3.Lerp(base.transform.forward, PlayerController.GetSharedInstance().GetCharacterTransform().position - cameraPosition, Time.smoothDeltaTime * 0.5f);
			Vector3 crashPosition = Vector3.Lerp(base.transform.position, PlayerController.GetSharedInstance().GetCharacterTransform().position + new Vector3(-3f, 3f, 1f), Time.smoothDeltaTime * 5f);
			if (crashPosition.y < 0f)
			{
				crashPosition.y = 0f;
			}
			base.transform.position = crashPosition + shakeOffset;
			break;
		}
		case CameraState.FeverTruckEntrance:
			// Holds an offset from the player while aiming at the fever truck's transform.
			base.transform.position = Vector3.Lerp(base.transform.position, playerPosition + new Vector3(3f, 2.5f, 15f), Time.smoothDeltaTime * 10f);
			base.transform.forward = Vector3.Lerp(base.transform.forward, FeverTrailerController.GetSharedInstance().GetTruckTransform().position - cameraPosition, Time.smoothDeltaTime * 5f);
			break;
		case CameraState.FeverTruck:
			base.transform.forward = Vector3.Lerp(base.transform.forward, PlayerController.GetSharedInstance().GetCharacterTransform().position + new Vector3(0f, 0f, 10f) - cameraPosition, Time.smoothDeltaTime * 0.5f);
			base.transform.position = Vector3.Lerp(base.transform.position, PlayerController.GetSharedInstance().GetCharacterTransform().position + new Vector3(0f, 5f, 20f), Time.smoothDeltaTime * 2f) + shakeOffset;
			break;
		case CameraState.Jump:
		{
			// Uses the same 70% x scaling as Run, with the target 6 up and 3 ahead, and moves and
			// turns at rate 1.5.
			Vector3 jumpBase = new Vector3(playerPosition.x * 0.7f, playerPosition.y, playerPosition.z);
			base.transform.forward = Vector3.Lerp(base.transform.forward, playerPosition + new Vector3(0f, 0f, 5f) - cameraPosition, Time.smoothDeltaTime * 1.5f);
			base.transform.position = Vector3.Lerp(base.transform.position, jumpBase + new Vector3(0f, 6f, 3f), Time.smoothDeltaTime * 1.5f) + shakeOffset;
			break;
		}
		case CameraState.SkyFever:
			// Stays close above and just behind the character, looking 3 ahead of it.
			base.transform.forward = Vector3.Lerp(base.transform.forward, PlayerController.GetSharedInstance().GetCharacterTransform().position + new Vector3(0f, 0f, 3f) - cameraPosition, Time.smoothDeltaTime * 0.5f);
			base.transform.position = Vector3.Lerp(base.transform.position, PlayerController.GetSharedInstance().GetCharacterTransform().position + new Vector3(0f, 3f, -1f), Time.smoothDeltaTime * 10f) + shakeOffset;
			break;
		case CameraState.Fall:
		{
			// Follows the character transform rather than the player root, so it tracks the
			// falling body.
			Vector3 characterPosition = PlayerController.GetSharedInstance().GetCharacterTransform().position;
			// Lead-in of Run-style following until the timer reaches 0.
			if (_sceneChangeActionTime < 0f)
			{
				z = Mathf.Lerp(cameraPosition.z, characterPosition.z - 3.5f, Time.smoothDeltaTime * 13.5f);
				x = Mathf.Lerp(cameraPosition.x, characterPosition.x * 0.7f, Time.smoothDeltaTime * 5f);
				y = Mathf.Lerp(cameraPosition.y, 3.2f + characterPosition.y + (characterPosition.z - cameraPosition.z) * 0.09f, Time.smoothDeltaTime * 10f);
				_sceneChangeActionTime += Time.deltaTime;
			}
			else if (_sceneChangeActionTime < 1f)
			{
				_targetPos.x = Mathf.Lerp(characterPosition.x * 0.7f, characterPosition.x - 5f, _sceneChangeActionTime);
				_targetPos.y = Mathf.Lerp(3.2f + characterPosition.y + (characterPosition.z - cameraPosition.z) * 0.09f, 5.2f + characterPosition.y, _sceneChangeActionTime);
				_targetPos.z = characterPosition.z - 3.5f;
				x = Mathf.Lerp(cameraPosition.x, _targetPos.x, Time.smoothDeltaTime * 5f);
				y = Mathf.Lerp(cameraPosition.y, _targetPos.y, Time.smoothDeltaTime * 10f);
				z = Mathf.Lerp(cameraPosition.z, _targetPos.z, Time.smoothDeltaTime * 13.5f);
				_sceneChangeActionTime += Time.deltaTime;
			}
			else
			{
				x = Mathf.Lerp(cameraPosition.x, characterPosition.x - 5f, Time.smoothDeltaTime * 5f);
				y = Mathf.Lerp(cameraPosition.y, 5.2f + characterPosition.y, Time.smoothDeltaTime * 10f);
				z = Mathf.Lerp(cameraPosition.z, characterPosition.z - 3.5f, Time.smoothDeltaTime * 13.5f);
			}
			base.transform.position = new Vector3(x, y, z) + shakeOffset;
			base.transform.forward = Vector3.Lerp(base.transform.forward, PlayerController.GetSharedInstance().GetCharacterTransform().position - cameraPosition, Time.smoothDeltaTime * 0.5f);
			break;
		}
		case CameraState.HalloweenLastCameraAction:
			// Holds the fixed pose for 3.5 s, then slowly turns toward the character.
			if (_sceneChangeActionTime < 0f)
			{
				_sceneChangeActionTime += Time.smoothDeltaTime;
			}
			else
			{
				base.transform.forward = Vector3.Lerp(base.transform.forward, PlayerController.GetSharedInstance().GetCharacterTransform().position - cameraPosition, Time.smoothDeltaTime * 0.3f);
			}
			break;
		case CameraState.ChangeChallengeRoadActionEnd:
			// Adds the offset to the current position each frame, so successive offsets add up
			// instead of replacing one another.
			base.transform.position += shakeOffset;
			break;
		case CameraState.TutorialAction:
		{
			// X velocity grows by 0.25 per second and Y velocity falls by 0.25 per second.
			_tutorialMoveX += 0.25f * Time.smoothDeltaTime;
			_tutorialMoveY += -0.25f * Time.smoothDeltaTime;
			// Once the character passes z 160, forward speed grows by 0.48 times the first max
			// velocity per second, capped below at 0.95 times that value.
			if (PlayerController.GetSharedInstance().GetCharacterTransform().position.z > 160f)
			{
				_tutorialMoveZ += Constants._playerMaxVelocity[0] * 0.48f * Time.smoothDeltaTime;
			}
			// Below height 4.4, the downward velocity is pulled back toward 0 at 3.5 per second
			// and then held at 0.
			if (base.transform.position.y < 4.4f)
			{
				if (_tutorialMoveY < 0f)
				{
					_tutorialMoveY += 3.5f * Time.smoothDeltaTime;
				}
				else
				{
					_tutorialMoveY = 0f;
				}
			}
			if (_tutorialMoveZ > Constants._playerMaxVelocity[0] * 0.95f)
			{
				_tutorialMoveZ = Constants._playerMaxVelocity[0] * 0.95f;
			}
			// After the camera crosses x = 0, its x velocity decays by 2 per second and is zeroed
			// when x plus that velocity would be negative. Once the camera is more than 6 behind
			// the character in z, control passes to Run.
			if (base.transform.position.x >= 0f)
			{
				_tutorialMoveX -= 2f * Time.smoothDeltaTime;
				if (base.transform.position.x + _tutorialMoveX < 0f)
				{
					_tutorialMoveX = 0f;
				}
				if (base.transform.position.z < PlayerController.GetSharedInstance().GetCharacterTransform().position.z - 6f)
				{
					SetCameraState(CameraState.Run);
				}
			}
			base.transform.position = new Vector3(base.transform.position.x + _tutorialMoveX * Time.smoothDeltaTime, base.transform.position.y + _tutorialMoveY * Time.smoothDeltaTime, base.transform.position.z + _tutorialMoveZ * Time.smoothDeltaTime);
			// Aims 2 units ahead of the character.
			Vector3 forward = PlayerController.GetSharedInstance().GetCharacterTransform().position + new Vector3(0f, 0f, 2f) - base.transform.position;
			base.transform.forward = Vector3.Lerp(base.transform.forward, forward, Time.smoothDeltaTime * 2f);
			break;
		}
		}
	}
}
