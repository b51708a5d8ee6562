/*
 * Catches blocks entering this trigger, stops their motion and gravity, puts them back on their
 * raycast layer and deactivates them. Coloured block tags go back to Collision and BlockEmpty to
 * CollisionTwo, undoing the Default layer set when a block is launched, so a reused block can be
 * found by rays again.
 */
using UnityEngine;

public class RecycleObject : MonoBehaviour {

	int collisionLayer;
	int collisionLayerTwo;

	// Use this for initialization
	void Start () {
		collisionLayer = LayerMask.NameToLayer("Collision");
		collisionLayerTwo = LayerMask.NameToLayer("CollisionTwo");
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		// Tags not listed here are ignored.
		switch (other.tag)
		{
		case "BlockOne":
			recycleObject(other.gameObject);
			break;
		case "BlockTwo":
			recycleObject(other.gameObject);
			break;
		case "BlockThree":
			recycleObject(other.gameObject);
			break;
		case "BlockFour":
				recycleObject(other.gameObject);
			break;
		case "BlockFive":
				recycleObject(other.gameObject);
			break;
		case "BlockEmpty":
			recycleObjectCollisionTwo(other.gameObject);
			break;
		}
	}

	private void recycleObject(GameObject obj)
	{
		Rigidbody2D rigidbody = obj.GetComponent<Rigidbody2D>();
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = 0f;
		rigidbody.gravityScale = 0;
		obj.layer = collisionLayer;
		obj.SetActive(false);
	}

	private void recycleObjectCollisionTwo(GameObject obj)
	{
		Rigidbody2D rigidbody = obj.GetComponent<Rigidbody2D>();
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = 0f;
		rigidbody.gravityScale = 0;
		obj.layer = collisionLayerTwo;
		obj.SetActive(false);
	}
}
