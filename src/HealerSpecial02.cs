/*
 * Moves this object toward a fixed end point one tap at a time, then revives knocked-out party
 * members. Each Move call advances one step toward m_endPos. Once all taps are used, each further
 * call plays the attack clip and revives the first knocked-out character. KillReaper switches
 * every material to the dissolve shader, and Update then lowers the dissolve power each frame
 * until the object is destroyed.
 */
using UnityEngine;

public class HealerSpecial02 : MonoBehaviour 
{
	private Vector3 m_startPos = Vector3.zero;
	private Vector3 m_endPos = new Vector3(-4.27f, 0.0f, 3.47f);
	
	public Shader dissolveShader;
	public Texture2D dissolvePattern;
	public Color dissolveEmissionColor;
	
	public Renderer dissolveRenderer;
	
	public Renderer[] subMeshes;
	
	public float dissolveSpeed = 0.1f;
	
	private bool m_dissolve = false;
	private float sliceAmount;
	
	public static HealerSpecial02 m_healerSpecial02;
	
	private int m_maxTaps = 0;
	private int m_currentTaps = 0;
	
	private Animation m_animation;
	
	void Awake(){
		m_healerSpecial02 = this;
		m_startPos = transform.position;
		m_animation = (Animation)GetComponent("Animation");
		m_animation["death"].speed = 0.25f;
		foreach(Character character in PartyManager.m_partyManager.livingPartyList){
			if(character.myClass == Character.Class.Healer){
				Healer healer = (Healer)character;
				// Read once on Awake, so a change to reviveTaps applies only to later instances.
				// It stays 0 if no Healer is alive, and then the first Move already takes the
				// revive branch.
				m_maxTaps = healer.reviveTaps;
				break;
			}
		}
	}
	
	public void Move(){
		if(m_currentTaps < m_maxTaps){
			m_currentTaps++;
			// Stopping the running tween lets the new move start from the current position.
			iTween.Stop(gameObject);
			// With 17 taps, the fifth call places the object 5/17 of the way, about 29%, from
			// start to end.
			float percent = (float)m_currentTaps/(float)m_maxTaps;
			Vector3 pos = Vector3.Lerp(m_startPos,m_endPos,percent);
			iTween.MoveTo(gameObject,pos,1.0f);
		}
		else{
			if(PartyManager.m_partyManager.koPartyList.Count > 0){
				m_animation.Play("attack");
				Character character = PartyManager.m_partyManager.koPartyList[0];
				PartyManager.m_partyManager.ReviveCharacter(character);
			}
		}
	}
	
	public void KillReaper(){
		// Detaching keeps the parent's movement from carrying the object while it dissolves.
		gameObject.transform.parent = null;

		Material[] materials = dissolveRenderer.materials;
		
    	foreach(Material material in materials) {
    		material.shader = dissolveShader;
			material.SetColor( "_DissolveEmissionColor", dissolveEmissionColor );
			material.SetFloat( "_DissolveEmissionThickness", -0.05f);
			material.SetTexture("_DissolveTex", dissolvePattern);
			material.SetTextureOffset("_DissolveTex",new Vector2(Random.Range(1f,10f),Random.Range(1f,10f)));
		}
		
		if(subMeshes.Length>0){
			foreach(Renderer mesh in subMeshes){
				materials = mesh.materials;
				foreach(Material material in materials) {
		    		material.shader = dissolveShader;
					material.SetColor( "_DissolveEmissionColor", dissolveEmissionColor );
					material.SetFloat( "_DissolveEmissionThickness", -0.05f);
					material.SetTexture("_DissolveTex", dissolvePattern);
					material.SetTextureOffset("_DissolveTex",new Vector2(Random.Range(1f,10f),Random.Range(1f,10f)));
				}
			}
		}
		
		m_dissolve = true;
		m_animation.Play("death");
	}
	
	void Update ()
	{
		if(m_dissolve){
			sliceAmount -= Time.deltaTime * dissolveSpeed;
			
			// sliceAmount starts at 0 and only falls, so lightPower starts at 0.65 and drops by
			// about 0.78 times dissolveSpeed per second. At 0.1 it passes 0.2 after roughly 5.7
			// seconds.
			float lightPower = 0.65f + Mathf.Sin(0.9f) * sliceAmount;
			
			Material[] materials = dissolveRenderer.materials;
			
			foreach(Material material in materials) {
				material.SetFloat( "_DissolvePower", lightPower);
			}
			
			if(subMeshes.Length>0){
				foreach(Renderer mesh in subMeshes){
					materials = mesh.materials;
					foreach(Material material in materials) {
			    		material.SetFloat( "_DissolvePower", lightPower);
					}
				}
			}
			
			if(lightPower < 0.2f){
				Destroy(gameObject);
			}
		}

	}

}
