/*
 * Runs the onTick delegates every tickInterval seconds in a coroutine, after an optional
 * startDelay, for as long as isStop stays false. With tickOnlyGameIdle set, a tick runs only when
 * GameManager reports the idle state. start and stop both check isStop first, so a second start
 * call launches no second coroutine.
 */
using UnityEngine;
using System.Collections;

public class TimeTicker : MonoBehaviour {
	const string TICK = "tick";
	[SerializeField] float tickInterval;
	/// <summary>
	/// The running coroutine holds a wait built from the old interval, so setting a new one
	/// restarts it; this also starts a ticker that was stopped.
	/// </summary>
	public float TickInterval{set{ this.tickInterval = value; this.stop (); this.start ();}}
	[HideInInspector] public bool isStop = true;

	public EventDelegate[] onTick;

	public bool startOnWake;

	public float startDelay;
	public bool tickOnlyGameIdle = true;

	void Start() {
		if(this.startOnWake) {
			this.start();
		}
	}

	IEnumerator tick() {
		WaitForSeconds wait = new WaitForSeconds(this.tickInterval);

		if(!startDelay.Equals (0f)) {
			yield return new WaitForSeconds(this.startDelay);
		}

		while(!this.isStop) {
			if(tickOnlyGameIdle) {
				if(GameManager.instance.isGameStateIdle ()) {
					for(int i=0; i<this.onTick.Length;i++) {
						this.onTick[i].Execute();
					}
				}
			}
			else {
				for(int i=0; i<this.onTick.Length;i++) {
					this.onTick[i].Execute();
				}
			}
			yield return wait;
		}
	}

	public void stop() {
		if(!this.isStop) {
			this.isStop = true;
			StopCoroutine(TICK);
		}
	}

	public void start() {
		if(this.isStop) {
			this.isStop = false;
			this.StartCoroutine(TICK);
		}
	}
}
