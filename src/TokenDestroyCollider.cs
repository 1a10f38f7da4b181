/*
 * A trigger sphere that, once armed, acts on whatever it touches: it pushes "Medium" rigidbodies
 * sideways and shatters, bombs or destroys matching tokens. Initiate arms plain destroy mode and
 * may slow time, while Shatter and Bomb set their own flags. The shatter flag is checked before
 * the bomb flag, so it wins when both are set. DestroyComplete restores normal time and removes
 * the object. Awake must cache the collider before any arming call, since each of them enables it.
 */
using UnityEngine;
using System.Collections.Generic;

public class TokenDestroyCollider : MonoBehaviour
{
	private SphereCollider m_thisCollider;
	/// <summary>
	/// Token ids that count as valid; the caller's list is stored by reference.
	/// </summary>
	private List<int> m_validTokens = new List<int>();
	private bool m_doBomb = false;
	private bool m_doShatter = false;
	private bool m_clearBoard = false;
	private int m_bombRow = -1;
	private float m_jiggleForce = 0f;

	private bool m_isTutorial = false;
	public bool isTutorial { get{ return m_isTutorial; } set{ m_isTutorial = value; } }

	void Awake()
	{
		m_thisCollider = (SphereCollider)GetComponent("SphereCollider");
	}

	public void Initiate(List<int> validTokens, bool clearBoard, float jiggleForce, float slow)
	{
		m_validTokens = validTokens; m_doBomb = false; m_bombRow = -1; m_jiggleForce = jiggleForce;
		m_thisCollider.enabled = true;
		m_clearBoard = clearBoard;

		// Slows time only from normal speed, so a second Initiate during slow motion keeps the
		// first value; e.g. slow 0.5 at timeScale 1 gives 0.5.
		if (Time.timeScale == 1 && slow != 1)
		{
			Time.timeScale = slow;
		}
	}

	public void Shatter(List<int> validTokens, float jiggleForce)
	{
		m_validTokens = validTokens; m_doShatter = true; m_jiggleForce = jiggleForce;
		m_thisCollider.enabled = true;
	}

	public void Bomb(int row, float jiggle)
	{
		m_jiggleForce = jiggle;
		m_doBomb = true;
		m_bombRow = row;
		m_thisCollider.enabled = true;
	}
	
