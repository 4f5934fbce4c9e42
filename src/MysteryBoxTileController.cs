/*
 * Gives each of the three MysteryBox children its own _currIndex, 0, 2 and 4, when the tile
 * starts.
 */
using UnityEngine;

public class MysteryBoxTileController : MonoBehaviour {
	void Start () {
        transform.Find("MysteryBox0").GetComponent<ItemBubbleController>()._currIndex = 0;
        transform.Find("MysteryBox1").GetComponent<ItemBubbleController>()._currIndex = 2;
        transform.Find("MysteryBox2").GetComponent<ItemBubbleController>()._currIndex = 4;
	}
}
