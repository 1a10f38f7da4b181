/*
 * Runs the Fighter's second special through separate animation events. One opens and closes the
 * hit window with a particle, one deals damage to the first living enemy, and one checks for death
 * to win the battle. AnimEvent_DoDamage does no death check, so the special ends only when
 * AnimEvent_CheckEnemy fires after a killing hit.
 */
using UnityEngine;

public class FighterSpecial02 : MonoBehaviour 
{
	public AudioClip m_audioCritical;
	
	private Enemy enemy;
	private Character fighter;
	private CameraShake camShake;
	
	private bool m_isWindowValid = false;
	public static FighterSpecial02 m_fighterSpecial02;
	
	public bool extraDamage{
		get{return m_extraDamage;}
		set{m_extraDamage = value;}
	}
	
	public bool isWindowValid
	{
		get {return m_isWindowValid;}
	}
	
	bool m_extraDamage = false;
	
	void Awake()
	{
		m_fighterSpecial02 = this;
		Encounter encounter = PuzzleManager.m_puzzleManager.currentEncounter;
		enemy = encounter.aliveEnemyList[0];
		camShake = gameObject.transform.GetComponent<CameraShake>();
		camShake.m_camera = Camera.main.gameObject;
		
		// Takes the first living party member of class Fighter.
		foreach(Character character in PartyManager.m_partyManager.livingPartyList){
			if(character.myClass == Character.Class.Fighter){
				fighter = character;
				break;
			}
		}
	}
	
	public void AnimEvent_DoHitEffect(){
		Vector3 pos = transform.position;
		pos.z -= 1.0f;
		pos.y += 1;
		Instantiate(PartyManager.m_partyManager.m_validWindowParticle,pos,Quaternion.identity);
	}
	
	public void AnimEvent_DoWindow(int isValid){
		if(isValid == 0){
			AnimEvent_DoHitEffect();
			m_isWindowValid = true;
		}
		else{
			// Closing the window here deals no damage; damage comes only from AnimEvent_DoDamage.
			m_isWindowValid = false;
		}
	}
	
	public void AnimEvent_CheckEnemy(){
		//if they have died, end the victory sequence
		if(enemy != null && !enemy.IsAlive()){
			PartyManager.m_partyManager.BattleVictory();
			PuzzleManager.m_puzzleManager.EndSpecial(true);
		}
	}
	
	public void AnimEvent_DoDamage(){
		if(enemy != null && enemy.IsAlive()){
			// Normal hits deal half the Fighter's damage. With extraDamage set they deal the full
			// amount, and the flag is cleared.
			float damageMultiplier = 0.5f;
				
			if(m_extraDamage){
				m_extraDamage = false;
				damageMultiplier = 1f;
				camShake.ShakeCamera(0.5f);
				//play critical hit sound effect
				Vector3 pos = transform.position;
				pos.z -= 1.0f;
				pos.y += 1;
				Instantiate(PartyManager.m_partyManager.m_criticalHitParticle,pos,PartyManager.m_partyManager.m_criticalHitParticle.transform.rotation);
				AudioManager.m_audioManager.PlaySFX(m_audioCritical);
			}
			
			int damage = fighter.GetDamage(damageMultiplier);
		
			enemy.TakeDamage(damage,Color.red);
		}
	}
}
