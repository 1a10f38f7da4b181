/*
 * Holds a skill button's lock state and shows it by sliding the button mesh's texture coordinates
 * across a texture strip. ChangeState computes the horizontal shift from the old and new states.
 * IsActive reports whether the state is Active.
 */
using UnityEngine;

public class Button : MonoBehaviour
{
    public enum ButtonState
    {
        Locked = 0,
        Inactive,
        Active
    };

    public GameObject m_specialAbility;
    public int m_skillLevel;
    public int m_minLevel = 1;

    public Character.Class m_class;

    [SerializeThis]
    ButtonState m_state = ButtonState.Active;
    public ButtonState state { get { return m_state; } }

	void Awake ()
    {

	}
	
    public void ChangeState(ButtonState newState)
    {
        ButtonState oldState = m_state;
        m_state = newState;
        Mesh bMesh = GetComponent<MeshFilter>().mesh;
        Vector2[] bUVs = bMesh.uv;
        // Frames sit 0.0625 apart in the order Active, Inactive, Locked. Active to Locked shifts
        // by 0.125, Locked to Active by -0.125, and an unchanged state shifts by nothing.
        float offsetX = 0.0f;
        if(newState == ButtonState.Locked)
        {
            if(oldState == ButtonState.Active)
            {
                offsetX = 0.125f;
            }
            else if(oldState == ButtonState.Inactive)
            {
                offsetX = 0.0625f;
            }
        }
        else if(newState == ButtonState.Inactive)
        {
            if(oldState == ButtonState.Active)
            {
                offsetX = 0.0625f;
            }
            else if(oldState == ButtonState.Locked)
            {
                offsetX = -0.0625f;
            }
        }
        else if(newState == ButtonState.Active)
        {
            if(oldState == ButtonState.Inactive)
            {
                offsetX = -0.0625f;
            }
            else if(oldState == ButtonState.Locked)
            {
                offsetX = -0.125f;
            }
        }
        for(int i = 0; i < bUVs.Length; i++)
        {
            Vector2 tempV = bUVs[i];
            tempV.x += offsetX;
            bUVs[i] = tempV;
        }
        bMesh.uv = bUVs;
    }

    public void Activate()
    {
    }

    public bool IsActive()
    {
        if (m_state == ButtonState.Active)
            return true;
        return false;
    }
}
