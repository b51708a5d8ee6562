/*
 * Holds touch event delegates and checks the touch count every frame in Update.
 */
using UnityEngine;

public class TouchPositionDispatcher : MonoBehaviour {
    public EventDelegate[] onTouch;

    void Update () {

        if (Input.touchCount > 0) {
            Touch[] touches = Input.touches;
        }
        if (Input.touchCount.Equals(0)) {

        }
	}
}
