/*
 * Holds a GUI style, prefabs and a text asset; Start turns the label text red unless
 * deserializing, and OnGUI draws a Hello label between two flexible spaces.
 */
using UnityEngine;

public class ArrayOfPrefabs : MonoBehaviour
{
	public GUIStyle style;
	public Transform[] prefabs;
	public TextAsset aTextAsset;
	
	void Start() 
	{
		if (LevelSerializer.IsDeserializing)
		{
			return;
		}		
	
		style.normal.textColor = Color.red;
	}
	
	void OnGUI()
	{
		GUILayout.FlexibleSpace();
		GUILayout.Label("Hello", this.style);
		GUILayout.FlexibleSpace();
	}	
}
