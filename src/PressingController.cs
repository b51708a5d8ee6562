/*
 * Repeats an event while a finger is held. A coroutine ticks every TICK seconds, adds TICK plus
 * accelerateEvent to a counter, and fires throwEventTo and onThrow when the finger is down and the
 * counter has reached eventThrowInterval. fingerDown and fingerUp set the held flag; start and
 * stop run the coroutine by name.
 */
using UnityEngine;
using System.Collections;

public class PressingController : MonoBehaviour {
    private const float TICK = 0.01f;
    private const string THROW_PRESS_EVENT = "throwPressEvent";

    public EventDelegate throwEventTo;
    public EventDelegate onThrow;

    public float eventThrowInterval = 0.2f;

    [Header("---------------------- Accelerating input event ----------------------")]
    [Tooltip("If want Accelerating input event then set above zero")]
    [Range(0, 1)]
    public float accelerateEvent = 0f;
    public float accelerateAfter = 6f;

    public bool startOnWake = true;

    private bool isFingerDown = false;
    private WaitForSeconds wait;

    private float acceleratedThrowInterval;
    private float timeCounter;
	void Start () {
        if (startOnWake) {
            start();
        }
        acceleratedThrowInterval = eventThrowInterval;
    }

    private IEnumerator throwPressEvent() {
        wait = new WaitForSeconds(TICK);

        while (true) {
            if (isFingerDown && timeCounter >= eventThrowInterval) {
                throwEventTo.Execute();
                onThrow.Execute();
                timeCounter = 0f;
            }
            // The counter keeps growing while the finger is up, so without acceleration the first
            // repeat after a press can fire on the next tick.
            timeCounter = timeCounter + TICK + accelerateEvent;
            yield return wait;
        }
    }

    public void fingerDown() {
        if (accelerateEvent > 0f) {
            throwEventTo.Execute();
            onThrow.Execute();
            // One event fires at once, then the negative start delays repeats. With
            // accelerateAfter 6 and accelerateEvent 0.09, the counter gains 0.1 per tick and takes
            // 62 ticks to reach 0.2.
            timeCounter = -accelerateAfter;
        }
        isFingerDown = true;
        acceleratedThrowInterval = eventThrowInterval;
    }

    public void fingerUp() {
        isFingerDown = false;
    }

    public void start() {
        StartCoroutine(THROW_PRESS_EVENT);
    }

    public void stop() {
        StopCoroutine(THROW_PRESS_EVENT);
    }
}
