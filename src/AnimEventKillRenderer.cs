/*
 * Calling KillRenderer hides this GameObject by disabling its renderer component.
 */
using UnityEngine;

public class AnimEventKillRenderer : MonoBehaviour
{

    public void KillRenderer()
    {
        gameObject.renderer.enabled = false;
    }
}