	public void DestroyComplete()
	{
		// Undoes any slow-down set by Initiate before the object goes away.
		if (Time.timeScale != 1)
		{
			Time.timeScale = 1;
		}
		Destroy(this.gameObject);
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Medium")
		{
			// The push is horizontal: y is zeroed before normalizing, so the force has size
			// m_jiggleForce away from the centre, or zero if the other body sits straight above.
			Vector3 move = other.transform.position - this.transform.position;
			move.y = 0;
			move.Normalize();
			move *= m_jiggleForce;

			Rigidbody r = (Rigidbody)other.transform.GetComponent("Rigidbody");
			r.AddForce(move);
		}

		if (other.gameObject.tag == "Token")
		{
			if (m_doShatter)
			{
				Token token = (Token)other.gameObject.GetComponent("Token");
				bool validToken = false;
				// A token is valid when any listed id matches it and it is not Blank.
				foreach(int i in m_validTokens)
				{
					if (i == token.id)
					{
						if (token.type != Token.TokenType.Blank)
						{
							validToken = true;
						}
					}
				}
				if (!m_isTutorial && validToken && token.myChar.currentStatus != Actor.StatusEffect.Freeze)
				{
					if (token.myChar.myState == Actor.State.Weak || token.myChar.myState == Actor.State.Dead)
					{
						//play shatter
						GameObject newPart = PuzzleManager.m_puzzleManager.m_shatterParticles[4];
						foreach(Character chara in PartyManager.m_partyManager.partyList)
						{
							if (chara.entityNum == token.myChar.entityNum)
							{
								//make the correct shatter fx
								switch(chara.myClass)
								{
								case Character.Class.Fighter: newPart = PuzzleManager.m_puzzleManager.m_shatterParticles[0]; break;
								case Character.Class.Mage: newPart = PuzzleManager.m_puzzleManager.m_shatterParticles[1]; break;
								case Character.Class.Healer: newPart = PuzzleManager.m_puzzleManager.m_shatterParticles[2]; break;
								case Character.Class.Archer: newPart = PuzzleManager.m_puzzleManager.m_shatterParticles[3]; break;
								// continue moves to the next party member and keeps the effect
								// chosen so far.
								default: continue;
								}
								break;
							}
						}
						Vector3 tpos = token.m_renderer.transform.position; tpos.y += .2f;
						Instantiate(newPart, tpos, newPart.transform.rotation);
						token.doBreak = true;
					}
				}
				// In tutorials, valid tokens break without the freeze or weak/dead checks.
				if (validToken && m_isTutorial)
				{
					GameObject newPart = TutorialPuzzleManager.m_puzzleManager.m_shatterParticles[0];
					Vector3 tpos = token.m_renderer.transform.position; tpos.y += .2f;
					Instantiate(newPart, tpos, newPart.transform.rotation);
					token.doBreak = true;
				}
			}
			else if (m_doBomb)
			{
					
				Token token = (Token)other.gameObject.GetComponent("Token");

				if (token.row == m_bombRow)
				{
					// Only tokens in the bomb's row that are not enemy or skull types and not a
					// player base skull are affected, and only in NormalMode.
					if (token.type != Token.TokenType.Enemy && token.type != Token.TokenType.EnemySpecial && token.type != Token.TokenType.ArcherSkull && token.type != Token.TokenType.FighterSkull && token.type != Token.TokenType.HealerSkull && token.type != Token.TokenType.MageSkull  && !token.m_isPlayerBaseSkull && PuzzleManager.m_puzzleManager.puzzleState == PuzzleManager.PuzzleState.NormalMode)
					{
						token.PlayDestroyFX();

						//valid to destroy
						Token spawn = PuzzleManager.m_puzzleManager.m_garbageToken; int encounterNum = PuzzleManager.m_puzzleManager.encounterNum;
						// From encounter 16, rand ≥ 0.75 gives the first enemy's attack token, 0.5
						// to 0.75 gives static garbage, and anything lower gives plain garbage.
						// From encounter 8, there is a one-in-four chance of static garbage.
						if (encounterNum >= 16)
						{
							float rand = UnityEngine.Random.Range(0f, 1f);
							if (rand >= .75f) { spawn = PuzzleManager.m_puzzleManager.currentEncounter.enemyList[0].attackToken; }
							else if (rand >= .5f) { spawn = PuzzleManager.m_puzzleManager.m_garbageStaticToken; }
						}
						else if (encounterNum >= 8)
						{
							float rand = UnityEngine.Random.Range(0f, 1f);
							if (rand >= .75f) { spawn = PuzzleManager.m_puzzleManager.m_garbageStaticToken; }
						}

						Actor target = PuzzleManager.m_puzzleManager.currentEncounter.enemyList[0];
						// The token is retyped only while the first enemy is not dead.
						if (target.myState != Actor.State.Dead) {token.ReType(spawn, target);}
					}
				}

			}
			else
			{
				Token token = (Token)other.gameObject.GetComponent("Token");
				bool validToken = false;
				foreach(int i in m_validTokens)
				{
					if (i == token.id)
					{
						if (token.type != Token.TokenType.Blank)
						{
							validToken = true;
						}
					}
				}
				if (validToken && !m_isTutorial)
				{
					token.PlayDestroyFX();
				}
				else if (validToken)
				{
					token.PlayDestroyFX();
				}
				// With clearBoard, every non-XP token gets TouchState(false), valid or not.
				if (m_clearBoard && !m_isTutorial && !token.isXPToken)
					token.TouchState(false);
			}
		}
	}
}
