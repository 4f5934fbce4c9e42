/*
 * Finds the three stone weight traps under this tile by child name and staggers their start
 * rotations by 45 each from one random base.
 */
using UnityEngine;

public class JungleStoneWeightTileController : MonoBehaviour
{
	private StoneWeightTrapController _stoneWeight0;
	private StoneWeightTrapController _stoneWeight1;
	private StoneWeightTrapController _stoneWeight2;

	private void Start()
	{
		this._stoneWeight0 = transform.Find("StoneWeightTrap0").GetComponent<StoneWeightTrapController>();
		this._stoneWeight1 = transform.Find("StoneWeightTrap1").GetComponent<StoneWeightTrapController>();
		this._stoneWeight2 = transform.Find("StoneWeightTrap2").GetComponent<StoneWeightTrapController>();

		// Random.value lies in [0, 1], so the base is 0 to 180; e.g. a base of 100 gives rotations
		// of 100, 145 and 190.
		float startRotation = UnityEngine.Random.value * 180;
		this._stoneWeight0.SetStartRotation(startRotation);

		startRotation += 45;
		this._stoneWeight1.SetStartRotation(startRotation);

		startRotation += 45;
		this._stoneWeight2.SetStartRotation(startRotation);
	}
	
	private void Update()
	{
	}
}
