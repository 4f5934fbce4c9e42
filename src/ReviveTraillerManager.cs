/*
 * Runs the two revive trucks that flank the player after a revive. The lazily created singleton
 * builds both trucks once in Awake. SetOnReviveTrailler places them ahead of the player and starts
 * ReviveTraillerEntrance, which switches them to running after 1.5 s and to ReviveTraillerOff 5 s
 * later. Update moves them by three flags: pinned ahead of the player while shown, faster than the
 * player while running, slower while exiting. Each theme has a distance past which the trucks are
 * not started, or are sent off early.
 */
using UnityEngine;
using System.Collections;

public class ReviveTraillerManager : MonoBehaviour 
{
    private static ReviveTraillerManager _sharedInstance;
    
    private GameObject _leftTrailler;
    
    private GameObject _rightTrailler;
    
    /// <summary>
    /// True from SetOnReviveTrailler until the exit starts, covering both the show and run phases.
    /// </summary>
    private bool _isOn;
    
    /// <summary>
    /// True only in the run phase, after the 1.5-second show.
    /// </summary>
    private bool _isRun;
    
    /// <summary>
    /// True while ReviveTraillerOff is in progress; it blocks a second exit and drives the slow
    /// exit movement in Update.
    /// </summary>
    private bool _isExit;
    
    private Transform _playerTransform;
    
