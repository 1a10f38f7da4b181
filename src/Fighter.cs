/*
 * Fighter character: on Awake it sets its class and a static handle to itself. It plays the start
 * and end clips of its specials, picks skill sounds and reacts to jump animation events.
 */
using UnityEngine;

public class Fighter : Character
{
	public GameObject m_jumpParticle;
	public AudioClip m_audioJump;
	public AudioClip m_audioLand;
	
	public AudioClip m_audioSkill1;
	public AudioClip m_audioSkill2;
	public AudioClip m_audioSkill3;
	
	/// <summary>
	/// Set in Awake, so it holds the most recently woken Fighter and is null before any Fighter has
	/// woken.
	/// </summary>
	public static Fighter m_fighter;
	
	void Awake(){
		m_class = Character.Class.Fighter;
		m_fighter = gameObject.GetComponent<Fighter>();
		
		Animation anim = GetComponent<Animation>();
		
		anim["special02Start"].speed = 1.5f;
	}
	
	/// <summary>
	/// Special01 and Special02 play the same clips. m_returnToIdle is cleared when the special
	/// starts and set again when it ends.
	/// </summary>
	public void Special01(bool doStart){
		if(doStart){
			ChangeFaceState(FaceState.Attack);
			m_returnToIdle = false;
			m_animation.Stop();
			m_animation.Play("special02Start");
		}
		else{
			m_returnToIdle = true;
			m_animation.Stop();
			m_animation.Play("special02End");
		}
	}
	
	public void Special02(bool doStart){
		if(doStart){
			ChangeFaceState(FaceState.Attack);
			m_returnToIdle = false;
			m_animation.Stop();
			m_animation.Play("special02Start");
		}
		else{
			m_returnToIdle = true;
			m_animation.Stop();
			m_animation.Play("special02End");
		}
	}
	
	/// <summary>
	/// Numbers other than 1 to 3 play nothing.
	/// </summary>
	public void PlaySkillAudio(int skillNum){
		switch(skillNum){
			case 1:
				audio.clip = m_audioSkill1;
				audio.Play();
				break;
			case 2:
				audio.clip = m_audioSkill2;
				audio.Play();
				break;
			case 3:
				audio.clip = m_audioSkill3;
				audio.Play();
				break;
			default:
				break;
		}
	}
	
	public void AnimEvent_Jump(int isLanding){
		// 0 plays the jump clip and 1 the land clip. Both spawn the same particle; other values do
		// nothing.
		if(isLanding == 0){
			audio.clip = m_audioJump;
			audio.Play();
			Instantiate(m_jumpParticle,transform.position,m_jumpParticle.transform.rotation);
		}
		else if(isLanding == 1){
			audio.clip = m_audioLand;
			audio.Play();
			Instantiate(m_jumpParticle,transform.position,m_jumpParticle.transform.rotation);
		}
	}
}
