/*
 * Tags a scene node with a left, center, right or random direction.
 */
using UnityEngine;

public class DirectionNodeController : MonoBehaviour {

	public enum DirectionType
	{
		Left, Center, Right, Random
	}
	
	public DirectionType _directionType = DirectionType.Left;
}
