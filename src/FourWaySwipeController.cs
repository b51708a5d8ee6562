/*******************************************************************
 * Desc : Check four way swipe and notice to event listeners.
 *        event listeners are like button onClick method
 *        Another scripts can attach for using event.
 ********************************************************************/
using UnityEngine;

public class FourWaySwipeController : MonoBehaviour {
    public EventDelegate onLeftToRightSwipe;
    public EventDelegate onRightToLeftSwipe;
    public EventDelegate onDownToUpSwipe;
    public EventDelegate onUpToDownSwipe;

    public EventDelegate onFingerDown;
    public EventDelegate onFingerUp;

    /// <summary>
    /// A gesture is a swipe only if it ends within maxSwipeTime seconds of its Began phase and
    /// travels more than minSwipeDist in screen pixels.
    /// </summary>
    public float maxSwipeTime = 0.5f;
    public float minSwipeDist = 50;
    
	/// <summary>
	/// Set on Began and cleared on Canceled, so a cancelled gesture never fires a swipe event.
	/// </summary>
	private bool isSwipe = false;

	private float fingerStartTime = 0.0f;

    private float gestureTime = 0;
    private float gestureDist = 0;

    private Vector2 fingerStartPos = Vector2.zero;
    private Vector2 direction = Vector2.zero;
    private Vector2 swipeType = Vector2.zero;

	void Update () {

        // To support android and editor environment.
        if (Input.touchCount > 0) {

            Touch[] touches = Input.touches;

            // For various touch support.(Multi-touch...)
            for (int i = 0; i < touches.Length; ++i) {
                // All touches share one start time and position, so with several fingers the
                // latest Began overwrites the earlier start.
                handleTouchInput(touches[i].position, touches[i].phase);
            }
        }

        // The mouse is read only when there are no touches. Held-button frames arrive as Moved,
        // which handleTouchInput ignores, so only the press and the release count.
        if (Input.touchCount.Equals(0)) {
            if (Input.GetMouseButtonDown(0)) { handleTouchInput(Input.mousePosition, TouchPhase.Began); }
            if (Input.GetMouseButton(0)) { handleTouchInput(Input.mousePosition, TouchPhase.Moved); }
            if (Input.GetMouseButtonUp(0)) { handleTouchInput(Input.mousePosition, TouchPhase.Ended); }
        }
	}

    private void handleTouchInput(Vector2 position, TouchPhase touchPhase) {

        switch (touchPhase) {

        case (TouchPhase.Began):
            isSwipe = true;
            fingerStartTime = Time.time;
            fingerStartPos = position;
            break;
            
        case (TouchPhase.Stationary):
            // A touch reports Stationary on each frame it stays still, so onFingerDown can fire
            // many times. The mouse path never produces this phase.
            onFingerDown.Execute();
            break;

        case (TouchPhase.Canceled):
            isSwipe = false;
            onFingerUp.Execute();
            break;

        case (TouchPhase.Ended):
            // The swipe is evaluated before onFingerUp, so swipe listeners run before finger-up
            // listeners.
            calculateSwipeDirection(position);
            onFingerUp.Execute();
            break;
        }
    }

    private void calculateSwipeDirection(Vector2 position) {

        // It means finger easing time
        gestureTime = Time.time - fingerStartTime;
        gestureDist = (position - fingerStartPos).magnitude;

        if (isSwipeOccure()) {
            calculateDirection(position);
            throwSwipeEvent();
        }
    }

    private bool isSwipeOccure() {
        return (isSwipe && gestureTime < maxSwipeTime && gestureDist > minSwipeDist) ? true : false;
    }

    private void calculateDirection(Vector2 position) {
        direction = position - fingerStartPos;
        swipeType = Vector2.zero;

        // The larger axis wins, and a tie counts as vertical. Example: a drag of (80, -30) gives
        // swipeType (1, 0), a left-to-right swipe.
        if (isHorizontalSwipe()) {
            swipeType = Vector2.right * Mathf.Sign(direction.x);
        } else {
            swipeType = Vector2.up * Mathf.Sign(direction.y);
        }
    }

    private bool isHorizontalSwipe() {
        return (TanMath.Abs(direction.x) > TanMath.Abs(direction.y)) ? true : false;
    }
	
    private void throwSwipeEvent() {
        // Mathf.Sign never returns zero, so swipeType always has exactly one nonzero axis and
        // exactly one of the four swipe events fires.
        if (!swipeType.x.Equals(0f)) {
            if (swipeType.x > 0f) {
                onLeftToRightSwipe.Execute();

            } else {
                onRightToLeftSwipe.Execute();
            }
        }

        if (!swipeType.y.Equals(0f)) {
            if (swipeType.y > 0f) {
                onDownToUpSwipe.Execute();

            } else {
                onUpToDownSwipe.Execute();
            }
        }
    }
}
