/*
 * Builds one bestiary entry per enemy prefab and fills each one with a title, a localized
 * description, a portrait and hex slots. Entries are built once in Awake, and
 * UpdateBestiaryEnemies refills them by index, so m_bestiaryEnemyEntries and m_enemyPrefabs must
 * stay in the same order. Locked enemies show placeholder text, sprite and description and have
 * all hex slots hidden. SetupHexes hides slots whose sprite name was cleared, and the header when
 * every slot is empty.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class BestiaryEnemies : BestiaryScreen {
    public GameObject m_bestiaryEntryPrefab;
    public GameObject m_bestiaryEntryPrefab2;
    public GameObject m_gridLayoutRoot;

    /// <summary>
    /// Number of "Hex N" slots in each entry, counted from 1 up to this value.
    /// </summary>
    public int m_hexObjectCount;

    public GameObject[] m_enemyPrefabs;
    public List<GameObject> m_bestiaryEnemyEntries;

    void Awake() {
        CreateEntries();
    }
    
    void CreateEntries() {
        m_bestiaryEnemyEntries = new List<GameObject>();
        int i = 0;
        foreach(GameObject enemy in m_enemyPrefabs) {
            Enemy enemyScript = enemy.GetComponent<Enemy>();
            GameObject bestiaryEntryObject = null;
            // The comparison uses the enum's underlying values, so each enemy type at or below
            // Captain_Erueka gets the second prefab.
            if(enemyScript.m_enemyType <= GameStats.EnemyStats.Captain_Erueka) {
                bestiaryEntryObject = (GameObject)Instantiate(m_bestiaryEntryPrefab2);
            } else {
                bestiaryEntryObject = (GameObject)Instantiate(m_bestiaryEntryPrefab);
            }

            bestiaryEntryObject.transform.parent = m_gridLayoutRoot.transform;

            string enemyName = Enum.GetName(typeof(GameStats.EnemyStats), enemyScript.m_enemyType);
            // D3 pads the index to three digits, e.g. 7 gives "007 " followed by the enemy name,
            // so sorting by name matches prefab order for up to 1000 entries.
            string entryName = String.Format("{0:D3} ", i) + enemyName;
            i++;
            bestiaryEntryObject.transform.name = entryName;
            m_bestiaryEnemyEntries.Add(bestiaryEntryObject);
        }

        UIGrid grid = m_gridLayoutRoot.GetComponent<UIGrid>();
        grid.Reposition();
    }

    public void UpdateBestiaryEnemies() {
        int i = 0;
        foreach(GameObject enemy in m_enemyPrefabs) {
            Enemy enemyScript = enemy.GetComponent<Enemy>();
            // Depends on CreateEntries having run and on entry i belonging to prefab i.
            GameObject bestiaryEntry = m_bestiaryEnemyEntries[i];
            bool enemyUnlocked = GameStats.IsEnemyUnlocked(enemyScript.m_enemyType);
            
            string enemyName = Enum.GetName(typeof(GameStats.EnemyStats), enemyScript.m_enemyType);

            GameObject titleObject = BestiaryScreen.FindChild(bestiaryEntry, "Title Header/Label");
            UILabel titleLabel = titleObject.GetComponent<UILabel>();

            // Puts a space before each capital that does not already follow a space, e.g.
            // "FireImp" becomes "Fire Imp".
            string enemyNameWithSpaces = AddCharToString(enemyName, ' ');
            if(enemyUnlocked) {
                titleLabel.text = enemyNameWithSpaces;
            } else {
                titleLabel.text = "Locked";
            }

            // The description key is the enemy's enum name in capitals plus "_DESC"; a matching
            // localization key must exist for unlocked enemies.
            string enemyText = enemyName.ToUpper() + "_DESC";

            GameObject descObject = Radical.FindChildIncludingDeactivated(bestiaryEntry.transform, "Description Label").gameObject;
            UILocalize descLabel = descObject.GetComponent<UILocalize>();

            if(enemyUnlocked) {
                descLabel.key = enemyText;
            } else {
                descLabel.key = "LOCKED_ENEMY_DESC";
            }
            
            descLabel.Localize();
            
            GameObject portraitObj = BestiaryScreen.FindChild(bestiaryEntry, "Portrait Frame");
            UISprite portraitFrame = portraitObj.GetComponent<UISprite>();
            if(GameStats.IsBoss(enemyScript.m_enemyType)) {
                portraitFrame.spriteName = "Portrait_Frame02";
            } else {
                portraitFrame.spriteName = "Portrait_Frame01";
            }

            string spriteName = "Portrait_" + enemyName;
            GameObject portraitSpriteObj = BestiaryScreen.FindChild(bestiaryEntry, "Portrait Sprite");
            UISprite portraitSprite = portraitSpriteObj.GetComponent<UISprite>();
            if(enemyUnlocked) {
                portraitSprite.spriteName = spriteName;
            } else {
                portraitSprite.spriteName = "Options_Heart_Locked";
            }

            List<Token.SpecialType> typeList = new List<Token.SpecialType>();

            // j is the next free slot, starting at 1. Each special type fills a slot only once, in
            // order of first appearance. For tokens A, A, B with four slots, Hex 1 shows A, Hex 2
            // shows B, and the loop below clears Hex 3 and 4.
            int j = 1;
            for(int k = 0; k < enemyScript.m_specialTokenList.Length; k++) {
                Token.SpecialType specialType = enemyScript.m_specialTokenList[k].m_specialType;

                if(typeList.Contains(specialType)) {
                    continue;
                }

                typeList.Add(specialType);

                GameObject hexSpriteObj = BestiaryScreen.FindChild(bestiaryEntry, "Hex " + j + "/Sprite");
                GameObject hexLabelObj = BestiaryScreen.FindChild(bestiaryEntry, "Hex " + j + "/Label");
                UISprite bestiaryHexSprite = hexSpriteObj.GetComponent<UISprite>();
                UILabel bestiaryHexLabel = hexLabelObj.GetComponent<UILabel>();

                if(enemyUnlocked) {
                    hexSpriteObj.SetActiveRecursively(true);
                    hexLabelObj.SetActiveRecursively(true);
                    string hexSpriteName = Enum.GetName(typeof(Token.SpecialType), specialType);
                    bestiaryHexSprite.spriteName = "Bestiary_Hex_" + hexSpriteName;

                    string hexLabelText = AddCharToString(hexSpriteName, '\n').ToUpper();
                    bestiaryHexLabel.text = hexLabelText;

                    // j moves forward only for unlocked enemies, so for a locked enemy the next
                    // loop clears every slot.
                    j++;
                }
            }

            // Clears slots j through m_hexObjectCount. The empty sprite name is what SetupHexes
            // tests for.
            for(; j < m_hexObjectCount+1; j++) {
                GameObject hexSpriteObj = BestiaryScreen.FindChild(bestiaryEntry, "Hex " + j + "/Sprite");
                GameObject hexLabelObj = BestiaryScreen.FindChild(bestiaryEntry, "Hex " + j + "/Label");
                UISprite bestiaryHexSprite = hexSpriteObj.GetComponent<UISprite>();
                bestiaryHexSprite.spriteName = string.Empty;
                hexSpriteObj.SetActiveRecursively(false);
                hexLabelObj.SetActiveRecursively(false);
            }

            // The hex header is hidden when there are no tokens or the enemy is locked, and shown
            // again once it is unlocked.
            if(enemyScript.m_specialTokenList.Length == 0 || !enemyUnlocked) {
                GameObject hexTitle = BestiaryScreen.FindChild(bestiaryEntry, "Hexes Header");
                hexTitle.SetActiveRecursively(false);
            } else {
                BestiaryScreen.FindChild(bestiaryEntry, "Hexes Header").SetActiveRecursively(true);
            }

            i++;
        }
    }

    /// <summary>
    /// Relies on empty sprite names written by UpdateBestiaryEnemies; slots with any other sprite
    /// name are left as they are.
    /// </summary>
    public void SetupHexes() {
        foreach(GameObject bestiaryEntry in m_bestiaryEnemyEntries) {
            int emptySlotCount = 0;
            for(int k = 0; k < m_hexObjectCount; k++) {
                GameObject hexSpriteObj = BestiaryScreen.FindChild(bestiaryEntry, "Hex " + (k + 1) + "/Sprite");
                GameObject hexLabelObj = BestiaryScreen.FindChild(bestiaryEntry, "Hex " + (k + 1) + "/Label");
                UISprite bestiaryHexSprite = hexSpriteObj.GetComponent<UISprite>();

                if(bestiaryHexSprite.spriteName.Equals(string.Empty)) {
                    hexSpriteObj.SetActiveRecursively(false);
                    hexLabelObj.SetActiveRecursively(false);
                    emptySlotCount++;
                }
            }

            if(emptySlotCount == m_hexObjectCount) {
                GameObject hexTitle = BestiaryScreen.FindChild(bestiaryEntry, "Hexes Header");
                hexTitle.SetActiveRecursively(false);
            }
        }
    }
}
