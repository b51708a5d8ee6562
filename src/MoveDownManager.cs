/*
 * While a press is held, a ticker runs. Each addScore call sets the move to its flip speed, plays
 * a sound, places a pooled animation under animParent and adds scoreAddition to the score.
 */
using UnityEngine;
using EZObjectPools;

public class MoveDownManager : MonoBehaviour {
	const string DEACTIVATE_ANIM = "deactivateAnim";
	public TimeTicker addScoreTicker;
	public EZObjectPool animPool;
	public GameObject animParent;
	public Move move;
	public bool isMoveDown;
	public BlockGenerator blockGen;
	public int scoreAddition = 1;

	public void startPress() {
		// Checking isStop keeps a repeated press from restarting a ticker that is already running.
		if(addScoreTicker.isStop) {
			addScoreTicker.start ();
			isMoveDown = true;
		}
	}

	public void stopPress() {
		if (!addScoreTicker.isStop) {
			addScoreTicker.stop ();
			isMoveDown = false;
		}
	}

	public void addScore() {
		// During a stage change the call does nothing, so no score is added.
		if (!blockGen.isStageChange) {
			
			move.speed = move.flipSpeed;

			SoundManager.instance.playEffect ("moveDown");

			GameObject animGO;
			animPool.TryGetNextObject(Vector3.zero, Quaternion.identity, out animGO);
			animGO.transform.parent = animParent.transform;
			animGO.transform.localScale = Vector3.one;

			ScoreManager.instance.increaseScore (scoreAddition);
		}
	}
}
