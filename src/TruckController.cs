/*
 * Spawns two lanes of trucks ahead of a given z position, moves them toward negative z each frame,
 * and hides them again. Start builds four pieces per lane under a left and a right anchor and
 * hides both anchors. SetOnTruck picks a lane layout at random and calls SetOnLeftTruck or
 * SetOnRightTruck, which reset that lane's pieces, place and show its anchor, and start its sound.
 * Update moves each running anchor and stops its sound once it is well behind the player, and
 * SetOffTruck hides both lanes. The piece arrays exist only after Start, so the placement methods
 * need it to have run first.
 */
using UnityEngine;

public class TruckController : MonoBehaviour {

    /// <summary>
    /// Created lazily by GetSharedInstance, which adds this component to a new GameObject when no
    /// instance has been stored yet.
    /// </summary>
    private static TruckController _sharedInstance = null;
    /// <summary>
    /// Four pieces per lane: index 0 comes from the Truck0 prefab and carries a
    /// TrainCollisionController, and indices 1 to 3 come from Truck1.
    /// </summary>
    private GameObject[] _leftTruckObject = null;
    private GameObject[] _rightTruckObject = null;
    private GameObject _leftTruckAnchor = null;
    private GameObject _rightTruckAnchor = null;
    /// <summary>
    /// The Run flags gate movement in Update, and the Horn flags gate the check that stops each
    /// lane's sound.
    /// </summary>
    private bool _isLeftRun = false;
    private bool _isLeftHorn = false;
    private bool _isRightRun = false;
    private bool _isRightHorn = false;

    public static TruckController GetSharedInstance()
    {
        if (_sharedInstance == null)
        {
            var go  = new GameObject("TruckController");
            _sharedInstance = go.AddComponent<TruckController>();
        }
        return _sharedInstance;
    }

    void Start()
    {
        _leftTruckObject = new GameObject[4];
        _rightTruckObject = new GameObject[4];

        _leftTruckAnchor = new GameObject("LeftTruck");
        _leftTruckAnchor.transform.parent = transform;

        _rightTruckAnchor = new GameObject("RightTruck");
        _rightTruckAnchor.transform.parent = transform;

        for (int i = 0; i < 4; i++)
        {
            _leftTruckObject[i] = (GameObject)Instantiate(Resources.Load("Prefab/Object/WheatFieldTheme/Truck" + ((i == 0) ? 0 : 1)));
            _leftTruckObject[i].transform.parent = _leftTruckAnchor.transform;
            _leftTruckObject[i].transform.rotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
            _leftTruckObject[i].name = "LeftTruck" + i;

            _rightTruckObject[i] = (GameObject)Instantiate(Resources.Load("Prefab/Object/WheatFieldTheme/Truck" + ((i == 0) ? 0 : 1)));
            _rightTruckObject[i].transform.parent = _rightTruckAnchor.transform;
            _rightTruckObject[i].transform.rotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
            _rightTruckObject[i].name = "RightTruck" + i;

            // Pieces 0 and 1 both sit at the anchor origin, and each later piece is 7 units
            // further along z than the one before, so piece 2 is at z=7 and piece 3 at z=14.
            if (i == 0)
            {
                _leftTruckObject[i].transform.localPosition = Vector3.zero;
                _rightTruckObject[i].transform.localPosition = Vector3.zero;

                _leftTruckObject[i].AddComponent<TrainCollisionController>();
                _rightTruckObject[i].AddComponent<TrainCollisionController>();
            }
            else if (i == 1)
            {
                _leftTruckObject[i].transform.localPosition = Vector3.zero;
                _rightTruckObject[i].transform.localPosition = Vector3.zero;
            }
            else
            {
                _leftTruckObject[i].transform.localPosition = _leftTruckObject[i - 1].transform.localPosition + new Vector3(0.0f, 0.0f, 7.0f);
                _rightTruckObject[i].transform.localPosition = _rightTruckObject[i - 1].transform.localPosition + new Vector3(0.0f, 0.0f, 7.0f);
            }
        }

        // The anchors stay hidden until a lane is placed.
        _leftTruckAnchor.SetActive(false);
        _rightTruckAnchor.SetActive(false);
    }

    /// <summary>
    /// Draws a value in [0,1): below 0.4 gives left only, 0.4 to 0.8 gives right only, 0.8 to 0.9
    /// gives both with the right lane 60 units further, and anything higher gives both with the
    /// left lane further. For example, posZ=100 in the third case puts the left lane at z=300 and
    /// the right lane at z=360.
    /// </summary>
    public void SetOnTruck(float posZ)
    {
        float rand = Random.value;
        if (rand < 0.4f)
        {
            SetOnLeftTruck(new Vector3(-3.0f, 0.0f, posZ + 200.0f));
        }
        else if (rand < 0.8f)
        {
            SetOnRightTruck(new Vector3(3.0f, 0.0f, posZ + 200.0f));
        }
        else if (rand < 0.9f)
        {
            SetOnLeftTruck(new Vector3(-3.0f, 0.0f, posZ + 200.0f));
            SetOnRightTruck(new Vector3(3.0f, 0.0f, posZ + 260.0f));
        }
        else
        {
            SetOnLeftTruck(new Vector3(-3.0f, 0.0f, posZ + 260.0f));
            SetOnRightTruck(new Vector3(3.0f, 0.0f, posZ + 200.0f));
        }
    }

