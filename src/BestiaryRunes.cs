/*
 * Fills the runes tab with one panel per tracked token type. A static table holds each rune's
 * display name, icon sprite and description key, and a map from TokenStats values to table rows is
 * built once when the class is first used. Awake makes a panel from the prefab for every enum
 * value except NotTracked and parents it under the grid root. SetupRunePanel is static, so it can
 * fill a rune panel outside this screen as well.
 */
using System.Collections.Generic;
using UnityEngine;

public class BestiaryRunes : BestiaryScreen {
    public GameObject m_bestiaryRunePrefab;
    public GameObject m_gridLayoutRoot;
    /// <summary>
    /// Display names are fixed English strings. Only the description goes through localization, by
    /// its key.
    /// </summary>
    class Entry {
        public string name;
        public string iconSpriteName;
        public string descriptionKey;

        public Entry(string name, string iconSpriteName, string descriptionKey) {
            this.name = name;
            this.iconSpriteName = iconSpriteName;
            this.descriptionKey = descriptionKey;
        }
    }
    
    static Entry[] m_runeEntries;

    static Dictionary<GameStats.TokenStats, Entry> m_runeEntryMap;

    static BestiaryRunes() {

        m_runeEntries = new Entry[] {
            new Entry("Hero Strikers", "Bestiary_Runes_HeroStrikers", "HERO_STRIKERS_DESC"),
            new Entry("Hero Chargers", "Bestiary_Runes_HeroChargers", "HERO_CHARGERS_DESC"),
            new Entry("Boosters", "Bestiary_Runes_Boosters", "HERO_BOOSTERS_DESC"),
            new Entry("Cursed Chargers", "Bestiary_Runes_CursedChargers", "CURSED_CHARGERS_DESC"),

            new Entry("Enemy Striker", "Bestiary_Runes_EnemyStriker", "ENEMY_STRIKER_DESC"),
            new Entry("Armored Striker", "Bestiary_Runes_ArmoredStriker", "ARMORED_STRIKERS_DESC"),
            new Entry("Cursed Strikers", "Bestiary_Runes_CursedStrikers", "CURSED_STRIKERS_DESC"),
            new Entry("Super Striker", "Bestiary_Runes_SuperStriker", "SUPER_STRIKER_DESC"),

            new Entry("Enemy Charger", "Bestiary_Runes_EnemyCharger", "ENEMY_CHARGER_DESC"),
            new Entry("Static Chargers", "Bestiary_Runes_StaticChargers", "STATIC_CHARGERS_DESC"),

            new Entry("Armor Pierce Hex", "Bestiary_Hex_ArmorPierce", "ARMOR_PIERCE_DESC"),
            new Entry("Blind Hex", "Bestiary_Hex_Blind", "BLIND_DESC"),
            new Entry("Bomb Hex", "Bestiary_Hex_Bomb", "BOMB_DESC"),
            new Entry("Critical Strike Hex", "Bestiary_Hex_CriticalStrike", "CRITICAL_STRIKE_DESC"),
            new Entry("Freeze Hex", "Bestiary_Hex_Freeze", "FREEZE_DESC"),
            new Entry("Haste Hex", "Bestiary_Hex_Haste", "HASTE_DESC"),
            new Entry("Life Steal Hex", "Bestiary_Hex_LifeSteal", "LIFE_STEAL_DESC"),
            new Entry("Poison Hex", "Bestiary_Hex_Poison", "POISON_DESC"),
            new Entry("Restore Hex", "Bestiary_Hex_Restore", "RESTORE_DESC"),
            new Entry("Silence Hex", "Bestiary_Hex_Silence", "SILENCE_DESC"),
            new Entry("Wall Hex", "Bestiary_Hex_Wall", "WALL_DESC"),
            new Entry("Weaken Hex", "Bestiary_Hex_Weaken", "WEAKEN_DESC"),
            new Entry("Nether Breath", "Bestiary_Hex_NetherBreath", "NETHER_BREATH_DESC")
        };

        // Each Add links a token type to a table row by position, so reordering m_runeEntries
        // changes which text each type shows. Dictionary.Add throws on a duplicate key, which
        // would make the static constructor fail.
        Dictionary<GameStats.TokenStats, Entry> map = new Dictionary<GameStats.TokenStats, Entry>();
        map.Add(GameStats.TokenStats.HeroStriker, m_runeEntries[0]);
        map.Add(GameStats.TokenStats.HeroCharger, m_runeEntries[1]);
        map.Add(GameStats.TokenStats.Booster, m_runeEntries[2]);
        map.Add(GameStats.TokenStats.CursedCharger, m_runeEntries[3]);
        map.Add(GameStats.TokenStats.EnemyStriker, m_runeEntries[4]);
        map.Add(GameStats.TokenStats.ArmoredStriker, m_runeEntries[5]);
        map.Add(GameStats.TokenStats.CursedStriker, m_runeEntries[6]);
        map.Add(GameStats.TokenStats.SuperStriker, m_runeEntries[7]);
        map.Add(GameStats.TokenStats.EnemyCharger, m_runeEntries[8]);
        map.Add(GameStats.TokenStats.StaticCharger, m_runeEntries[9]);
        map.Add(GameStats.TokenStats.ArmorPierceHex, m_runeEntries[10]);
        map.Add(GameStats.TokenStats.BlindHex, m_runeEntries[11]);
        map.Add(GameStats.TokenStats.BombHex, m_runeEntries[12]);
        map.Add(GameStats.TokenStats.CriticalStrikeHex, m_runeEntries[13]);
        map.Add(GameStats.TokenStats.FreezeHex, m_runeEntries[14]);
        map.Add(GameStats.TokenStats.HasteHex, m_runeEntries[15]);
        map.Add(GameStats.TokenStats.LifeStealHex, m_runeEntries[16]);
        map.Add(GameStats.TokenStats.PoisonHex, m_runeEntries[17]);
        map.Add(GameStats.TokenStats.RestoreHex, m_runeEntries[18]);
        map.Add(GameStats.TokenStats.SilenceHex, m_runeEntries[19]);
        map.Add(GameStats.TokenStats.WallHex, m_runeEntries[20]);
        map.Add(GameStats.TokenStats.WeakenHex, m_runeEntries[21]);
        map.Add(GameStats.TokenStats.NetherBreath, m_runeEntries[22]);

        m_runeEntryMap = map;
    }

