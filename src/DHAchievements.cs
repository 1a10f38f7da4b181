/// <summary>
/// Holds the string identifiers of seventeen achievements and gathers them into one array, exposed
/// through AllAchievements, for code that needs every identifier.
/// </summary>
public class DHAchievements
{
	/// <summary>
	/// These fields are static but not readonly. The array below copies their values when the class
	/// is first initialized, so assigning a new string to a field afterwards does not change what
	/// AllAchievements returns.
	/// </summary>
	public static string BASICTRAINING 	= "dh_achievement_basictraining";
	public static string VARMINTHUNTER 	= "dh_achievement_varminthunter";
	public static string BEASTBRUISER 	= "dh_achievement_beastbruiser";
	public static string DEMONSLAYER 	= "dh_achievement_demonslayer";
	public static string MINIBOSS 		= "dh_achievement_miniboss";
	public static string MIDBOSS 		= "dh_achievement_midboss";
	public static string FINALBOSS 		= "dh_achievement_finalboss";
	public static string CRITICALHIT 	= "dh_achievement_criticalhit";
	public static string QUADTECH 		= "dh_achievement_quadtech";
	public static string GRINDINGSPOT 	= "dh_achievement_grindingspot";
	public static string NEWGAMEPLUS 	= "dh_achievement_newgameplus";
	public static string LIMITBREAK 	= "dh_achievement_limitbreak";
	public static string SPEEDBOOTS 	= "dh_achievement_speedboots";
	public static string PHOENIXFEATHER = "dh_achievement_phoenixfeather";
	public static string IRONMAN 		= "dh_achievement_ironman";
	public static string MINMAX 		= "dh_achievement_minmax";
	public static string FINALFINALBOSS	= "dh_achievement_finalfinalboss";
	
	private readonly static string[] m_allAchievements = new string[]
	{
		BASICTRAINING,
		VARMINTHUNTER,
		BEASTBRUISER,
		DEMONSLAYER,
		MINIBOSS,
		MIDBOSS,
		FINALBOSS,
		CRITICALHIT,
		QUADTECH,
		GRINDINGSPOT,
		NEWGAMEPLUS,
		LIMITBREAK,
		SPEEDBOOTS,
		PHOENIXFEATHER,
		IRONMAN,
		MINMAX,
		FINALFINALBOSS,
	};
	
	/// <summary>
	/// Returns the same array instance on every call, not a copy.
	/// </summary>
	public static string[] AllAchievements {
		get {return m_allAchievements;}
	}
}
