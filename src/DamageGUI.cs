using UnityEngine;

/// <summary>
/// Shows a number as one digit mesh per slot and plays the "DamageRoll" animation; AnimDone
/// destroys the object.
/// </summary>
public class DamageGUI : MonoBehaviour
{
	// The meshes in this order represents numerical order
	public Mesh[] m_meshList;
	/// <summary>
	/// There must be at least as many slots as digits; StartHealRoll needs one extra slot for the
	/// plus sign.
	/// </summary>
	public MeshFilter[] m_numSlots;
	
	public void StartRoll(int num, Color color)
	{
		// Stopping first lets a new roll restart the animation from the beginning.
		if (gameObject.animation.isPlaying) {
			gameObject.animation.Stop();
		}
		
		string text = num.ToString();
		int strLength = text.Length;
		
		// clear out the mesh filters
		foreach(MeshFilter mf in m_numSlots) {
			mf.mesh = null;
		}
		
		// For each digit in the number
		for(int i = 0; i < strLength; i++) {
			
			// convert the char to a useful number
			char t = text[i];
			// 99 stands for no digit; a negative number's '-' stays at 99 and leaves its slot
			// empty.
			int meshIndex = 99;
			
			if 		(t == '0') { meshIndex = 0; }
			else if (t == '1') { meshIndex = 1; }
			else if (t == '2') { meshIndex = 2; }
			else if (t == '3') { meshIndex = 3; }
			else if (t == '4') { meshIndex = 4; }
			else if (t == '5') { meshIndex = 5; }
			else if (t == '6') { meshIndex = 6; }
			else if (t == '7') { meshIndex = 7; }
			else if (t == '8') { meshIndex = 8; }
			else if (t == '9') { meshIndex = 9; }
			
			// Throws if the number has more digits than there are slots.
			MeshFilter filter = m_numSlots[i];
			
			// Set the mesh to null if there is an error
			if (meshIndex == 99)
			{
				filter.mesh = null;
			}
			else
			{
				Mesh mesh = m_meshList[meshIndex];
				filter.mesh = mesh;
				
				filter.renderer.material.SetColor("_Color", color);
			}
		}
		
		// Determine the scale needed based off the damage
		float scale = Mathf.Lerp(0.75f, 2.5f, Mathf.Clamp((float)num, 0, 200) / 200);
		
		Vector3 scalar = gameObject.transform.localScale;
		// The factor multiplies the current scale, so calling this again on the same object
		// compounds it.
		scalar *= scale;
		gameObject.transform.localScale = scalar;
		
		gameObject.animation.Play("DamageRoll");
	}
	
	public void StartHealRoll(int num, Color color)
	{
		if (gameObject.animation.isPlaying) {
			gameObject.animation.Stop();
		}
		
		string text = num.ToString();
		int strLength = text.Length;
		
		// clear out the mesh filters
		foreach(MeshFilter mf in m_numSlots) {
			mf.mesh = null;
		}
		
		// Add the plus symbol
		MeshFilter meshPlusSlot = m_numSlots[0];
		// Index 10 must hold the plus mesh, after the ten digit meshes.
		meshPlusSlot.mesh = m_meshList[10];
		meshPlusSlot.renderer.material.SetColor("_Color", color);
		
		// For each digit in the number
		for(int i = 0; i < strLength; i++) {
			
			// convert the char to a useful number
			char t = text[i];
			int meshIndex = 99;
			
			if 		(t == '0') { meshIndex = 0; }
			else if (t == '1') { meshIndex = 1; }
			else if (t == '2') { meshIndex = 2; }
			else if (t == '3') { meshIndex = 3; }
			else if (t == '4') { meshIndex = 4; }
			else if (t == '5') { meshIndex = 5; }
			else if (t == '6') { meshIndex = 6; }
			else if (t == '7') { meshIndex = 7; }
			else if (t == '8') { meshIndex = 8; }
			else if (t == '9') { meshIndex = 9; }
			
			// Digits move one slot right to leave room for the plus sign.
			MeshFilter filter = m_numSlots[i + 1];
			
			// Set the mesh to null if there is an error
			if (meshIndex == 99)
			{
				filter.mesh = null;
			}
			else
			{
				Mesh mesh = m_meshList[meshIndex];
				filter.mesh = mesh;
				
				filter.renderer.material.SetColor("_Color", color);
			}
		}
		
		// Heal numbers keep their current scale, unlike damage numbers.
		gameObject.animation.Play("DamageRoll");
	}
	
	/// <summary>
	/// Expected to be called from an event on the "DamageRoll" animation.
	/// </summary>
	void AnimDone()
	{
		Destroy(this.gameObject);
	}
}
