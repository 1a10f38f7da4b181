using UnityEngine;

#region Class Definition

/// <summary>
/// Input manager sets game up for mouse or touch control.  Structured to be scalable 
/// to perform interpreted touch interactions such as long press, double touch, etc.
/// </summary>
public class InputManager : MonoBehaviour //! Class is derived from Monobehaviour
{
    #region Public Data

    public GameObject m_cursor;

    /// <summary>
    /// A public singleton instance for cross-referencing with other classes
    /// </summary>
    public static InputManager m_inputManager;

    /// <summary>
    /// Enumeration for the phase of the current touch, and a class to store the struct for the current touch information
    /// </summary>
    public struct ThisTouch
    {
        /// <summary>
        /// Start is the enum's zero value, so a default-constructed ThisTouch has the Start phase.
        /// </summary>
        public enum Phase
        {
            Start,
            Held,
            Released,
            Inactive
        }
        /// <summary>
        /// Positions are screen coordinates in pixels, taken from Input.mousePosition or
        /// Touch.position. Touch positions are two-dimensional, so their z is 0.
        /// </summary>
        public Vector3 currentPosition;
        public Vector3 startPosition;
        public Phase touchPhase;
    }

    #endregion

    #region Private Data

    /// <summary>
    /// current touch struct to reference, adjust, and populate
    /// </summary>
    private ThisTouch m_currentTouch;
    /// <summary>
    /// bool for checking if this is a controller based build
    /// </summary>
    private bool m_controllerActive;
    /// <summary>
    /// xform for the virtual cursor
    /// </summary>
    private Transform m_controllerCursor;
    /// <summary>
    /// timer for moving cursor around from keyboard input
    /// </summary>
    private float m_moveTimer;
    /// <summary>
    /// Delay for moving cursor around from keyboard input
    /// </summary>
    private float m_moveTime = 0.1f;

    #endregion

    #region Core Functions

    /// <summary>
    /// setup the public comms reference and current touch struct for eventual entry
    /// </summary>
    void Start()
    {
        // set up instance
        m_inputManager = this;
        // init current touch struct
        ThisTouch thisTouch;
        thisTouch.startPosition = Vector3.zero;
        thisTouch.currentPosition = Vector3.zero;
        thisTouch.touchPhase = ThisTouch.Phase.Inactive;
        // The touch begins as Inactive so that the first press is read as Start.
        m_currentTouch = thisTouch;
    }

