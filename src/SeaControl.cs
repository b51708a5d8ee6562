/*
 * Glides the object's local position toward a target at speed units per second; moveUp and
 * moveDown move the target from the current position and clamp it to maxPosY and initPosY.
 */
using UnityEngine;

public class SeaControl : MonoBehaviour {

	public float speed;
	public float moveUpAmount;
	public float moveDownAmount;

	public float initPosY;
	public float maxPosY;

	Transform thisTrans;
	Vector2 target;
	// Use this for initialization
	void Start () {
		thisTrans = transform;
		target = thisTrans.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
		thisTrans.localPosition = Vector2.MoveTowards(thisTrans.localPosition, target, speed * Time.deltaTime);
	}

	public void moveUp() {
		// Example: y 4.5, moveUpAmount 1, maxPosY 5 gives a target of 5; because each step starts
		// from the current position, two quick calls do not add up.
		if ( thisTrans.localPosition.y + moveUpAmount >= maxPosY ) {
			target = new Vector2(thisTrans.localPosition.x, maxPosY);
		} else {
			target = new Vector2(thisTrans.localPosition.x, thisTrans.localPosition.y + moveUpAmount);
		}
	}

	public void moveDown() {
		if ( thisTrans.localPosition.y - moveDownAmount <= initPosY ) {
			target = new Vector2(thisTrans.localPosition.x, initPosY);
		} else {
			target = new Vector2(thisTrans.localPosition.x, thisTrans.localPosition.y - moveDownAmount);
		}
	}
}
