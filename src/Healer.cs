/*
 * Healer character: each of its three specials shows the skill face, plays a sound, spawns a cast
 * particle and plays a start clip. Ending Special02 calls KillReaper on HealerSpecial02 and raises
 * reviveTaps by 2.
 */
using UnityEngine;

public class Healer : Character 
{	
	public GameObject m_skill1CastParticle;
	public GameObject m_skill2CastParticle;
	public GameObject m_skill3CastParticle;
	
	public AudioClip m_audioSkill1;
	public AudioClip m_audioSkill2;
	public AudioClip m_audioSkill3;
	
	/// <summary>
	/// HealerSpecial02 reads this as the number of taps needed before reviving. It starts at 17 and
	/// grows by 2 each time Special02 ends.
	/// </summary>
	private int m_reviveTaps = 17;
	
	void Awake(){
		m_class = Character.Class.Healer;
		animation["special01Start"].speed = 0.75f;
		animation["special03Start"].speed = 0.75f;
	}
	
	public int reviveTaps{
		get{return m_reviveTaps;}
	}
	
	public void Special01(bool doStart){
		if (doStart){
			ChangeFaceState(FaceState.Skill);
			audio.clip = m_audioSkill1;
			audio.Play();
			
			Vector3 pos = transform.position;
			// The particle is offset by +1 on z and -1 on y from the Healer.
			pos.z += 1;
			pos.y -= 1;
			Instantiate(m_skill1CastParticle, pos, m_skill1CastParticle.transform.rotation);
			m_animation.Stop();
			m_animation.Play("special01Start");
		}
	}
	
	public void Special02(bool doStart){
		if(doStart){
			ChangeFaceState(FaceState.Skill);
			audio.clip = m_audioSkill2;
			audio.Play();
			
			Vector3 pos = transform.position;
			Instantiate(m_skill2CastParticle, pos, m_skill2CastParticle.transform.rotation);
			m_animation.Stop();
			m_animation.Play("special02Start");
		}
		else{
			HealerSpecial02.m_healerSpecial02.KillReaper();
			m_reviveTaps += 2;
		}
	}
	
	public void Special03(bool doStart){
		if(doStart){
			ChangeFaceState(FaceState.Skill);
			audio.clip = m_audioSkill3;
			audio.Play();
			
			Vector3 pos = transform.position;
			Instantiate(m_skill3CastParticle, pos, m_skill3CastParticle.transform.rotation);
			m_animation.Stop();
			m_animation.Play("special03Start");
		}
	}
	
	
}
