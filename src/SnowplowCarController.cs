/*
 * Keeps two snowplow trucks, one for each outer lane, under a lazily created singleton object and
 * reuses them by repositioning. SetOnSnowplowCar places and starts them ahead of a given z. Update
 * then drives each active truck toward lower z, pausing while the player is crashed, and stops its
 * sound once it is far enough behind the player. SetOffSnowplowCar hides both trucks by
 * deactivating their anchors.
 */
using UnityEngine;

public class SnowplowCarController : MonoBehaviour
{
	private static SnowplowCarController _sharedInstance = null;

	private GameObject _leftCarObject = null;
	private GameObject _rightCarObject = null;
	
	/// <summary>
	/// Each truck sits under its own anchor; Update moves the anchor and SetOffSnowplowCar toggles
	/// it, while the truck stays at the anchor's local origin.
	/// </summary>
	private GameObject _leftCarAnchor;
	private GameObject _rightCarAnchor;
	
	private bool _isLeftRun = false;
	private bool _isLeftHorn = false;
	
	private bool _isRightRun = false;
	private bool _isRightHorn = false;
	
	private bool _isLeftBreak = false;
	private bool _isRightBreak = false;

	public static SnowplowCarController GetSharedInstance()
	{
		if(_sharedInstance == null)
		{
			GameObject go = new GameObject("SnowplowCarController");
			_sharedInstance = go.AddComponent<SnowplowCarController>();
		}//if
		
		return _sharedInstance;
	}//GetSharedInstance

	private void Awake() 
	{
		this._leftCarAnchor = new GameObject("LeftTruck");
		this._leftCarAnchor.transform.parent = transform;
		
		this._rightCarAnchor = new GameObject("RightTruck");
		this._rightCarAnchor.transform.parent = transform;
		
		this._leftCarObject = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/Object/SnowVilleTheme/SnowplowCar"));
		this._leftCarObject.transform.parent = this._leftCarAnchor.transform;
		this._leftCarObject.transform.rotation = Quaternion.Euler(0, 180, 0);
		this._leftCarObject.transform.localPosition = Vector3.zero;
		
		this._rightCarObject = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/Object/SnowVilleTheme/SnowplowCar"));
		this._rightCarObject.transform.parent = this._rightCarAnchor.transform;
		this._rightCarObject.transform.rotation = Quaternion.Euler(0, 180, 0);
		this._rightCarObject.transform.localPosition = Vector3.zero;
		
		this._leftCarObject.AddComponent<TrainCollisionController>();
		this._rightCarObject.AddComponent<TrainCollisionController>();
		
		// Both start hidden until SetOnSnowplowCar activates them.
		this._rightCarAnchor.SetActive(false);
		this._leftCarAnchor.SetActive(false);
	}

	public void SetOnSnowplowCar(float posZ)
	{	
		float rand = UnityEngine.Random.value;
		// rand is overwritten with 1, so only the last branch runs: the left truck goes 250 units
		// ahead of posZ and the right one 200 units ahead.
		rand = 1;
		
		//left
		if(rand < 0.4f)
		{
			this.SetOnLeftSnowplowCar(new Vector3(-3, 0, posZ + 200));
		}//if
		else if(rand < 0.8f)
		{
			this.SetOnRightSnowplowCar(new Vector3(3, 0, posZ + 200));
		}//else
		else if(rand < 0.9f)
		{
			this.SetOnLeftSnowplowCar(new Vector3(-3, 0, posZ + 200));
			this.SetOnRightSnowplowCar(new Vector3(3, 0, posZ + 250));
		}//else
		else
		{
			this.SetOnLeftSnowplowCar(new Vector3(-3, 0, posZ + 250));
			this.SetOnRightSnowplowCar(new Vector3(3, 0, posZ + 200));
		}//else
	}//SetOnSnowplowCar

	private void SetOnLeftSnowplowCar(Vector3 pos)
	{
		// Runs on every placement and sets both trucks kinematic, so physics does not move them
		// and only the anchor updates in Update do.
		this.SetOnSnowplowCarIsKinematic();
		
		this._leftCarAnchor.transform.position = pos;
		this._leftCarAnchor.SetActive(true);
		
		// Restores the truck under its anchor at the local origin with a 180-degree yaw, so each
		// placement starts from the same pose.
		this._leftCarObject.transform.parent = this._leftCarAnchor.transform;
		this._leftCarObject.SetActive(true);
		this._leftCarObject.transform.localPosition = Vector3.zero;
		this._leftCarObject.transform.rotation = Quaternion.Euler(0, 180, 0);
		this._leftCarObject.audio.Play();
		
		this._isLeftRun = true;
		this._isLeftHorn = true;
	}//SetOnLeftSnowplowCar

