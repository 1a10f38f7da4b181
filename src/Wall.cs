/*
 * Shows enemy hits on a wall: both methods spawn the game manager's damage-roll prefab near
 * m_wall, jittered up to 0.15 units on x and z, and start its roll with the damage and colour.
 * TakeDamage then shakes this object for half a second by 0.2 units on local x and z, while
 * DestroyWall instead spawns the party manager's shield-shatter particle one unit above m_wall.
 */
using UnityEngine;
using System.Collections;

public class Wall : MonoBehaviour 
{
	public GameObject m_wall;
	
	public void TakeDamage(int damage, Color color)
	{
		// Take damage from enemy
		Vector3 newPos = m_wall.transform.position;
		newPos.x += Random.Range(-.15f, .15f);
		newPos.z += Random.Range(-.15f, .15f);
		
		// The roll keeps the prefab's rotation, so only its position varies between hits.
		GameObject damageGO = (GameObject)Instantiate(GameManager.m_gameManager.m_damageRoll, newPos, GameManager.m_gameManager.m_damageRoll.transform.rotation);
		
		DamageGUI damageGUI = (DamageGUI)damageGO.transform.GetComponent(typeof(DamageGUI));
		damageGUI.StartRoll(damage, color);
		
		// Wall shake
		Hashtable args = new Hashtable();
		args["amount"] = new Vector3(.2f, 0, .2f);
		args["islocal"] = true;
		args["time"] = .5;
		iTween.ShakePosition(this.gameObject, args);
	}
	
	public void DestroyWall(int damage, Color color)
	{
		// Take damage from enemy
		Vector3 newPos = m_wall.transform.position;
		newPos.x += Random.Range(-.15f, .15f);
		newPos.z += Random.Range(-.15f, .15f);
		
		GameObject damageGO = (GameObject)Instantiate(GameManager.m_gameManager.m_damageRoll, newPos, GameManager.m_gameManager.m_damageRoll.transform.rotation);
		
		DamageGUI damageGUI = (DamageGUI)damageGO.transform.GetComponent(typeof(DamageGUI));
		damageGUI.StartRoll(damage, color);
		
		// Shatter particle
		Vector3 shatterPosition = m_wall.transform.position;
		shatterPosition.y++;
		Instantiate(PartyManager.m_partyManager.m_shieldShatterParticle, shatterPosition, PartyManager.m_partyManager.m_shieldShatterParticle.transform.rotation);
	}
		
}
