using UnityEngine;

public class Animate_NoScale : MonoBehaviour
{

    private float m_timer;
    //1.0.5f Hack to stop animation after it ends to take into account no timescale on Animation
    public string AnimName = "Name";

    void Start()
    {
        m_timer = Time.realtimeSinceStartup;
    }

    // Update is called once per frame
    void Update()
    {
        // While the clip is stopped or time runs, the reference time keeps moving, so no gap is
        // added when it starts or time stops.
        if (!animation.IsPlaying(AnimName) || Time.timeScale != 0)
        {
            m_timer = Time.realtimeSinceStartup;
        }

        else if (animation.IsPlaying(AnimName) && Time.timeScale == 0)
        {
            // With timeScale at zero the clip is advanced by real elapsed time, e.g. 0.016 seconds
            // per frame at 60 fps.
            animation[AnimName].time += Time.realtimeSinceStartup - m_timer;
            m_timer = Time.realtimeSinceStartup;
        }
    }
}
