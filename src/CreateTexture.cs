/*
 * At Start, unless deserializing, gives the renderer a new Transparent/Diffuse material whose
 * texture is, 80% of the time, a 2×2 checker of two random opaque colours, and otherwise
 * referenceTexture.
 */
using UnityEngine;

public class CreateTexture : MonoBehaviour
{
	[SerializeThis]
	private Texture2D texture;
	
	public Texture2D referenceTexture;
	
	void Start() 
	{
		if (LevelSerializer.IsDeserializing)
		{
			return;
		}
	
		Material newMaterial = new Material(Shader.Find("Transparent/Diffuse"));
		
		if (Random.value < .8f)
		{
			texture = new Texture2D(2, 2);
			Color c1 = new Color(Random.value, Random.value, Random.value, 1);
			Color c2 = new Color(Random.value, Random.value, Random.value, 1);		
			// Diagonal pixels share a colour: (0,0) and (1,1) get c1, the other two get c2; Apply
			// then uploads them.
			texture.SetPixel(0, 0, c1);
			texture.SetPixel(0, 1, c2);
			texture.SetPixel(1, 1, c1);
			texture.SetPixel(1, 0, c2);
			texture.Apply();	
		}
		else 
		{
			texture = referenceTexture;
		}

		newMaterial.mainTexture = texture;
		renderer.material = newMaterial;	
	}
}
