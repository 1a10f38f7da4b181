/*
 * Provides token prefabs and particle prefabs through the static m_tokenManager, which Awake sets.
 * Start fills two lookup tables from the inspector fields: one from each game token kind to its
 * prefab, and one from each level-editor tile kind to a game kind. The getters index these tables
 * by the enum's integer value. Until Start has run, the entries hold null prefabs and TokenType's
 * zero value, Fighter. Token spawns the particle prefabs held here.
 */
using UnityEngine;

public class TokenManager : MonoBehaviour 
{
	#region Data Members

	public static TokenManager m_tokenManager;
	
	/// <summary>
	/// Sized from the member count of TokenType, so each kind has a slot; kinds given no prefab in
	/// Start, such as the four skull kinds, stay null.
	/// </summary>
	private GameObject[] tokenMap = new GameObject[System.Enum.GetValues(typeof(Token.TokenType)).Length];
	/// <summary>
	/// The four enemy special editor kinds all map to EnemySpecial, so this table does not record
	/// which special they were.
	/// </summary>
	private Token.TokenType[] editorTokenMap = new Token.TokenType[System.Enum.GetValues(typeof(EditorTokenType)).Length];
	
	#endregion

	#region Unity Inspector Variables

	// Token prefabs
	public GameObject m_BlankPrefab;
	public GameObject m_FighterPrefab;
	public GameObject m_FighterBasePrefab;
	public GameObject m_HealerPrefab;
	public GameObject m_HealerBasePrefab;
	public GameObject m_ArcherPrefab;
	public GameObject m_ArcherBasePrefab;
	public GameObject m_MagePrefab;
	public GameObject m_MageBasePrefab;
	public GameObject m_EnemyPrefab;
	public GameObject m_PlayerSpecialPrefab;
	public GameObject m_EnemySpecialPrefab;
	public GameObject m_EnemyBasePrefab;
	public GameObject m_FighterXPPrefab;
	public GameObject m_ArcherXPPrefab;
	public GameObject m_MageXPPrefab;
	public GameObject m_HealerXPPrefab;

	// Token particles
	public GameObject m_tokenDestroyParticle;
	public GameObject m_tokenCreateParticle;
	public GameObject m_tokenStarburstParticle;
	public GameObject m_tokenSkullDestroyParticle;
	public GameObject m_tokenArmorHitParticle;

	#endregion
	
	#region Unity Methods
	
	private void Awake()
	{
		// Set in Awake, so it is reachable from other objects' Start, although the tables are
		// filled only in this object's Start.
		m_tokenManager = this;
	}

	// Use this for initialization
	void Start () 
	{
        tokenMap[(int)Token.TokenType.Blank] = m_BlankPrefab;
        tokenMap[(int)Token.TokenType.Fighter] = m_FighterPrefab;
        tokenMap[(int)Token.TokenType.FighterBase] = m_FighterBasePrefab;
        tokenMap[(int)Token.TokenType.Healer] = m_HealerPrefab;
        tokenMap[(int)Token.TokenType.HealerBase] = m_HealerBasePrefab;
        tokenMap[(int)Token.TokenType.Archer] = m_ArcherPrefab;
        tokenMap[(int)Token.TokenType.ArcherBase] = m_ArcherBasePrefab;
        tokenMap[(int)Token.TokenType.Mage] = m_MagePrefab;
        tokenMap[(int)Token.TokenType.MageBase] = m_MageBasePrefab;
        tokenMap[(int)Token.TokenType.Enemy] = m_EnemyPrefab;
        tokenMap[(int)Token.TokenType.PlayerSpecial] = m_PlayerSpecialPrefab;
        tokenMap[(int)Token.TokenType.EnemySpecial] = m_EnemySpecialPrefab;
        tokenMap[(int)Token.TokenType.EnemyBase] = m_EnemyBasePrefab;        
		tokenMap[(int)Token.TokenType.FighterXP] = m_FighterXPPrefab;
        tokenMap[(int)Token.TokenType.ArcherXP] = m_ArcherXPPrefab;
        tokenMap[(int)Token.TokenType.MageXP] = m_MageXPPrefab;
        tokenMap[(int)Token.TokenType.HealerXP] = m_HealerXPPrefab;

		editorTokenMap[(int)EditorTokenType.Blank] = Token.TokenType.Blank;
		editorTokenMap[(int)EditorTokenType.Archer] = Token.TokenType.Archer;
		editorTokenMap[(int)EditorTokenType.Fighter] = Token.TokenType.Fighter;
		editorTokenMap[(int)EditorTokenType.Healer] = Token.TokenType.Healer;
		editorTokenMap[(int)EditorTokenType.Mage] = Token.TokenType.Mage;
		editorTokenMap[(int)EditorTokenType.Enemy] = Token.TokenType.Enemy;
		editorTokenMap[(int)EditorTokenType.ArcherBase] = Token.TokenType.ArcherBase;
		editorTokenMap[(int)EditorTokenType.FighterBase] = Token.TokenType.FighterBase;
		editorTokenMap[(int)EditorTokenType.HealerBase] = Token.TokenType.HealerBase;
		editorTokenMap[(int)EditorTokenType.MageBase] = Token.TokenType.MageBase;
		editorTokenMap[(int)EditorTokenType.EnemyBase] = Token.TokenType.EnemyBase;
		editorTokenMap[(int)EditorTokenType.Special_Enemy_Poison] = Token.TokenType.EnemySpecial;
		editorTokenMap[(int)EditorTokenType.Special_Enemy_Weaken] = Token.TokenType.EnemySpecial;
		editorTokenMap[(int)EditorTokenType.Special_Enemy_Steal] = Token.TokenType.EnemySpecial;
		editorTokenMap[(int)EditorTokenType.Special_Enemy_Bomb] = Token.TokenType.EnemySpecial;
	}
	
	#endregion

	#region Getters
	
	/// <summary>
	/// Returns the prefab for a game token kind, or null for kinds given none.
	/// </summary>
	public GameObject GetTokenPrefab(Token.TokenType tokenType)
	{
		return tokenMap[(int)tokenType];
	}

	/// <summary>
	/// Converts a level-editor tile kind to the game token kind used to pick its prefab.
	/// </summary>
	public Token.TokenType GetGameTokenType(EditorTokenType tokenType)
	{
		return editorTokenMap[(int)tokenType];
	}
	
	#endregion
}
