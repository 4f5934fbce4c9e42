/*
 * Plays a timed rock fall when the object starts. After 0.5 seconds the camera shakes for 5
 * seconds and 33 stones in groups 0 to 2 are released. Tunnel dust starts, and 1.3 seconds later
 * 55 more stones in groups 3 to 7 are released.
 */
using UnityEngine;
using System.Collections;

public class LavaThemeStartFallingRockController : MonoBehaviour {
    private void Start() {
        StartCoroutine(Fall());
    }

    private IEnumerator Fall() {
        yield return new WaitForSeconds(0.5f);
        CameraController.GetSharedInstance().CameraShakeOn(new Vector3(0.08f, 0.08f, 0.08f), 5f);

        for (int i=0; i<11; i++) {
            var stone = transform.Find("FallingWallStoneLast0/ANB_T3_TunnelProp"+i);
            stone.rigidbody.isKinematic = false;
            // Making the body non-kinematic hands it to physics. The integer Random.Range excludes
            // its upper bound, so the start speed is a whole number from -15 to -1.
            stone.rigidbody.velocity = new Vector3(0, Random.Range(-15, 0), 0);
            stone = transform.Find("FallingWallStoneLast1/ANB_T3_TunnelProp"+i);
            stone.rigidbody.isKinematic = false;
            stone.rigidbody.velocity = new Vector3(0, Random.Range(-15, 0), 0);
            stone = transform.Find("FallingWallStoneLast2/ANB_T3_TunnelProp"+i);
            stone.rigidbody.isKinematic = false;
            stone.rigidbody.velocity = new Vector3(0, Random.Range(-15, 0), 0);
        }
        transform.Find("LavaTunnelFallingStoneDust").particleSystem.Play();
        // This delay staggers the second wave, which releases groups 3 to 7.
        yield return new WaitForSeconds(1.3f);

        for (int i=0; i<11; i++) {
            var stone = transform.Find("FallingWallStoneLast3/ANB_T3_TunnelProp"+i);
            stone.rigidbody.isKinematic = false;
            stone.rigidbody.velocity = new Vector3(0, Random.Range(-15, 0), 0);
            stone = transform.Find("FallingWallStoneLast4/ANB_T3_TunnelProp"+i);
            stone.rigidbody.isKinematic = false;
            stone.rigidbody.velocity = new Vector3(0, Random.Range(-15, 0), 0);
            stone = transform.Find("FallingWallStoneLast5/ANB_T3_TunnelProp"+i);
            stone.rigidbody.isKinematic = false;
            stone.rigidbody.velocity = new Vector3(0, Random.Range(-15, 0), 0);
            stone = transform.Find("FallingWallStoneLast6/ANB_T3_TunnelProp"+i);
            stone.rigidbody.isKinematic = false;
            stone.rigidbody.velocity = new Vector3(0, Random.Range(-15, 0), 0);
            stone = transform.Find("FallingWallStoneLast7/ANB_T3_TunnelProp"+i);
            stone.rigidbody.isKinematic = false;
            stone.rigidbody.velocity = new Vector3(0, Random.Range(-15, 0), 0);
        }
    }
}
