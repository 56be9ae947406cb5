/*
 * Turns drag motion into one of four swipe directions and raises OnSlideDone at most once per
 * drag. A click reports Up. Deltas are summed from a zero start until they pass a distance
 * threshold, then the direction is picked against two slightly tilted axes.
 */
using UnityEngine;

public class SlidePanel : MonoBehaviour
{
    public enum SlideDirection {
        Left,
        Right,
        Up,
        Down
    }
                
    public float dragLength = 0;

    bool isDragStarted = false;
    Vector2 dragStartPos;
    Vector2 dragCurrentPos;

    Vector2 rotatedUp = new Vector2(0.16f, 1).normalized;
    Vector2 rotatedRight = new Vector2(1f, 0.16f).normalized;

    public event System.Action<SlideDirection> OnSlideDone;

	// Use this for initialization
	void Start () {
        // The threshold is squared so OnDrag can compare it with sqrMagnitude. With integer
        // division, a 1400-pixel-wide screen gives 1400 / 14 = 100, so a drag must exceed 100
        // pixels.
        dragLength = Mathf.Pow(Screen.width / 14, 2);         
	}

    void OnDragStart()
    {
        isDragStarted = true;

        dragCurrentPos = dragStartPos = Vector2.zero;
    }

    void OnClick()
    {
        isDragStarted = false;

        if (OnSlideDone != null)
        {
            OnSlideDone(SlideDirection.Up);
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (!isDragStarted) {
            return;
        }

        dragCurrentPos += delta;

        if ((dragStartPos - dragCurrentPos).sqrMagnitude > dragLength)
        {
            isDragStarted = false;

            SlideDirection swipeDir = SlideDirection.Up;
            float dot = Vector2.Dot(rotatedUp, dragCurrentPos.normalized);
            // A dot product above 0.5 means the drag lies within about 60 degrees of the tilted up
            // axis. A drag of (0, -100) gives about -0.99 and reports Down. A drag that matches
            // neither axis falls through to Left.
            if (dot > 0.5f)
                swipeDir = SlideDirection.Up;
            else if (dot < -0.5f)
                swipeDir = SlideDirection.Down;
            else
            {
                dot = Vector2.Dot(rotatedRight, dragCurrentPos.normalized);
                swipeDir = (dot > 0.5f) ? SlideDirection.Right : SlideDirection.Left;
            }

            if (OnSlideDone != null)
            {
                OnSlideDone(swipeDir);
            }
        }
    }
}
