/*
 * Runs the Fighter's first special. Animation events open and close a hit window on the first
 * living enemy of the current encounter, and each close deals damage. When extraDamage is set, the
 * next close becomes a critical hit and clears the flag. If the enemy dies, the battle is won and
 * the special ends with true; EndSpecial ends it with false.
 */
using UnityEngine;

public class FighterSpecial01 : MonoBehaviour 
{	
	public AudioClip m_audioCritical;
	public AudioClip m_audioLand;
	public AudioClip m_audioJump;
	public GameObject m_landParticle;
	
	private Enemy enemy;
	private CameraShake camShake;
	
	private bool m_isWindowValid = false;
	public static FighterSpecial01 m_fighterSpecial01;
	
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
		// The strike starts at 0.1 speed and each critical adds 0.1, so after three criticals it
		// plays at 0.4.
		animation["special01"].speed = 0.1f;
		m_fighterSpecial01 = this;
		Encounter encounter = PuzzleManager.m_puzzleManager.currentEncounter;
		// The encounter must have at least one living enemy when this object wakes.
		enemy = encounter.aliveEnemyList[0];
		camShake = gameObject.transform.GetComponent<CameraShake>();
		camShake.m_camera = Camera.main.gameObject;
	}
	
	public void AnimEvent_DoWindow(int isValid){
		if(isValid == 0){
			m_isWindowValid = true;
			Vector3 pos = transform.position;
			pos.z += 0.75f;
			pos.x += 1.3f;
			pos.y += 1;
			Instantiate(PartyManager.m_partyManager.m_validWindowParticle,pos,Quaternion.identity);
		}
		else{
			m_isWindowValid = false;
			if(enemy != null && enemy.IsAlive()){
				// Normal hits use 0.75 of the Fighter's damage and critical hits 1.5, twice as
				// much.
				float damageMultiplier = 0.75f;
				
				if(m_extraDamage){
					m_extraDamage = false;
					damageMultiplier = 1.5f;
					animation["special01"].speed += 0.1f;
					camShake.ShakeCamera(0.25f);
					//play critical hit sound effect
					Vector3 pos = transform.position;
					pos.z += 0.75f;
					pos.x += 1.3f;
					pos.y += 1;
					Instantiate(PartyManager.m_partyManager.m_criticalHitParticle,pos,Quaternion.identity);
					AudioManager.m_audioManager.PlaySFX(m_audioCritical);
				}
				
				// Damage comes from the static Fighter.m_fighter, not from the party list.
				int damage = Fighter.m_fighter.GetDamage(damageMultiplier);
				
				enemy.TakeDamage(damage, Color.red);
			
				//if they have died, end the victory sequence
				if(enemy != null && !enemy.IsAlive()){
					PartyManager.m_partyManager.BattleVictory();
					PuzzleManager.m_puzzleManager.EndSpecial(true);
				}
			}
		}
	}
	
	public void AnimEvent_Land() {
		AudioManager.m_audioManager.PlaySFX(m_audioLand);
		Instantiate(m_landParticle,transform.position,m_landParticle.transform.rotation);
	}
	
	public void JumpOut(){
		if(!animation.IsPlaying("jumpOut")){
			AudioManager.m_audioManager.PlaySFX(m_audioJump);
			Instantiate(m_landParticle,transform.position,m_landParticle.transform.rotation);
			animation.Play("jumpOut");
		}
	}
	
	public void EndSpecial(){
		PuzzleManager.m_puzzleManager.EndSpecial(false);
	}
	
	public void AnimEvent_StartAttacking() {
		animation.Stop ();
		animation.Play ("special01");
	}
}
