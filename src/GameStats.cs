/*
 * Keeps lifetime statistics for heroes, enemies and tokens in static arrays, one slot per member
 * of the matching enum, indexed by that member's integer value. LoadStats fills every array from
 * PlayerPrefs through ArrayPrefs2, passing each enum's member count as the size. The getters and
 * setters then read and change only those in-memory arrays, and SaveStats writes all nine back.
 * LoadStats must run before any other call, since until then the arrays are null and every
 * accessor throws NullReferenceException; changes are lost unless SaveStats runs afterwards.
 */
using UnityEngine;

/// <summary>
/// All members are static, so every caller shares one set of arrays no matter how many instances of
/// the component exist.
/// </summary>
public class GameStats : MonoBehaviour
{
    // enum of characters stats that will be kept track of
    
    public enum CharacterStats
    {
        /// <summary>
        /// Member order fixes each hero's array slot: Fighter is 0, Healer 1, Mage 2, Archer 3.
        /// Reordering the members would make stored values appear under another hero.
        /// </summary>
        Fighter,
        Healer,
        Mage,
        Archer
    }
    
    public enum EnemyStats
    {
        
        /// <summary>
        /// Position is the stored index here too, so new enemies belong at the end. Lagomorph is
        /// slot 0 and Captain_Erueka, the 49th member, is slot 48.
        /// </summary>
        Lagomorph,
        Devilmorph,
        Shadowmorph,
        Skweek,
        Skwank,
        Skwunk,
        NightEyes,
        Terrorflying,
        Skritch,
        LabbWrat,
        Fludge,
        Gloop,
        Sinful,
        MistWalker,
        NetherStalker,
        Sporelock,
        Skullcap,
        Shiverfish,
        Killakraw,
        DreamSnatcher,
        Dusty,
        Rusty,
        Grok,
        GreyScale,
        Frost,
        Ember,
        Betrayed,
        Lamia,
        SnakeEyes,
        PinCushion,
        NetherStitch,
        Grimm,
        Thanatos,
        Wraith,
        Umbral,
        Mimic,
        Gazer,
        EyeTerror,
        Wrex,
        Carnasaur,
        Grimoire,
        MegaGrok,
        Kali,
        DevilTooth,
        ITyrant,
        VoidWeaver,
        GateKeeper,
        TheDarkOne,
        Captain_Erueka
    }
    
    // enum of tokens that can be unlocked    
    public enum TokenStats
    {
        /// <summary>
        /// Tokens follow the same positional rule. NotTracked still has its own slot in
        /// m_tokenUnlocked and is counted by GetUnlockedTokenCount if it is ever unlocked.
        /// </summary>
        HeroStriker, 
        HeroCharger,
        Booster,
        CursedCharger,
        EnemyStriker,
        ArmoredStriker,
        CursedStriker,
        SuperStriker,
        EnemyCharger,
        StaticCharger,
        ArmorPierceHex,
        BlindHex,
        BombHex,
        CriticalStrikeHex,
        FreezeHex,
        HasteHex,
        LifeStealHex,
        PoisonHex,
        RestoreHex,
        SilenceHex,
        WallHex,
        WeakenHex,
        NetherBreath,
        NotTracked
    }
    
    // key strings
    private const string CHARACTER_COMBO_COUNT = "CharacterComboCount";
    private const string CHARACTER_KO_COUNT = "CharacterKOCount";
    private const string CHARACTER_HIGHEST_LEVEL = "CharacterHighestLevel";
    private const string CHARACTER_HIGHEST_ABILITY = "CharacterHighestAbility";
    private const string ENEMY_UNLOCKED = "EnemyUnlocked";
    private const string ENEMY_UNLOCKED_NEW = "EnemyUnlockedNew";
    private const string ENEMY_DIED_COUNT = "EnemyDiedCount";
    private const string ENEMY_DEFEATED_PARTY_COUNT = "EnemyDefeatedPartyCount";
    private const string TOKEN_UNLOCKED = "TokenUnlocked";
    
    
    
    // reference variables
    private static int[] m_characterComboCount;
    private static int[] m_characterKOCount;
    private static int[] m_characterHighestLevelAchieved;
    private static int[] m_characterHighestAbilityAchieved;
    private static bool[] m_enemyUnlocked;
    private static bool[] m_enemyUnlockedNew;
    private static int[] m_enemyDiedCount;
    private static int[] m_enemyDefeatedPartyCount;
    private static bool[] m_tokenUnlocked;
   
    
    