    public void SetOnLeftTruck(Vector3 pos)
    {
        // Sets the rigidbodies of all eight pieces, on both lanes, to kinematic.
        SetOnTruckIsKinematic();

        // Re-parenting, rotation and layout are redone on every spawn, so the pieces return to the
        // arrangement Start built, whatever happened to them while they were out.
        for (int i = 0; i < 4; i++)
        {
            _leftTruckObject[i].transform.parent = _leftTruckAnchor.transform;
            _leftTruckObject[i].transform.rotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
            if (i <= 1)
            {
                _leftTruckObject[i].transform.localPosition = Vector3.zero;
            }
            else
            {
                _leftTruckObject[i].transform.localPosition = _leftTruckObject[i - 1].transform.localPosition + new Vector3(0.0f, 0.0f, 7.0f);
            }
        }
        _leftTruckAnchor.transform.position = pos;
        _leftTruckAnchor.SetActive(true);
        // Only piece 0 has its AudioSource played, and Update later stops that same source.
        _leftTruckObject[0].audio.Play();
        _isLeftRun = true;
        _isLeftHorn = true;
    }

    public void SetOnRightTruck(Vector3 pos)
    {
        SetOnTruckIsKinematic();

        for (int i = 0; i < 4; i++)
        {
            _rightTruckObject[i].transform.parent = _rightTruckAnchor.transform;
            _rightTruckObject[i].transform.rotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
            if (i <= 1)
            {
                _rightTruckObject[i].transform.localPosition = Vector3.zero;
            }
            else
            {
                _rightTruckObject[i].transform.localPosition = _rightTruckObject[i - 1].transform.localPosition + new Vector3(0.0f, 0.0f, 7.0f);
            }
        }
        _rightTruckAnchor.transform.position = pos;
        _rightTruckAnchor.SetActive(true);
        _rightTruckObject[0].audio.Play();
        _isRightHorn = true;
        _isRightRun = true;
    }

    public void SetOffTruck()
    {
        // The null checks let this run before Start has created the anchors. Each piece is pulled
        // back to the origin of its anchor.
        if (_leftTruckAnchor != null)
        {
            for (int i = 0; i < 4; i++)
            {
                _leftTruckObject[i].transform.parent = _leftTruckAnchor.transform;
                _leftTruckObject[i].transform.localPosition = Vector3.zero;
            }

            _leftTruckAnchor.SetActive(false);
            _isLeftRun = false;
        }

        if (_rightTruckAnchor != null)
        {
            for (int i = 0; i < 4; i++)
            {
                _rightTruckObject[i].transform.parent = _rightTruckAnchor.transform;
                _rightTruckObject[i].transform.localPosition = Vector3.zero;
            }

            _rightTruckAnchor.SetActive(false);
            _isRightRun = false;
        }
    }

    public void SetOnTruckIsKinematic()
    {
        for (int i = 0; i < 4; i++)
        {
            _leftTruckObject[i].rigidbody.isKinematic = true;
            _rightTruckObject[i].rigidbody.isKinematic = true;
        }
    }

    /// <summary>
    /// Both values are written to piece 0's shared material, so the change reaches every renderer
    /// that uses that material.
    /// </summary>
    public void SetTwist(float xValue, float yValue)
    {
        _leftTruckObject[0].renderer.sharedMaterial.SetFloat("_QOffset", xValue);
        _leftTruckObject[0].renderer.sharedMaterial.SetFloat("_yOffset", yValue) ;
    }

	void Update()
	{
        // A running anchor moves 24 units per second toward negative z, and it freezes while the
        // player is Crashed.
        if (_isLeftRun && PlayerController.GetSharedInstance().GetPlayerState() != PlayerController.PlayerState.Crashed)
        {
            _leftTruckAnchor.transform.position += new Vector3(0.0f, 0.0f, -24.0f * Time.deltaTime);
        }

        if (_isRightRun && PlayerController.GetSharedInstance().GetPlayerState() != PlayerController.PlayerState.Crashed)
        {
            _rightTruckAnchor.transform.position += new Vector3(0.0f, 0.0f, -24.0f * Time.deltaTime);
        }

        if (_isLeftHorn)
        {
            // The horn stops once the anchor is more than 120 units behind the player. For
            // example, with the player at z=500 it stops when the anchor passes below z=380.
            if (_leftTruckAnchor.transform.position.z < PlayerController.GetSharedInstance().transform.position.z - 120.0f)
            {
                _leftTruckObject[0].audio.Stop();
                _isLeftHorn = false;
            }
        }

        if (_isRightHorn)
        {
            if (_rightTruckAnchor.transform.position.z < PlayerController.GetSharedInstance().transform.position.z - 120.0f)
            {
                _rightTruckObject[0].audio.Stop();
                _isRightHorn = false;
            }
        }
	}
}
