/*
 * Turns a single-finger touch into one of four direction events and maps the Escape key to a back
 * event. Update records where the first touch began and, when it ends, HandleSwipe compares the
 * two points, picks the dominant axis and fires the matching UnityEvent if the move is long enough
 * along that axis.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SwipeDetector : MonoBehaviour
{
    // Swipe info
    [System.Serializable]
    public class SwipeInfo
    {
        public Vector2 start;
        public Vector2 end;
        public SwipeDir direction;
    }

    // Swipe directoin
    public enum SwipeDir
    {
        Up,
        Down,
        Left,
        Right,
        None
    }

    [Header("Events")]
    public UnityEvent EventUp;
    public UnityEvent EventDown;
    public UnityEvent EventLeft;
    public UnityEvent EventRight;

    [Header("Settings")]
    public bool UseMinSpeed = false;
    public float MinSpeed = 10f;
    /// <summary>
    /// Minimum travel in screen pixels along the dominant axis; zero or less turns the check off.
    /// </summary>
    public float MinWidth = 100f;
    public float MinHeight = 100f;

    [Header("Back button")]
    public UnityEvent EventBackButton;

    private Vector2 startPosition;
    private bool swiping;

    private void SendEvent(SwipeInfo _info)
    {
        switch (_info.direction)
        {
            case SwipeDir.Up:
                EventUp.Invoke();
                break;
            case SwipeDir.Down:
                EventDown.Invoke();
                break;
            case SwipeDir.Left:
                EventLeft.Invoke();
                break;
            case SwipeDir.Right:
                EventRight.Invoke();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Example: start (100, 200) and end (260, 240) give diff (160, 40); x dominates, 160 is at
    /// least 100 and positive, so EventRight fires. Equal magnitudes go to the vertical branch.
    /// </summary>
    private void HandleSwipe(Vector2 _startPos, Vector2 _endPos)
    {
        // Get diff
        Vector2 diff = _endPos - _startPos;

        // Info
        SwipeInfo info = new SwipeInfo();
        info.start = _startPos;
        info.end = _endPos;
        info.direction = SwipeDir.None;

        // Horizontal
        if (Mathf.Abs(diff.x) > Mathf.Abs(diff.y))
        {
            // Width too small
            if (MinWidth > 0 && Mathf.Abs(diff.x) < MinWidth) { return; }

            // Right
            if (diff.x > 0)
            {
                info.direction = SwipeDir.Right;
            }
            // Left
            else
            {
                info.direction = SwipeDir.Left;
            }
        }
        // Vertical
        else
        {
            // Height too small
            if (MinHeight > 0 && Mathf.Abs(diff.y) < MinHeight) { return; }

            // Up
            if (diff.y > 0)
            {
                info.direction = SwipeDir.Up;
            }
            // Down
            else
            {
                info.direction = SwipeDir.Down;
            }
        }

        // If any swipe, send event
        if (info.direction != SwipeDir.None)
        {
            SendEvent(info);
        }
    }

    // Use this for initialization
    void Start()
    {
        // Deactivating the object also stops Update, so the Escape handling below ends too on
        // devices without touch.
        if (Input.touchSupported == false) { gameObject.SetActive(false); }
    }

    // Update is called once per frame
    void Update()
    {

        // Unity reports the Android back button as Escape, so this covers both.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            EventBackButton.Invoke();
        }

        // No touches
        if (Input.touchCount == 0) { return; }

        // Only the first touch is tracked; other fingers are ignored.
        Touch touch = Input.touches[0];

        switch (touch.phase)
        {
            case TouchPhase.Began:
                swiping = true;
                startPosition = touch.position;
                break;
            case TouchPhase.Moved:
                swiping = false;
                break;
            // The start point comes from the latest Began phase and Moved leaves it alone, so the
            // swipe spans touch-down to lift-off; a Canceled touch fires nothing.
            case TouchPhase.Ended:
                HandleSwipe(startPosition, touch.position);
                break;
        }
    }
}