	private void SetOnRightSnowplowCar(Vector3 pos)
	{
		this.SetOnSnowplowCarIsKinematic();
		
		this._rightCarAnchor.transform.position = pos;
		this._rightCarAnchor.SetActive(true);
		
		this._rightCarObject.transform.parent = this._rightCarAnchor.transform;
		this._rightCarObject.SetActive(true);
		this._rightCarObject.transform.localPosition = Vector3.zero;
		this._rightCarObject.transform.rotation = Quaternion.Euler(0, 180, 0);
		this._rightCarObject.audio.Play();
		
		this._isRightRun = true;
		this._isRightHorn = true;
	}//SetOnRightSnowplowCar
	
	/// <summary>
	/// Only the anchors are deactivated and the run flags cleared; the horn flags stay set and no
	/// audio is stopped here.
	/// </summary>
	public void SetOffSnowplowCar()
	{
		if(this._leftCarObject != null)
		{
			this._leftCarAnchor.SetActive(false);
			this._isLeftRun = false;
		}//if
		
		if(this._rightCarObject != null)
		{
			this._rightCarAnchor.SetActive(false);
			this._isRightRun = false;
		}//if
	}//SetOffSnowplowCar

	public void SetOnSnowplowCarIsKinematic()
	{
		this._leftCarObject.rigidbody.isKinematic = true;
		this._rightCarObject.rigidbody.isKinematic = true;
	}

	public void SetTwist(float xValue, float yValue)
	{
		// sharedMaterial changes the material asset itself, so every renderer using it takes the
		// new offsets; only the left truck's renderers are addressed.
		this._leftCarObject.renderer.sharedMaterial.SetFloat("_QOffset", xValue);
		this._leftCarObject.renderer.sharedMaterial.SetFloat("_yOffset", yValue);
		
		
		this._leftCarObject.transform.Find("SnowplowEffect").renderer.sharedMaterial.SetFloat("_QOffset", xValue);
		this._leftCarObject.transform.Find("SnowplowEffect").renderer.sharedMaterial.SetFloat("_yOffset", yValue);
	}

	private void Update() 
	{
		if(this._isLeftRun)
		{
			if(this._isLeftBreak == false)
			{
				// Active trucks move toward lower z at 10 units per second; e.g. a 0.05-second
				// frame moves a truck 0.5 units.
				this._leftCarAnchor.transform.position += new Vector3(0, 0, -10 * Time.deltaTime);
			}//if
			
			// The break flag follows the player state one frame late. On the frame the player
			// crashes the truck still moves, and from the next frame it stays still until the
			// player leaves that state.
			if(PlayerController.GetSharedInstance().GetPlayerState() == PlayerController.PlayerState.Crashed)
			{
				if(this._isLeftBreak == false)
				{
					this._isLeftBreak = true;
				}//if
			}//if
			else
			{
				this._isLeftBreak = false;
			}//else
		}//if
		
		if(this._isRightRun)
		{
			if(this._isRightBreak == false)
			{
				this._rightCarAnchor.transform.position += new Vector3(0, 0, -10 * Time.deltaTime);
			}//if
			
			if(PlayerController.GetSharedInstance().GetPlayerState() == PlayerController.PlayerState.Crashed)
			{
				if(this._isRightBreak == false)
				{
					this._isRightBreak = true;
				}//if
			}//if
			else
			{
				this._isRightBreak = false;
			}//else
		}//if
		
		if(this._isLeftHorn)
		{
			// Once a truck is more than 120 units behind the player in z, its sound stops and the
			// horn check ends until the truck is placed again.
			if(this._leftCarAnchor.transform.position.z < PlayerController.GetSharedInstance().transform.position.z - 120)
			{
				this._leftCarObject.audio.Stop();
				this._isLeftHorn = false;
			}//if
		}//if
		
		if(this._isRightHorn)
		{
			if(this._rightCarAnchor.transform.position.z < PlayerController.GetSharedInstance().transform.position.z - 120)
			{
				this._rightCarObject.audio.Stop();
				this._isRightHorn = false;
			}//if
		}//if
	}//Update
}//class
