/*
 * Counts down from startValue, subtracting timeChangedUnit on each tick of a TimeTicker added in
 * Start, so the defaults take 60 / 0.05 = 1200 ticks to reach zero. pause stops the ticker, start
 * resumes it, and reset only restores currentTime.
 */
using UnityEngine;

public class CountDown : MonoBehaviour {
    public UILabel label;
    public QbRollingNumberFloat rollingNumber;
	public bool labelUpdate = true;
    public float startValue = 60f;
    public float timeChangedUnit = 0.05f;
    public float zero = 0;
    public EventDelegate onTouchZero;
 
	public float currentTime;
	private TimeTicker timeTicker;

	private bool isPause = false;

	void Start () {
 
		currentTime = startValue;

		//initialize TimeTicker
		timeTicker = gameObject.AddComponent<TimeTicker>();
		timeTicker.onTick = new EventDelegate[]{new EventDelegate(this, "count")};
		timeTicker.TickInterval = timeChangedUnit;
		timeTicker.start ();
	}

	void count(){
		if (!isPause) {
			currentTime -= timeChangedUnit;
			if (labelUpdate) {
				
				// At or below zero the label shows zero and onTouchZero runs again on every tick
				// until paused; with labelUpdate off, neither happens.
				if (currentTime <= zero) {
					label.text = " 0.00";
					if (onTouchZero != null) {
						onTouchZero.Execute ();
					}
				} else if (currentTime > zero) {
					rollingNumber.MoveToTime (0, currentTime);
				}
			}
		}
	}

	public CountDown start() {
		isPause = false;
		timeTicker.start ();
		return this;
	}
	
	public CountDown reset() {
		currentTime = startValue;
		return this;
	}
	
	public CountDown pause() {
		isPause = true;
		timeTicker.stop ();
		return this;
	}
}
