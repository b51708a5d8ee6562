/*
 * When a BlockEmpty enters this trigger, stops its body, turns off its gravity and deactivates it;
 * other tags pass untouched.
 */
using UnityEngine;

public class RecycleEmptyBlock : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D other)
	{
		switch (other.tag)
		{
		case "BlockEmpty":
			Rigidbody2D rigidbody = other.GetComponent<Rigidbody2D>();
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = 0f;
			rigidbody.gravityScale = 0;
			other.gameObject.SetActive(false);
			break;
		}
	}
}
