/*
 * Shows the animated banner at the start of a battle. It spells a number with digit meshes or, for
 * mini-boss encounters, shows one special mesh. StartBanner reads the difficulty and encounter
 * number from the SettingsLoader and PuzzleManager singletons, fills the number slots, reveals the
 * extra meshes and replays the animation. Awake and AnimDone hide everything again. Entries 0 to 9
 * of the mesh list are indexed by digit, and entry 10 is the mini-boss mesh.
 */
using UnityEngine;

public class BattleStartBanner : MonoBehaviour
{
    public Mesh[] m_meshList;
    public MeshFilter[] m_miscMeshList;
    public MeshFilter[] m_numSlots;
    public float m_animSpeed = 1.25f;

    void Awake ()
    {
        foreach (MeshFilter mf in m_numSlots)
        {
            mf.mesh = null;
        }
        foreach (MeshFilter mf in m_miscMeshList)
        {
            mf.renderer.enabled = false;
        }
        animation["BattleStartBanner"].speed = m_animSpeed;
    }

	public void StartBanner(int num)
    {
        if(SettingsLoader.m_settingsLoader.m_difficulty != SettingsLoader.Difficulty.Endless)
        {
            // Outside Endless the value counts down from 24, so 20 shows 4. In Endless it is
            // shifted down by one, so 5 shows 4.
            num = 24 - num;
        }
        else
        {
            num--;
        }

        if (gameObject.animation.isPlaying)
        {
            gameObject.animation.Stop();
        }

        foreach (MeshFilter mf in m_numSlots)
        {
            mf.mesh = null;
        }

        // && binds tighter than ||, so this is true for encounters 7, 15 and 23 in any mode but
        // Endless, or for encounter 0 in Endless.
        if( (PuzzleManager.m_puzzleManager.encounterNum == 7 ||
            PuzzleManager.m_puzzleManager.encounterNum == 15 ||             
            PuzzleManager.m_puzzleManager.encounterNum == 23) && SettingsLoader.m_settingsLoader.m_difficulty != SettingsLoader.Difficulty.Endless  ||
            SettingsLoader.m_settingsLoader.m_difficulty == SettingsLoader.Difficulty.Endless && PuzzleManager.m_puzzleManager.encounterNum == 0)
        {
            //mini boss
            MeshFilter mf = m_numSlots[0];
            Mesh m = m_meshList[10];
            mf.mesh = m;
            mf.renderer.material.SetColor("_Color", Color.white);
        }
        else
        {
		    //get num to characters
            string numString = num.ToString();
            int len = numString.Length;
            for(int i = 0; i < len; i++)
            {
                char c = numString[i];
                // 99 marks a character that is not a digit, such as the minus sign of a negative
                // value, and its slot is left empty.
                int numIndex = 99;
                if(c == '0') //BECAUSE CHARACTERS CAN BE USED AS NUMBERS
                {
                    numIndex = 0;
                }
                else if(c == '1')
                {
                    numIndex = 1;
                }
                else if(c == '2')
                {
                    numIndex = 2;
                }
                else if(c == '3')
                {
                    numIndex = 3;
                }
                else if(c == '4')
                {
                    numIndex = 4;
                }
                else if(c == '5')
                {
                    numIndex = 5;
                }
                else if(c == '6')
                {
                    numIndex = 6;
                }
                else if (c == '7')
                {
                    numIndex = 7;
                }
                else if (c == '8')
                {
                    numIndex = 8;
                }
                else if (c == '9')
                {
                    numIndex = 9;
                }
                int slotNum = i;
                // A single digit uses slot 0, while longer strings start at slot 1, so 12 fills
                // slots 1 and 2.
                if(len > 1)
                    slotNum++;
                MeshFilter mf = m_numSlots[slotNum];
                if(numIndex == 99)
                {
                    mf.mesh = null;
                }
                else
                {
                    Mesh m = m_meshList[numIndex];
                    mf.mesh = m;
                    mf.renderer.material.SetColor("_Color", Color.red);
                }
            }  
        }

        // The extra meshes are hidden in Awake and AnimDone and are shown only here, once the
        // slots are filled.
        foreach (MeshFilter mf in m_miscMeshList)
        {
            mf.renderer.enabled = true;
        }

        gameObject.animation.Play();
    }

    void AnimDone()
    {
        foreach (MeshFilter mf in m_numSlots)
        {
            mf.mesh = null;
        }
        foreach (MeshFilter mf in m_miscMeshList)
        {
            mf.renderer.enabled = false;
        }
    }
}
