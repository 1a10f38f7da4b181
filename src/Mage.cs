/*
 * Mage character: on Awake it sets its class, a static handle to itself and the camera shake
 * target. Its specials spawn cast particles and play start clips. Special01's sound, shockwave and
 * shake come later, from the AnimEvent_Stomp event. Special03 keeps the Mage out of idle until it
 * is called with false.
 */
using UnityEngine;

public class Mage : Character 
{	
	public GameObject m_skill1CastParticle;
	public GameObject m_skill2CastParticle;
	public GameObject m_skill3CastParticle;
	
	public GameObject m_skill1Shockwave;
	
	public GameObject m_transumteParticle;
	
	public Transform m_bodyCenter;
	
	public AudioClip m_audioSkill1;
	public AudioClip m_audioSkill2;
	public AudioClip m_audioSkill3;
	public AudioClip m_audioTransmute;
	
	public static Mage m_mage;
	private CameraShake camShake;
	/// <summary>
	/// Applied only once on Awake to special01Start, so later edits do not change that clip's
	/// speed.
	/// </summary>
	public float m_special1Speed = 1.0f;
	
	void Awake(){
		m_class = Character.Class.Mage;
		m_mage = gameObject.GetComponent<Mage>();
		animation["special01Start"].speed = m_special1Speed;
		camShake = gameObject.transform.GetComponent<CameraShake>();
		camShake.m_camera = Camera.main.gameObject;
	}
	
	public void Special01(bool doStart){
		if (doStart){
			ChangeFaceState(FaceState.Attack);
			Vector3 pos = transform.position;
			pos.z += 0.5f;
			Instantiate(m_skill1CastParticle, pos, m_skill1CastParticle.transform.rotation);
			m_animation.Stop();
			m_animation.Play("special01Start");
		}
	}
	
	public void Special02(bool doStart){
		if(doStart){
			audio.clip = m_audioSkill2;
			audio.Play();
			
			Vector3 pos = transform.position;
			pos.z += 0.5f;
			Instantiate(m_skill2CastParticle, pos, m_skill2CastParticle.transform.rotation);
			m_animation.Stop();
			m_animation.Play("special02Start");
		}
	}
	
	public void Special03(bool doStart){
		if(doStart){
			audio.clip = m_audioSkill3;
			audio.Play();
			
			Vector3 pos = m_bodyCenter.position;
			pos.x += 1;
			GameObject particle = (GameObject)Instantiate(m_skill3CastParticle, pos, m_skill3CastParticle.transform.rotation);
			// Parenting the particle to the body centre makes it follow that point, one unit to
			// its side on x.
			particle.transform.parent = m_bodyCenter.transform;
			m_returnToIdle = false;
			m_animation.Stop();
			m_animation.Play("special03Start");
		}
		else{
			m_returnToIdle = true;
		}
	}
	
	public void AnimEvent_Stomp() {
		camShake.ShakeCamera(0.25f);
		audio.clip = m_audioSkill1;
		audio.Play();
		Vector3 pos = transform.position;
		Instantiate(m_skill1Shockwave,pos,m_skill1Shockwave.transform.rotation);
	}
}