    public static void LoadStats()
    {
        // The default-value argument is 1 for highest level and 0 or false for the rest. The size
        // argument is the enum's member count: 4 for CharacterStats, 49 for EnemyStats and 24 for
        // TokenStats.
        m_characterComboCount = ArrayPrefs2.GetIntArray(CHARACTER_COMBO_COUNT, 0, System.Enum.GetNames(typeof(CharacterStats)).Length);
        m_characterKOCount = ArrayPrefs2.GetIntArray(CHARACTER_KO_COUNT, 0, System.Enum.GetNames(typeof(CharacterStats)).Length);
        m_characterHighestLevelAchieved = ArrayPrefs2.GetIntArray(CHARACTER_HIGHEST_LEVEL, 1, System.Enum.GetNames(typeof(CharacterStats)).Length);
        m_characterHighestAbilityAchieved = ArrayPrefs2.GetIntArray(CHARACTER_HIGHEST_ABILITY, 0, System.Enum.GetNames(typeof(CharacterStats)).Length);
        m_enemyUnlocked = ArrayPrefs2.GetBoolArray(ENEMY_UNLOCKED, false, System.Enum.GetNames(typeof(EnemyStats)).Length);
        m_enemyUnlockedNew = ArrayPrefs2.GetBoolArray(ENEMY_UNLOCKED_NEW, false, System.Enum.GetNames(typeof(EnemyStats)).Length);
        m_enemyDiedCount = ArrayPrefs2.GetIntArray(ENEMY_DIED_COUNT, 0, System.Enum.GetNames(typeof(EnemyStats)).Length);
        m_enemyDefeatedPartyCount = ArrayPrefs2.GetIntArray(ENEMY_DEFEATED_PARTY_COUNT, 0, System.Enum.GetNames(typeof(EnemyStats)).Length);
        m_tokenUnlocked = ArrayPrefs2.GetBoolArray(TOKEN_UNLOCKED, false, System.Enum.GetNames(typeof(TokenStats)).Length);
    }
    
    public static void SaveStats()
    {
        // Writes every array back under the same keys LoadStats reads; setters alone never reach
        // PlayerPrefs.
        ArrayPrefs2.SetIntArray(CHARACTER_COMBO_COUNT, m_characterComboCount);
        ArrayPrefs2.SetIntArray(CHARACTER_KO_COUNT, m_characterKOCount);
        ArrayPrefs2.SetIntArray(CHARACTER_HIGHEST_LEVEL, m_characterHighestLevelAchieved);
        ArrayPrefs2.SetIntArray(CHARACTER_HIGHEST_ABILITY, m_characterHighestAbilityAchieved);
        ArrayPrefs2.SetBoolArray(ENEMY_UNLOCKED, m_enemyUnlocked);
        ArrayPrefs2.SetBoolArray(ENEMY_UNLOCKED_NEW, m_enemyUnlockedNew);
        ArrayPrefs2.SetIntArray(ENEMY_DIED_COUNT, m_enemyDiedCount);
        ArrayPrefs2.SetIntArray(ENEMY_DEFEATED_PARTY_COUNT, m_enemyDefeatedPartyCount);
        ArrayPrefs2.SetBoolArray(TOKEN_UNLOCKED, m_tokenUnlocked);
    }
    
    /// <summary>
    /// Each setter overwrites the slot with newValue rather than adding to it, so raising a count
    /// means reading it with the matching getter first. For example,
    /// SetCharacterKOCount(CharacterStats.Mage, 5) stores 5 in slot 2.
    /// </summary>
    public static void SetCharacterComboCount(CharacterStats character, int newValue)
    {
        int intIndex = (int)character;
        m_characterComboCount[intIndex] = newValue;
    }
    
    public static int GetCharacterComboCount(CharacterStats character)
    {
        int intIndex = (int)character;
        return m_characterComboCount[intIndex];
    }
    
    public static void SetCharacterKOCount(CharacterStats character, int newValue)
    {
        int intIndex = (int)character;
        m_characterKOCount[intIndex] = newValue;
    }
    
    public static int GetCharacterKOCount(CharacterStats character)
    {
        int intIndex = (int)character;
        return m_characterKOCount[intIndex];
    }
    
    public static void SetCharacterHighestLevel(CharacterStats character, int newValue)
    {
        int intIndex = (int)character;
        m_characterHighestLevelAchieved[intIndex] = newValue;
    }
    
