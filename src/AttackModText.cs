using UnityEngine;

/// <summary>
/// The combo multiplier popup ("x2.2"): shows the modifier as one mesh per slot and plays the
/// "ModRoll" animation; AnimDone empties the slots. The object stays in the scene and is used
/// again for the next combo, so it hides itself instead of being destroyed.
/// </summary>
public class AttackModText : MonoBehaviour
{
	/// <summary>
	/// The ten digit meshes in numerical order, then the "x" at 10 and the decimal point at 11.
	/// </summary>
	public Mesh[] m_meshList;
	/// <summary>
	/// "x", the whole part, the point and one decimal: at least four slots for a modifier under 10.
	/// </summary>
	public MeshFilter[] m_numSlots;
	
	public void StartRoll(float modifier)
	{
		// Stopping first lets a new roll restart the animation from the beginning.
		if (gameObject.animation.isPlaying) {
			gameObject.animation.Stop();
		}
		
		// One decimal, rounded: 2.25 shows as x2.3.
		int tenths = (int)(modifier * 10f + 0.5f);
		string text = (tenths / 10).ToString() + "." + (tenths % 10).ToString();
		
		// clear out the mesh filters
		foreach(MeshFilter mf in m_numSlots) {
			mf.mesh = null;
		}
		
		m_numSlots[0].mesh = m_meshList[10];
		
		// Each character goes one slot right of the "x"; characters with no slot left are not
		// shown.
		for(int i = 0; i < text.Length && i + 1 < m_numSlots.Length; i++) {
			char t = text[i];
			
			if (t == '.') {
				m_numSlots[i + 1].mesh = m_meshList[11];
			}
			else {
				m_numSlots[i + 1].mesh = m_meshList[t - '0'];
			}
		}
		
		gameObject.animation.Play("ModRoll");
	}
	
	/// <summary>
	/// Expected to be called from an event at the end of the "ModRoll" animation.
	/// </summary>
	void AnimDone()
	{
		foreach(MeshFilter mf in m_numSlots) {
			mf.mesh = null;
		}
	}
}
