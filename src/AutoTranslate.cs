using UnityEngine;

public class AutoTranslate : MonoBehaviour
{

    public Vector3 m_speed = Vector3.zero;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // A zero speed leaves the position untouched.
        if (m_speed != Vector3.zero)
        {
            Vector3 tPos = transform.position;
            tPos += m_speed * Time.deltaTime;
            transform.position = tPos;
        }
    }
}
