/*
 * Scrolls a layered backdrop while scrolling is on, by spinning each layer about its local up axis
 * and pushing particles downward. Start precomputes one speed per layer, and Update applies those
 * speeds each frame. Menu mode runs both the layers and the particles at 65 percent speed.
 * EndScrolling stops the spin and resets the particles' vertical speed to each system's start
 * speed.
 */
using UnityEngine;

public class Background : MonoBehaviour
{
    public int m_BGNum;
    public float m_frontScrollSpeed;
    public float m_rearScrollSpeed;
    public Transform[] m_layers;
    public ParticleSystem[] m_particles;
    bool m_isScrolling = false;
    float[] m_layerScrollingSpeeds;
    bool m_isMenu = false;

    // Use this for initialization
    void Start()
    {
        // Speeds are stored in reverse order: index 0 gets the front speed, and the last layer
        // gets the speed 1/n of the way from rear to front. With four layers, rear 2 and front 10,
        // layers 0 to 3 get 10, 8, 6 and 4.
        m_layerScrollingSpeeds = new float[m_layers.Length];
        for(int i = 0; i < m_layers.Length; i++)
        {
            float layerSpeed = Mathf.Lerp(m_rearScrollSpeed, m_frontScrollSpeed, (float)(i + 1) / (float)m_layers.Length);
            m_layerScrollingSpeeds[m_layers.Length - (i + 1)] = layerSpeed;
        }
    }

    public void StartMenuScrolling()
    {
        m_isScrolling = true;
        // m_isMenu is never cleared in this class, so a later StartScrolling keeps the slowed
        // speeds.
        m_isMenu = true;
    }

    public void StartScrolling()
    {
        m_isScrolling = true;
    }

    public void EndScrolling()
    {
        m_isScrolling = false;

        //for particles, just set their Y velocity to normal.  This will slow them down immediately.
        foreach (ParticleSystem p in m_particles)
        {
            // Only the first 1000 particles of each system are read and written back.
            ParticleSystem.Particle[] parts = new ParticleSystem.Particle[1000];
            int partCount = p.GetParticles(parts);
            for (int i = 0; i < partCount; i++)
            {
                Vector3 velocity = parts[i].velocity;
                velocity.y = p.startSpeed;
                parts[i].velocity = velocity;
            }
            p.SetParticles(parts, partCount);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (m_isScrolling)
        {
            for (int i = 0; i < m_layers.Length; i++)
            {
                Transform currLayer = m_layers[i];
                float layerSpeed = m_layerScrollingSpeeds[i];
                //slow-mo if this is the menu
                if (m_isMenu)
                {
                    layerSpeed = layerSpeed * 0.65f;
                }

                // Layer speed is in degrees per second, scaled by frame time.
                currLayer.Rotate(Vector3.up * (layerSpeed * Time.deltaTime), Space.Self);
            }

            foreach (ParticleSystem p in m_particles)
            {
                ParticleSystem.Particle[] parts = new ParticleSystem.Particle[1000];
                int partCount = p.GetParticles(parts);
                for (int i = 0; i < partCount; i++)
                {
                    // Particles fall at a fixed 7.5 units per second, or 4.875 in menu mode.
                    float speedY = -7.5f;
                    if (m_isMenu)
                    {
                        speedY = speedY * 0.65f;
                    }
                    Vector3 velocity = parts[i].velocity;
                    Vector3 position = parts[i].position;
                    velocity.y = speedY;
                    parts[i].velocity = velocity;
                    // Particles that fall below -13 wrap up by 28 units, so one at -13.5 moves to
                    // 14.5.
                    if (position.y < -13.0f)
                    {
                        position.y += 28.0f;
                        parts[i].position = position;
                    }
                }
                p.SetParticles(parts, partCount);
            }
        }
    }
}