    void Awake() {
        // Enum.GetValues sets the order of the panels under the grid root.
        GameStats.TokenStats[] tokenTypes = (GameStats.TokenStats[])System.Enum.GetValues(typeof(GameStats.TokenStats));

        foreach(GameStats.TokenStats tokenType in tokenTypes) {
            if(tokenType == GameStats.TokenStats.NotTracked) continue;

            GameObject bestiaryRunePanel = (GameObject)Instantiate(m_bestiaryRunePrefab);
            GameObject setPanel = SetupRunePanel(tokenType, bestiaryRunePanel);
            setPanel.transform.parent = m_gridLayoutRoot.transform;
        }
    }

    /// <summary>
    /// Returns null for a type missing from the map and leaves that panel untouched. Otherwise it
    /// sets the title, icon and localized description and returns the same panel.
    /// </summary>
    public static GameObject SetupRunePanel(GameStats.TokenStats runeType, GameObject runePanel) {
        Entry e;
        bool mapped = m_runeEntryMap.TryGetValue(runeType, out e);

        if(!mapped) {
            return null;
        }

        GameObject titleObject = BestiaryScreen.FindChild(runePanel, "Title Header/Label");
        UILabel titleLabel = titleObject.GetComponent<UILabel>();
        titleLabel.text = e.name;


        GameObject spriteObject = BestiaryScreen.FindChild(runePanel, "Rune Icon");
        UISprite titleSprite = spriteObject.GetComponent<UISprite>();
        titleSprite.spriteName = e.iconSpriteName;


        GameObject descObject = Radical.FindChildIncludingDeactivated(runePanel.transform, "Description Label").gameObject;
        UILocalize descLabel = descObject.GetComponent<UILocalize>();
        descLabel.key = e.descriptionKey;
        descLabel.Localize();

        return runePanel;
    }
}
