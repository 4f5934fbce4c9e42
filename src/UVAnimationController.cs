using UnityEngine;

public class UVAnimationController : MonoBehaviour {

    public float _deltaX;
    public float _deltaY;
    private float _offsetX;
    private float _offsetY;

    // Use this for initialization
    void Start () {
	
    }
	
    // Update is called once per frame
    void Update () {
        // The offset is applied before it advances, so the first frame shows the starting offset.
        this.renderer.sharedMaterial.mainTextureOffset = new Vector3(this._offsetX, this._offsetY);
        // Offsets grow without bound; the texture wraps only if its wrap mode is Repeat.
        this._offsetX += this._deltaX * Time.deltaTime;
        this._offsetY += this._deltaY * Time.deltaTime;
    }
}