    private BackgroundManager.BackgroundTheme _backgroundTheme;
    
    
    /// <summary>
    /// Creates a GameObject and the component on first use; Awake runs inside AddComponent, so
    /// PlayerController must already exist at that point.
    /// </summary>
    public static ReviveTraillerManager GetSharedInstance()
    {
        if (_sharedInstance == null)
        {
            GameObject go = new GameObject("ReviveTraillerManager");
            _sharedInstance = go.AddComponent<ReviveTraillerManager>();
        }
        
        return _sharedInstance;
    }
	
    
    private void Awake ()
    {
        // Both trucks come from the same prefab, but only the left one has its Dummy001/Dummy002
        // collider enabled here.
        _leftTrailler = (GameObject)Instantiate(Resources.Load("Prefab/Object/Common/ReviveFeverTruck"));
        
        _leftTrailler.transform.Find("Dummy001/Dummy002").collider.enabled = true;
        
        _leftTrailler.transform.parent = transform;
        _leftTrailler.transform.rotation = Quaternion.identity;
        
        
        _rightTrailler = (GameObject)Instantiate(Resources.Load("Prefab/Object/Common/ReviveFeverTruck"));
        
        _rightTrailler.transform.parent = transform;
        _rightTrailler.transform.rotation = Quaternion.identity;
        
        
        // Each truck gets a ReviveTraillerCollisionController so that whatever it hits is
        // launched.
        _leftTrailler.AddComponent<ReviveTraillerCollisionController>();
        _rightTrailler.AddComponent<ReviveTraillerCollisionController>();
        
        // Both stay inactive until SetOnReviveTrailler.
        _leftTrailler.SetActive(false);
        _rightTrailler.SetActive(false);
        
        _playerTransform = PlayerController.GetSharedInstance().transform;
    }
    
    
    public void SetOnReviveTrailler ()
    {
        _backgroundTheme = BackgroundManager.GetSharedInstance().GetBackgroundTheme();
        
        // Track-end guard: in SnowStorm with the player at z = 3600 the call returns without
        // showing anything. VolcanoTunnel never shows the trucks, and unlisted themes have no
        // limit.
        switch(_backgroundTheme)
        {
        case BackgroundManager.BackgroundTheme.WheatField:
        case BackgroundManager.BackgroundTheme.JungleForest:
        case BackgroundManager.BackgroundTheme.ExpressRailway:
            if(_playerTransform.position.z > 4400f)
            {
                return;
            }
            break;
        case BackgroundManager.BackgroundTheme.VolcanoTunnel:
            return;
        case BackgroundManager.BackgroundTheme.SnowStorm:
            if(_playerTransform.position.z > 3500f)
            {
                return;
            }
            break;
        case BackgroundManager.BackgroundTheme.HalloweenFestival:
            if(_playerTransform.position.z > 4200f)
            {
                return;
            }
            break;    
        }
        
        
        _leftTrailler.SetActive(true);
        _rightTrailler.SetActive(true);
        
        Vector3 playerPosition = PlayerController.GetSharedInstance().transform.position;
        
        // The trucks start 10 units ahead of the player at x = ±2.15, one on each side.
        _leftTrailler.transform.position = new Vector3(-2.15f, 0f, playerPosition.z + 10f);
        _rightTrailler.transform.position = new Vector3(2.15f, 0f, playerPosition.z + 10f);
        
        _leftTrailler.animation.Play("show");
        _rightTrailler.animation.Play("show");
        
        AudioManager.GetSharedInstance().PlaySimpleSound("Sounds/Theme/SFX_STG1_Wheat_Truck_Horn_3D", 1f, false);
        
        _isOn = true;
        
        StartCoroutine(ReviveTraillerEntrance());
    }
    
    
    public void SetOffReviveTrailler ()
    {
        StartCoroutine(ReviveTraillerOff());
    }
    
    
    /// <summary>
    /// Timeline: 1.5 s of show, then 5 s of run, then the exit.
    /// </summary>
    private IEnumerator ReviveTraillerEntrance ()
    {
        yield return new WaitForSeconds(1.5f);
        
        _isRun = true;
        
        _leftTrailler.animation.CrossFade("run", 0.6f);
        _rightTrailler.animation.CrossFade("run", 0.6f);
        
        yield return new WaitForSeconds(5f);
        
        // Started by name so that Update's StopCoroutine("ReviveTraillerOff") can stop and restart
        // it.
        StartCoroutine("ReviveTraillerOff");
    }
    
    
    private IEnumerator ReviveTraillerOff ()
    {
        // Flags are cleared before the first yield, so from the next frame Update moves the trucks
        // with the slow exit speed.
        if (_isExit == false)
        {
            _isExit = true;
            
            _isRun = false;
            _isOn = false;
            
            // The left truck closes first and the right one 0.3 s later; both are hidden 2.5 s
            // after that, 2.8 s in total.
            _leftTrailler.animation.CrossFade("out_close_left", 0.1f);
            
            yield return new WaitForSeconds(0.30f);
            
            _rightTrailler.animation.CrossFade("out_close_right", 0.1f);
            
            yield return new WaitForSeconds(2.5f);
            
            _leftTrailler.SetActive(false);
            _rightTrailler.SetActive(false);
            
            _isExit = false;
        }
    }
    
    
    private void Update ()
    {
        if (_isOn)
        {
            if (_isRun)
            {
                // At 1.15 times the player's speed the trucks pull ahead: with a speed of 20 they
                // move 23 units per second, gaining 3 per second.
                _leftTrailler.transform.position += new Vector3(0f, 0f, PlayerController.GetSharedInstance().GetVelocity() * 1.15f * Time.smoothDeltaTime);
                _rightTrailler.transform.position += new Vector3(0f, 0f, PlayerController.GetSharedInstance().GetVelocity() * 1.15f * Time.smoothDeltaTime);
                
            
                // Past the theme's distance limit the exit starts early; ReviveTraillerOff clears
                // _isOn before it yields, so this fires only once.
                switch(_backgroundTheme)
                {
                case BackgroundManager.BackgroundTheme.WheatField:
                case BackgroundManager.BackgroundTheme.JungleForest:
                case BackgroundManager.BackgroundTheme.ExpressRailway:
                    if(_playerTransform.position.z > 4400f)
                    {
                        StopCoroutine("ReviveTraillerOff");
                        StartCoroutine("ReviveTraillerOff");
                        return;
                    }
                    break;
                case BackgroundManager.BackgroundTheme.SnowStorm:
                    if(_playerTransform.position.z > 3500f)
                    {
                        StopCoroutine("ReviveTraillerOff");
                        StartCoroutine("ReviveTraillerOff");
                    }
                    break;
                case BackgroundManager.BackgroundTheme.HalloweenFestival:
                    if(_playerTransform.position.z > 4200f)
                    {
                        StopCoroutine("ReviveTraillerOff");
                        StartCoroutine("ReviveTraillerOff");
                    }
                    break;  
                }
            }
            else
            {
                // During the show phase the trucks stay locked 10 units ahead of the player.
                _leftTrailler.transform.position = new Vector3(-2.15f, 0f, _playerTransform.position.z + 10f);
                _rightTrailler.transform.position = new Vector3(2.15f, 0f, _playerTransform.position.z + 10f);
            }
        }
        else if (_isExit)
        {
            // Moving at half the player's speed while exiting lets the player overtake the trucks
            // as they close.
            _leftTrailler.transform.position += new Vector3(0f, 0f, PlayerController.GetSharedInstance().GetVelocity() * 0.5f * Time.smoothDeltaTime);
            _rightTrailler.transform.position += new Vector3(0f, 0f, PlayerController.GetSharedInstance().GetVelocity() * 0.5f * Time.smoothDeltaTime);
        }
    }
}
