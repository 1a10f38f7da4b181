/*
 * Swaps the face mesh to make a blink: after a wait, the second mesh shows for half a second, then
 * the first returns.
 */
using UnityEngine;

public class Blinker : MonoBehaviour
{

    public MeshFilter m_faceFilter;
    public Mesh[] m_faceMeshes;

    /// <summary>
    /// The first blink waits 2 seconds; after each blink the wait is redrawn between 2 and 5
    /// seconds.
    /// </summary>
    private float m_blinkTime = 2f;
    private float m_blinkTimer;
    private bool m_isBlinking;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (m_isBlinking == false)
        {
            m_blinkTimer += Time.deltaTime;
            if (m_blinkTimer > m_blinkTime)
            {
                m_blinkTimer = 0;
                m_isBlinking = true;
                // Index 1 shows during a blink and index 0 otherwise, so the array needs at least
                // two meshes.
                m_faceFilter.mesh = m_faceMeshes[1];
            }
        }
        else if (m_isBlinking == true)
        {
            m_blinkTimer += Time.deltaTime;
            if (m_blinkTimer > .5f)
            {
                m_isBlinking = false;
                m_blinkTimer = 0;
                m_faceFilter.mesh = m_faceMeshes[0];
                m_blinkTime = Random.Range(2f, 5f);
            }
        }
    }
}
