/*
 * Restarts every assigned colour tween from its beginning on each call to play.
 */
using UnityEngine;

public class SeaAnim : MonoBehaviour {

	public TweenColor[] seaAnim;

	public void play() {
		for ( int i= 0; i < seaAnim.Length ; i ++ ) {
			seaAnim[i].ResetToBeginning();
			seaAnim[i].PlayForward();
		}
	}
}
