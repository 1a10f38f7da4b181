using UnityEngine;

public class AutoRotate : MonoBehaviour
{
    public float m_rotateSpeed;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // The speed is in degrees per second around world up, independent of frame rate.
        gameObject.transform.Rotate(Vector3.up * (m_rotateSpeed * Time.deltaTime), Space.World);
    }
}
