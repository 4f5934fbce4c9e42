/*
 * Shows a spinning model of an unlocked bike and a gently swaying stage model under this object's
 * own camera. SetBikeIndex and SetStageIndex each load a numbered prefab and parent it to a fixed
 * child point. Update animates only the points that have been set, so nothing moves before those
 * calls.
 */
using UnityEngine;

public class BikeUnlockDirectionController : MonoBehaviour {

	private static BikeUnlockDirectionController _sharedInstance;

	private GameObject _bikeObject;
	private Transform _bikePointTransform;

	private Transform _stagePointTransform;

	private Camera _camera;

	private float _delta;

	public static BikeUnlockDirectionController GetSharedInstance() { return _sharedInstance; }

	void Awake () { 
		_sharedInstance = this.GetComponent<BikeUnlockDirectionController>();
		_camera			= transform.Find("Camera").camera;
	}

	public void SetBikeIndex(int index, int bikeColor) {
		_bikePointTransform = transform.Find("Point");

		_bikeObject 			= (GameObject) Instantiate(Resources.Load("Prefab/UI/UnlockBike" + index));
		_bikeObject.transform.parent			= _bikePointTransform;
		// Bike prefab 5 sits 0.44 lower than the others, and every bike is pushed 0.25 along local
		// z.
		_bikeObject.transform.localPosition 	= new Vector3(0, index==5?-0.44f:0, 0.25f);
		_bikeObject.transform.localRotation		= Quaternion.identity;

		// Widens the view on taller screens: a manual height of 640 gives 40 degrees, and 800
		// gives 48.
		_camera.fieldOfView 					= 40 + (LandScapeUIUtility.GetManualHeight() - 640)*0.05f;

		Transform body 							= _bikeObject.transform.Find("Body_0");
		if(body != null)
			_bikeObject.transform.Find("Body_0").renderer.sharedMaterial.SetColor("_Color", Color.black);
		body									= _bikeObject.transform.Find("Body_1");
		if(body != null)
			_bikeObject.transform.Find("Body_1").renderer.sharedMaterial.SetColor("_Color", Color.black);

		
		_bikeObject.GetComponent<BikeColorController>().SetBikeTexture(bikeColor);

	}

	public Camera GetCamera() {
		return _camera;
	}

	public void SetStageIndex(int index) {
		_stagePointTransform 	= transform.Find("StagePoint");
		
		GameObject stageObject	= (GameObject) Instantiate(Resources.Load("Prefab/UI/UnlockStage" + index));
		stageObject.transform.parent		 	= _stagePointTransform;
		stageObject.transform.localPosition		= Vector3.zero;
		stageObject.transform.localScale		= Vector3.one;
		stageObject.transform.localRotation		= Quaternion.identity;
	}

	void Update () {
		if(_bikePointTransform != null)
			_bikePointTransform.Rotate(0, 90 * Time.deltaTime, 0);

		if(_stagePointTransform != null)
		{
			// The phase grows 3 radians a second, so the stage swings between -3 and +3 degrees
			// about y, one full swing about every 2.1 seconds.
			_delta = _delta + Time.deltaTime*3;
			float multiplier = (float)Mathf.Sin( _delta) * 3f;
			_stagePointTransform.transform.rotation = Quaternion.Euler(0, multiplier, 0);
		}

	}
}
