using UnityEngine;

/// <summary>
/// Base of Character and Enemy: health, damage, entity number, state and the status fields that
/// the two sides share. Tokens and the managers read any fighter through these properties.
/// </summary>
public class Actor : MonoBehaviour
{
	/// <summary>
	/// Normal is first, so a new actor starts Normal.
	/// </summary>
	public enum State { Normal, Weak, Dead, Victory }

	/// <summary>
	/// Saved as an int (DHSave.GameState) and restored by Character.Reinitialize, where 0 means
	/// none: keep None first and the order of the others.
	/// </summary>
	public enum StatusEffect { None, ArmorPierce, Blind, Freeze, LifeSteal, Poison, Silence, Weaken }

	// Set on the prefab
	public int m_baseHealth;
	public int m_baseDamage;
	/// <summary>
	/// The token this actor's attacks are made of (a hero's striker, an enemy's skull).
	/// </summary>
	public Token m_attackToken;
	/// <summary>
	/// A hero's shield holds at most this much; must be above 0 for a shield to charge.
	/// </summary>
	public int m_maxShieldAmnt;

	protected int m_currentHealth;
	protected int m_maxHealth;
	/// <summary>
	/// Given by the manager in Initialize; tokens find their owner by it.
	/// </summary>
	protected int m_entityNum;
	protected State m_state = State.Normal;
	/// <summary>
	/// Where damage and heal numbers appear; set in Initialize.
	/// </summary>
	protected Transform m_damageRoll;
	protected float m_poisonTimer;

	// Hero status
	protected StatusEffect m_currentStatusEffect = StatusEffect.None;
	protected int m_shieldAmnt;
	protected bool m_doShield;
	protected float m_lifeStealTimer;
	protected float m_freezeTimer;

	// Enemy status: each stacks an amount while it is on
	protected bool m_doPoison;
	protected bool m_doWeak;
	protected bool m_doArmorPierce;
	protected int m_poisonAmnt;
	protected int m_weakAmnt;
	protected int m_armorPierceAmnt;

	public int entityNum
	{
		get { return m_entityNum; }
	}

	/// <summary>
	/// Always None for an enemy, whose effects are kept in the m_do* fields.
	/// </summary>
	public StatusEffect currentStatus
	{
		get { return m_currentStatusEffect; }
	}

	public Token attackToken
	{
		get { return m_attackToken; }
	}

	public State myState
	{
		get { return m_state; }
	}

	/// <summary>
	/// Current health. Setting it changes no state; the loader calls Reinitialize afterwards.
	/// </summary>
	public int health
	{
		get { return m_currentHealth; }
		set { m_currentHealth = value; }
	}

	public int baseDamage
	{
		get { return m_baseDamage; }
	}
}
