using UnityEngine;

/// <summary>
/// This script is intended to be added to a gameobject that would be a child of the gameobject that has animation on it, to disable the gameobject from an animation event
/// </summary>
public class AnimEventDisableGO : MonoBehaviour {
    /// <summary>
    /// Disables only when the event's float argument is exactly 0; any other value does nothing.
    /// </summary>
    public void DisableGO(float doDisable)
    {
      if (doDisable==0) gameObject.SetActiveRecursively(false);
    }
}