    /// <summary>
    /// return or derive current touch struct form the platform
    /// </summary>
    public ThisTouch GetInput()
    {
        // declare local touch struct for use and substitution
        ThisTouch thisTouch = new ThisTouch();

        // check the system for basic mouse support regardless of touch capability:
        if (
            Application.platform == RuntimePlatform.WindowsPlayer ||
            Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.OSXEditor ||
            Application.platform == RuntimePlatform.OSXPlayer ||
            Application.platform == RuntimePlatform.LinuxPlayer
            )
        {
			if (m_controllerActive)
			{
			}
			else
			{
                // check if basic mouse
				thisTouch.currentPosition = Input.mousePosition;
				if (Input.GetMouseButton(0))
				{
					// A press reads as Start for exactly one call after Inactive or Released, then
					// as Held on every later call while the button stays down.
					if (m_currentTouch.touchPhase == ThisTouch.Phase.Inactive || m_currentTouch.touchPhase == ThisTouch.Phase.Released)
					{
						thisTouch.touchPhase = ThisTouch.Phase.Start;
					}
					else if (m_currentTouch.touchPhase == ThisTouch.Phase.Held || m_currentTouch.touchPhase == ThisTouch.Phase.Start)
					{
						thisTouch.touchPhase = ThisTouch.Phase.Held;
					}

					// The start position is captured only on the Start call and is carried forward
					// unchanged while the press is held, so start to current gives the total drag.
					if (thisTouch.touchPhase == ThisTouch.Phase.Start)
					{
						thisTouch.startPosition = Input.mousePosition;
					}
					else if (thisTouch.touchPhase == ThisTouch.Phase.Held || thisTouch.touchPhase == ThisTouch.Phase.Released)
					{
						thisTouch.startPosition = m_currentTouch.startPosition;
					}
				}
				else if (!Input.GetMouseButton(0))
				{
					// When the button is up, a press reports Released for one call, then Inactive
					// on every call after that.
					if (m_currentTouch.touchPhase == ThisTouch.Phase.Held || m_currentTouch.touchPhase == ThisTouch.Phase.Start)
					{
						thisTouch.touchPhase = ThisTouch.Phase.Released;
					}
					else if (m_currentTouch.touchPhase == ThisTouch.Phase.Released || m_currentTouch.touchPhase == ThisTouch.Phase.Inactive)
					{
						thisTouch.touchPhase = ThisTouch.Phase.Inactive;
					}

					// On release, the start position is kept for that one call, so a caller can
					// still measure the drag or swipe when the press ends.
					if (thisTouch.touchPhase == ThisTouch.Phase.Released)
					{
						thisTouch.startPosition = m_currentTouch.startPosition;
					}
				}
			}
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer) // if this is a touch device, we need to check for touches
        {
            if (Input.touchCount > 0)
            {
                // Only the first touch is followed, and any further fingers are ignored.
                Touch t0 = Input.GetTouch(0);
                if (t0.phase == TouchPhase.Began)
                {
					thisTouch.touchPhase = ThisTouch.Phase.Start;
                }
                else if (t0.phase == TouchPhase.Moved || t0.phase == TouchPhase.Stationary)
                {
					thisTouch.touchPhase = ThisTouch.Phase.Held;
                }
                else if (t0.phase == TouchPhase.Ended || t0.phase == TouchPhase.Canceled)
                {
					thisTouch.touchPhase = ThisTouch.Phase.Released;
                }

                // Start sets both positions to the touch point. Held and Released keep the earlier
                // start and update the current position.
                if (thisTouch.touchPhase == ThisTouch.Phase.Start)
                {
                    thisTouch.startPosition = t0.position;
                    thisTouch.currentPosition = t0.position;
                }
                else if (thisTouch.touchPhase == ThisTouch.Phase.Held || thisTouch.touchPhase == ThisTouch.Phase.Released)
                {
                    thisTouch.startPosition = m_currentTouch.startPosition;
                    thisTouch.currentPosition = t0.position;
                }
                // otherwise we don't care about the touch data.  not everything from the device needs to go to the rest
                // of the system.  only relevant touches.  that might not even be all of the touches.
            }
            else // if there are no touches, we want to figure out if it is a touch release action or not touching at all
            {
				// With no touches left, a press that was active reports a single Released call,
				// and after that Inactive.
				if (m_currentTouch.touchPhase == ThisTouch.Phase.Held || m_currentTouch.touchPhase == ThisTouch.Phase.Start)
                {
					thisTouch.touchPhase = ThisTouch.Phase.Released;
                }
				else if (m_currentTouch.touchPhase == ThisTouch.Phase.Released || m_currentTouch.touchPhase == ThisTouch.Phase.Inactive)
                {
					thisTouch.touchPhase = ThisTouch.Phase.Inactive;
                }

				if (thisTouch.touchPhase == ThisTouch.Phase.Released)
                {
                    thisTouch.startPosition = m_currentTouch.startPosition;
                    // No touch data exists at this point, so the last known current position is
                    // reused as the release point.
                    thisTouch.currentPosition = m_currentTouch.currentPosition;
                }
            }
        }
        // The stored touch drives the next call's transition. Calling GetInput more than once per
        // frame advances the phases early, so a single press can read Start and then Held within
        // the same frame.
        m_currentTouch = thisTouch;
        return thisTouch;
    }

    #endregion
}

#endregion
