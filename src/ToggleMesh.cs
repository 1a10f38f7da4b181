/*
 * Shows or hides every renderer in m_meshes together; MeshON and MeshOFF only flip each renderer's
 * enabled flag.
 */
using UnityEngine;

public class ToggleMesh : MonoBehaviour
{
    public Renderer[] m_meshes;
    // Use this for initialization
    void Start()
    {

    }

    public void MeshON()
    {
        foreach (Renderer tMesh in m_meshes)
        {
            tMesh.enabled = true;
        }
    }

    public void MeshOFF()
    {
        foreach (Renderer tMesh in m_meshes)
        {
            tMesh.enabled = false;
        }
    }
}
