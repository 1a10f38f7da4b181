/// <summary>
/// Token codes of the level files, one byte per token (PuzzleManager.LoadLevel); TokenManager maps
/// each to a Token.TokenType. The numbers are the file format: keep the order.
/// </summary>
public enum EditorTokenType
{
	Blank,
	Archer,
	Fighter,
	Healer,
	Mage,
	Enemy,
	ArcherBase,
	FighterBase,
	HealerBase,
	MageBase,
	EnemyBase,
	Special_Enemy_Poison,
	Special_Enemy_Weaken,
	Special_Enemy_Steal,
	Special_Enemy_Bomb
}
