/*
 * Reskins the bike body by putting the color, normal-map and _TronTex textures at one index onto
 * the renderer's shared material.
 */
using UnityEngine;

public class BikeColorController : MonoBehaviour 
{
	public Texture2D[] _bikeColorTexture;
	public Texture2D[] _tronEffectTexture;
	public Texture2D[] _normalTexture;

	public Renderer _bikeBodyRenderer;
	
	public void SetBikeTexture(int index)
	{
		_bikeBodyRenderer.sharedMaterial.mainTexture = _bikeColorTexture[index];
		_bikeBodyRenderer.sharedMaterial.SetTexture("_BumpMap", _normalTexture[index]);
		// An empty _tronEffectTexture array skips that slot; otherwise index must be valid in all
		// three arrays.
		if(_tronEffectTexture.Length > 0)
			_bikeBodyRenderer.sharedMaterial.SetTexture("_TronTex", _tronEffectTexture[index]);
	}
}
