/*
 * Places the Reaper child 2.5 units to the left or right, turns on its scythe collider, and loops
 * the matching animation.
 */
using UnityEngine;

public class GrimReaperController : MonoBehaviour {
    public bool _isLeft = false;
    private GameObject _reaperObject;

    private void Start() {
        _reaperObject = transform.Find("Reaper").gameObject;
        _reaperObject.transform.Find("Scythe_Bone").collider.enabled = true;
        _reaperObject.transform.localPosition = new Vector3(_isLeft==true ? -2.5f : 2.5f, 0, 0);
        _reaperObject.animation.Play(_isLeft==true ? "GrimReaper_left_loop" : "GrimReaper_right_loop");
    }
}
