/*
 * Draws a line each frame from a start transform through the joint transforms to an end transform,
 * and Start sets its width and material once.
 */
using UnityEngine;
using System.Collections.Generic;

public class PowerCord : MonoBehaviour
{
	public Transform m_startPos;
	public Transform m_endPos;
	public float m_thickness;
	public Material m_lineMaterial;
	public Transform[] m_drawJoints;
	public Transform[] m_parentJoints;
	
	private LineRenderer m_lineRenderer;
	
	void Start ()
	{
		m_lineRenderer = (LineRenderer) this.GetComponent("LineRenderer");
		
		m_lineRenderer.SetWidth(m_thickness, m_thickness);
		
		m_lineRenderer.material = m_lineMaterial;
	}
	
	void Update ()
	{
		
		List<Vector3> linesPositions = new List<Vector3>();
		
		linesPositions.Add( m_startPos.position);
		
		foreach( Transform trans in m_drawJoints)
		{
			linesPositions.Add( trans.position );
		}
		
		linesPositions.Add( m_endPos.position);
		
		m_lineRenderer.SetVertexCount(linesPositions.Count);
		
		for( int i =0; i< linesPositions.Count; i++)
		{
			Vector3 nodeWorldPos = linesPositions[i];
			// Forcing y to 1 flattens every vertex onto one plane, so joint heights are ignored.
			nodeWorldPos.y = 1;
			
			m_lineRenderer.SetPosition( i , nodeWorldPos);
		}
		
		// Integer Random.Range gives -10 to 9, so the texture offset jumps instead of scrolling
		// smoothly.
		float movementSpeed = Time.deltaTime * Random.Range(-10, 10);
		
		m_lineRenderer.material.SetTextureOffset("_MainTex", new Vector2(movementSpeed, 0) );
	}
}
