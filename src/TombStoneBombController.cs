/*
 * Records on its first collision that the tombstone has broken. Later collisions change nothing.
 */
using UnityEngine;


public class TombStoneBombController : MonoBehaviour {
	
	private bool _isBreak = false;
	
	void OnCollisionEnter(Collision coll) {
		if (_isBreak == false) {
			_isBreak = true;
		}
	}
}
