/*
 * Swings an object back and forth about z as a sine pendulum. The phase advances 180 degrees per
 * second, so a full swing takes two seconds.
 */
using UnityEngine;

public class StoneWeightTrapController : MonoBehaviour {
	
	private float _currRotTime = 0f;
	
	
	void Awake() {
		
		// A random phase of 0–180 degrees keeps neighbouring traps out of step. SetStartRotation
		// can override it.
		_currRotTime = UnityEngine.Random.value *180f;
	}
	
	public void SetStartRotation(float rot) {
		
		_currRotTime = rot;
	}

	// Update is called once per frame
	void Update () {
		
		_currRotTime += Time.deltaTime *180f;
		
		// Amplitude is 40 degrees. For example, phase 90 gives +40 and phase 270 gives -40.
		float deg = Mathf.Sin(_currRotTime *Mathf.Deg2Rad) *40f;
		
		transform.rotation = Quaternion.Euler(0f, 0f, deg);
	}
}
