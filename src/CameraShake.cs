/*
 * Shakes m_camera's local position on X and Z for half a second through iTween, scaled by
 * strength.
 */
using UnityEngine;
using System.Collections;

public class CameraShake : MonoBehaviour
{
    public GameObject m_camera;
    public void ShakeCamera(float strength)
    {
        Hashtable tTable = new Hashtable();
        tTable["amount"] = new Vector3(strength, 0, strength);
        tTable["islocal"] = true;
        tTable["time"] = .5;

        iTween.ShakePosition(m_camera, tTable);
    }
}
