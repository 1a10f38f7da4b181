/*
 * Holds public references to a GameObject and a CreateTexture component, with no behaviour.
 */
using UnityEngine;

[AddComponentMenu("Storage/Tests/KeepAReference")]
public class KeepAReference : MonoBehaviour
{
	public GameObject reference;
	
	public CreateTexture createTextureTest;
}