    public static int GetCharacterHighestLevel(CharacterStats character)
    {
        int intIndex = (int)character;
        return m_characterHighestLevelAchieved[intIndex];
    }
    
    public static void SetCharacterHighestAbility(CharacterStats character, int newValue)
    {
        int intIndex = (int)character;
        m_characterHighestAbilityAchieved[intIndex] = newValue;
    }
    
    public static int GetCharacterHighestAbility(CharacterStats character)
    {
        int intIndex = (int)character;
        return m_characterHighestAbilityAchieved[intIndex];
    }
    
    /// <summary>
    /// The new flag is raised only on the first unlock, while the enemy is still locked. Unlocking
    /// again leaves it as it is, and nothing in this class clears it.
    /// </summary>
    public static void UnlockEnemy(EnemyStats enemy)
    {
        int intIndex = (int)enemy;
        if (m_enemyUnlocked[intIndex] == false)
        {
            m_enemyUnlockedNew[intIndex] = true;
        }
        m_enemyUnlocked[intIndex] = true;
    }
    
    public static bool IsEnemyUnlocked(EnemyStats enemy)
    {
        int intIndex = (int)enemy;
        return m_enemyUnlocked[intIndex];
    }
    
    public static bool IsEnemyNew(EnemyStats enemy)
    {
        int intIndex = (int)enemy;
        return m_enemyUnlockedNew[intIndex];
    }
    
    public static void SetEnemyDiedCount(EnemyStats enemy, int newValue)
    {
        int intIndex = (int)enemy;
        m_enemyDiedCount[intIndex] = newValue;
    }
    
    public static int GetEnemyDiedCount(EnemyStats enemy)
    {
        int intIndex = (int)enemy;
        return m_enemyDiedCount[intIndex];
    }
    
    public static void SetEnemyDefeatedParty(EnemyStats enemy, int newValue)
    {
        int intIndex = (int)enemy;
        m_enemyDefeatedPartyCount[intIndex] = newValue;
    }
    
    public static int GetEnemyDefeatedParty(EnemyStats enemy)
    {
        int intIndex = (int)enemy;
        return m_enemyDefeatedPartyCount[intIndex];
    }
    
    /// <summary>
    /// Unlike enemies, tokens keep no separate new flag; unlocking only sets the slot true, and
    /// repeating it changes nothing.
    /// </summary>
    public static void UnlockToken(TokenStats token)
    {
        int intIndex = (int)token;
        m_tokenUnlocked[intIndex] = true;
    }
    
    public static bool IsTokenUnlocked(TokenStats token)
    {
        int intIndex = (int)token;
        return m_tokenUnlocked[intIndex];
    }
    
    /// <summary>
    /// Counts the true slots across the whole array, so the result runs from 0 up to the array's
    /// length. With every slot of a 24-slot array true it returns 24.
    /// </summary>
    public static int GetUnlockedTokenCount()
    {
        int unlockedCount = 0;
        foreach(bool isUnlocked in m_tokenUnlocked)
        {
            if(isUnlocked){
                unlockedCount += 1;
            }
        }
        return unlockedCount;
    }
    
    /// <summary>
    /// Same count over m_enemyUnlocked; bosses and other enemies count alike.
    /// </summary>
    public static int GetUnlockedEnemyCount()
    {
        int unlockedCount = 0;
        foreach(bool isUnlocked in m_enemyUnlocked)
        {
            if(isUnlocked){
                unlockedCount += 1;
            }
        }
        return unlockedCount;
    }
    
    /// <summary>
    /// The seven enemies from MegaGrok to TheDarkOne are the bosses; all others return false.
    /// </summary>
    public static bool IsBoss(EnemyStats enemy)
    {
        // Matches by enum member, not by ordinal, so reordering EnemyStats leaves the boss set
        // unchanged even though it moves their stored slots.
        switch(enemy)
        {
            case EnemyStats.MegaGrok:
                return true;
            case EnemyStats.Kali:
                return true;
            case EnemyStats.DevilTooth:
                return true;
            case EnemyStats.ITyrant:
                return true;
            case EnemyStats.VoidWeaver:
                return true;
            case EnemyStats.GateKeeper:
                return true;
            case EnemyStats.TheDarkOne:
                return true;
            default:
                return false;   
        }
    }
    
    
    
}
