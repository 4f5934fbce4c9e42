using UnityEngine;

/// <summary>
/// Sets the render queue on this object's material at start. 3000 is Unity's transparent queue.
/// </summary>
public class RenderQueueController : MonoBehaviour {

	public int _renderQueue = 3000;
	
	// Use this for initialization
	void Start () {
		// The material getter gives this renderer its own material instance, so other objects are
		// not affected.
		this.renderer.material.renderQueue = _renderQueue;
	}
}
