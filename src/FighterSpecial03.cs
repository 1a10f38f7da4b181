/*
 * Runs the Fighter's third special as a frenzy of randomly chosen attack clips. Each
 * AnimEvent_StartAttacking picks one of six clips, never the same clip twice in a row. Each
 * closing hit window deals damage to the first living enemy and checks for death, which wins the
 * battle and ends the special. Criticals double the damage and speed up all six clips.
 */
using UnityEngine;

public class FighterSpecial03 : MonoBehaviour 
{
	private Enemy enemy;
	private Character fighter;
	
	public AudioClip m_audioCritical;
	public AudioClip m_audioLand;
	public AudioClip m_audioJump;
	
	public GameObject m_landParticle;
	
	private CameraShake camShake;
	
	private bool m_isWindowValid = false;
	public static FighterSpecial03 m_fighterSpecial03;

	public bool extraDamage{
		get{return m_extraDamage;}
		set{m_extraDamage = value;}
	}
		
	public bool isWindowValid
	{
		get {return m_isWindowValid;}
	}
	
	bool m_extraDamage = false;
	/// <summary>
	/// Starts outside 0 to 5, so the first pick may be any clip.
	/// </summary>
	private int lastAttack = 9;
	
	void Awake()
	{
		m_fighterSpecial03 = this;
		// Replaced below by the first living Fighter in the party, if there is one.
		fighter = Fighter.m_fighter;
		Encounter encounter = PuzzleManager.m_puzzleManager.currentEncounter;
		enemy = encounter.aliveEnemyList[0];
		camShake = gameObject.transform.GetComponent<CameraShake>();
		camShake.m_camera = Camera.main.gameObject;
		
		// Clips 3 to 5 start at half speed and clip 6 at 0.3; clips 1 and 2 are left unchanged
		// here.
		animation["frenzyAttack03"].speed = 0.5f;
		animation["frenzyAttack04"].speed = 0.5f;
		animation["frenzyAttack05"].speed = 0.5f;
		animation["frenzyAttack06"].speed = 0.3f;
		
		foreach(Character character in PartyManager.m_partyManager.livingPartyList){
			if(character.myClass == Character.Class.Fighter){
				fighter = character;
				break;
			}
		}

	}
	
	public void AnimEvent_Land() {
		AudioManager.m_audioManager.PlaySFX(m_audioLand);
		Instantiate(m_landParticle,transform.position,m_landParticle.transform.rotation);
	}
	
	public void AnimEvent_StartAttacking() {
		animation.Stop ();
		int atkRand = Random.Range(0,6);
		// Random.Range with int bounds excludes the upper bound, so picks run 0 to 5. Rerolling
		// avoids repeating the previous clip.
		while(atkRand == lastAttack){
			atkRand = Random.Range(0,6);
		}
		
		if(atkRand == 0)
			animation.Play ("frenzyAttack01");
		else if(atkRand == 1)
			animation.Play ("frenzyAttack02");
		else if(atkRand == 2)
			animation.Play ("frenzyAttack03");
		else if(atkRand == 3)
			animation.Play ("frenzyAttack04");
		else if(atkRand == 4)
			animation.Play ("frenzyAttack05");
		else if(atkRand == 5)
			animation.Play ("frenzyAttack06");
		
		lastAttack = atkRand;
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
				// Normal hits deal the full Fighter damage, and critical hits twice that.
				float damageMultiplier = 1.0f;
				
				if(m_extraDamage){
					m_extraDamage = false;
					damageMultiplier = 2.0f;
					// Only clip 1's speed is tested, so all six clips grow by 0.2 together until
					// clip 1 reaches 3, whatever the others' speeds are.
					if(animation["frenzyAttack01"].speed < 3f){
						animation["frenzyAttack01"].speed += 0.2f;
						animation["frenzyAttack02"].speed += 0.2f;
						animation["frenzyAttack03"].speed += 0.2f;
						animation["frenzyAttack04"].speed += 0.2f;
						animation["frenzyAttack05"].speed += 0.2f;
						animation["frenzyAttack06"].speed += 0.2f;
					}
					camShake.ShakeCamera(0.25f);
					//play critical hit sound effect
					Vector3 pos = transform.position;
					pos.z += 0.75f;
					pos.x += 1.3f;
					pos.y += 1;
					Instantiate(PartyManager.m_partyManager.m_criticalHitParticle,pos,PartyManager.m_partyManager.m_criticalHitParticle.transform.rotation);
					
					Instantiate(PartyManager.m_partyManager.m_criticalHitParticle,pos,Quaternion.identity);
					AudioManager.m_audioManager.PlaySFX(m_audioCritical);
				}
				
				int damage = fighter.GetDamage(damageMultiplier);
				
				enemy.TakeDamage(damage, Color.red);
			
				// The death check runs right after the hit, so a killing blow ends the special
				// here.
				AnimEvent_CheckEnemy();
			}
			
		}
	}
	
	public void AnimEvent_CheckEnemy(){
		//if they have died, end the victory sequence
		if(enemy != null && !enemy.IsAlive()){
			PartyManager.m_partyManager.BattleVictory();
			PuzzleManager.m_puzzleManager.EndSpecial(true);
		}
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
}
