using UnityEngine;

/// <summary>
/// Controller that handle camera control to move in respective way (drag gesture/ swipe gesture)
/// </summary>
public class CameraMoveController : MonoBehaviour {

    #region Constants
    /// <summary>
    /// No gesture.
    /// </summary>
    public const int GESTURE_NONE = 0;
    /// <summary>
    /// The gesture drag.
    /// </summary>
    public const int GESTURE_DRAG = 1;
    /// <summary>
    /// The gesture tap.
    /// </summary>
    public const int GESTURE_TAP = 2;
    /// <summary>
    /// The gesture swipe.
    /// </summary>
    public const int GESTURE_SWIPE = 3;
    /// <summary>
    /// The gesture time.
    /// </summary>
    public const float GESTURE_TIME = 0.2f;
    /// <summary>
    /// The gesture distance threshold.
    /// </summary>
    public const float GESTURE_DISTANCE_THRESHOLD = 4.0f;
    /// <summary>
    /// The gesture drag threshold.
    /// </summary>
    public const float GESTURE_DRAG_THRESHOLD = 200.0f;
    /// <summary>
    /// The minimum swipe velocity.
    /// </summary>
    public const float MIN_SWIPE_VELOCITY = 2000.0f;
    /// <summary>
    /// The camera move limit.
    /// </summary>
    public const float CAMERA_MOVE_LIMIT = 50.0f;
    #endregion

    /// <summary>
    /// When touch was began
    /// </summary>
    private float m_touchBeginTime;
    /// <summary>
    /// identify touch is began
    /// </summary>
    private bool m_hasTouchBegan;
    /// <summary>
    /// the beginning position.
    /// </summary>
    private Vector2 m_beginTouchPosition;
    /// <summary>
    /// The last position.
    /// </summary>
    private Vector2 m_lastTouchPosition;
    /// <summary>
    /// Target position to move to
    /// </summary>
    private Vector3 m_targetPosition;

    #region MonoBehaviour
    /// <summary>
    /// Start this instance.
    /// </summary>
	void Start ()
	{
        m_hasTouchBegan = false;
        m_targetPosition = transform.localPosition;
	}

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        int gestureMethod = GESTURE_NONE;
        Vector2 gestureParam = Vector2.zero;
        Vector2 currentTouchPosition = Vector2.zero;
        bool touchEnded = false;

        if (Input.touchCount > 0)
        {
            // Only the first touch is used. A touch over the GUI is ignored entirely and neither
            // starts nor ends a gesture.
            Touch touch = Input.GetTouch(0);
            if (!Utils.IsTouchOnGUI(touch.position))
            {
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    currentTouchPosition = touch.position;
                    // A release counts only if this controller saw the touch begin.
                    touchEnded = m_hasTouchBegan;
                    m_hasTouchBegan = false;
                }
                else
                {
                    if (m_hasTouchBegan)
                    {
                        gestureParam = touch.position - m_lastTouchPosition;
                        gestureMethod = GESTURE_DRAG;

                        if (Time.realtimeSinceStartup - m_touchBeginTime > GESTURE_TIME)
                            m_beginTouchPosition = touch.position;
                    }
                    else
                    {
                        m_hasTouchBegan = true;
                        m_touchBeginTime = Time.realtimeSinceStartup;
                        m_beginTouchPosition = touch.position;
                        // Resyncing the target at touch start drops any easing still in progress.
                        m_targetPosition = transform.localPosition;
                    }

                    m_lastTouchPosition = touch.position;

                    currentTouchPosition = touch.position;
                }
            }
        }
        else
        {
            touchEnded = m_hasTouchBegan;
            m_hasTouchBegan = false;
        }

        float time = Time.realtimeSinceStartup - m_touchBeginTime;
        // Taps and swipes are recognised only within GESTURE_TIME (0.2 s) of the touch start. The
        // time > 0 check keeps the velocity division below defined.
        if (touchEnded && time <= GESTURE_TIME && time > 0)
        {
            Vector3 distance = currentTouchPosition - m_beginTouchPosition;
            float dx = Mathf.Abs(distance.x);
            float dy = Mathf.Abs(distance.y);
            float dsqr = dx * dx + dy * dy;
            // This is a squared comparison: a movement of at most 4 pixels (16 squared) is a tap.
            if (dsqr <= GESTURE_DISTANCE_THRESHOLD * GESTURE_DISTANCE_THRESHOLD)
            {
                gestureMethod = GESTURE_TAP;
            }
            else
            {
                // Velocity is in pixels per second. For example, 100 px in 0.04 s gives 2500,
                // which is above 2000, so it is a swipe.
                float velocity = distance.magnitude / time;
                if (velocity > MIN_SWIPE_VELOCITY)
                {
                    gestureMethod = GESTURE_SWIPE;
                    gestureParam = distance;
                }
            }
        }

        switch (gestureMethod)
        {
            case GESTURE_TAP:
                break;
            case GESTURE_DRAG:
                // The camera moves opposite to the finger, one unit per pixel, with screen Y
                // mapped to world Z.
                m_targetPosition = transform.localPosition - new Vector3(gestureParam.x, 0, gestureParam.y);
                break;
            case GESTURE_SWIPE:
                m_targetPosition = transform.localPosition - new Vector3(gestureParam.x, 0, gestureParam.y) * 0.1f;
                break;
        }
        //if camera move more than threshold, backtrack
        Vector3 cameraMove = m_targetPosition - transform.localPosition;
        if (cameraMove.sqrMagnitude > CAMERA_MOVE_LIMIT * CAMERA_MOVE_LIMIT)
        {
            // Example: a target 80 units away is pulled in to 50 units along the same direction.
            cameraMove = cameraMove.normalized * CAMERA_MOVE_LIMIT;
            m_targetPosition = transform.localPosition + cameraMove;
        }

        // Without a tile map the camera does not move at all.
        if (GameContext.Instance.GamePlayModel.TileMap != null)
        {
            m_targetPosition = GameContext.Instance.GamePlayModel.TileMap.ConstraintInBounds(m_targetPosition);
            transform.localPosition = transform.localPosition + (m_targetPosition - transform.localPosition) * Utils.TimeLinearScale(5.0f);
        }

    }
    #endregion
}
