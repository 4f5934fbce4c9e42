/*
 * Shows the rider body meshes for one bike index, hides the rest, then sets the chosen color
 * texture on that bike's meshes through their shared materials.
 */
using UnityEngine;

[System.Serializable]
public class BikeTexture
{
	public Texture2D[] _texture;
}

public class CharacterColorController : MonoBehaviour 
{	
	public BikeTexture[] _characterTextures;
	
	public void SetCharacterColor(int bikeIndex, int colorIndex)
	{
		// Indices 0 to 5 each own a Body_i_0 and Body_i_1 pair; for bikeIndex 2, only Body_2_0 and
		// Body_2_1 end up enabled.
		for(int i = 0; i < 6; ++i)
		{
			if(bikeIndex == i)
			{
				transform.Find("Body_" + i + "_0").GetComponent<SkinnedMeshRenderer>().enabled = true;
				transform.Find("Body_" + i + "_1").GetComponent<SkinnedMeshRenderer>().enabled = true;
			}
			else
			{
				transform.Find("Body_" + i + "_0").GetComponent<SkinnedMeshRenderer>().enabled = false;
				transform.Find("Body_" + i + "_1").GetComponent<SkinnedMeshRenderer>().enabled = false;
			}
		}
		
		// Index 6 matches no loop index, so every pair is hidden first and then body 0 is shown
		// again with its texture left unchanged.
		if(bikeIndex == 6)
		{
			transform.Find("Body_" + 0 + "_0").GetComponent<SkinnedMeshRenderer>().enabled = true;
			transform.Find("Body_" + 0 + "_1").GetComponent<SkinnedMeshRenderer>().enabled = true;
		}
		else
		{
			// Example: bikeIndex 3 and colorIndex 1 put _characterTextures[3]._texture[1] on
			// Body_3_0, Body_3_1 and Body_3_2. The _2 mesh is retextured but never toggled above.
			transform.Find("Body_" + bikeIndex + "_0").GetComponent<SkinnedMeshRenderer>().sharedMaterial.mainTexture = _characterTextures[bikeIndex]._texture[colorIndex];
			transform.Find("Body_" + bikeIndex + "_1").GetComponent<SkinnedMeshRenderer>().sharedMaterial.mainTexture = _characterTextures[bikeIndex]._texture[colorIndex];
			transform.Find("Body_" + bikeIndex + "_2").GetComponent<SkinnedMeshRenderer>().sharedMaterial.mainTexture = _characterTextures[bikeIndex]._texture[colorIndex];	
		}
	}
}
