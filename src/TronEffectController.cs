/*
 * Drives _TronPower on the shared material: a guide value ramps by _delta per second toward
 * _maxValue and back toward _minValue, and the shown power eases after it each frame. In cycle
 * mode it bounces between the bounds indefinitely; SetOffTronEffect lets the guide fall until it
 * drops below _minValue and then stops updating, and SetOnTronEffect halts the ramp and sets a
 * fixed power.
 */
using UnityEngine;

public class TronEffectController : MonoBehaviour {

    private bool _isOn;
    private bool _isCycle;
    private float _tronPower;
    private float _guideTronPower;
    public float _delta; 
    public float _minValue; 
    public float _maxValue;
    private bool _isIncrease = true;


    // Use this for initialization
    void Start() {
        // A zero _delta from the Inspector means no ramp, so the effect starts fully off;
        // otherwise it cycles with the Inspector values.
        if (this._delta == 0f) {
            this.SetOffTronEffect(true);
        } else {
            this.SetOnTronEffectCycle(this._delta, this._minValue, this._maxValue);
        }
    }
    
    public void SetOnTronEffectCycle(float delta, float minValue, float maxValue) {
        this._delta = delta;
        this._isOn = true;
        this._isCycle = true;
        this._isIncrease = true;
        this._minValue = minValue;
        this._maxValue = maxValue;
    }
    
    public void SetOffTronEffect(bool isAbsolutly) {
        this._isOn = true;
        this._isIncrease = false;
        this._isCycle = false;
        if (isAbsolutly) {
            this._tronPower = 0f;
            this._guideTronPower = 0f;
            this.renderer.sharedMaterial.SetFloat("_TronPower", 0f);
        }
    }
    
    public void SetOnTronEffect(float tronPower) {
        this._isOn = false;
        this.renderer.sharedMaterial.SetFloat("_TronPower", tronPower);
    }
 
	// Update is called once per frame
	void Update () {
        if (this._isOn) {
            if (this._isIncrease) {
                // Bounds are tested before stepping, so the guide overshoots by up to one frame's
                // step; e.g. delta 2, min 0, max 1 rises in about half a second and falls in
                // another half.
                if (this._guideTronPower > this._maxValue) {
                    this._isIncrease = false;
                } else {
                    this._guideTronPower += this._delta * Time.deltaTime;
                    this._tronPower = Mathf.Lerp(this._tronPower, this._guideTronPower, Time.deltaTime * 3f);
                    this.renderer.sharedMaterial.SetFloat("_TronPower", this._tronPower);
                }
            } else {
                if (this._guideTronPower < this._minValue) {
                    if (!this._isCycle) {
                        this._isOn = false;
                    } else {
                        this._isIncrease = true;
                    }
                } else {
                    this._guideTronPower -= this._delta * Time.deltaTime;
                    this._tronPower = Mathf.Lerp(this._tronPower, this._guideTronPower, Time.deltaTime * 3f);
                    this.renderer.sharedMaterial.SetFloat("_TronPower", this._tronPower);
                }
            }
        }
    }
}
