using UnityEngine;

/// <summary>
/// Casts one short ray outward from the middle of each side of the character's box on the
/// Collision layer and remembers which sides something touches.
/// </summary>
public class FourWayBoundDetector : MonoBehaviour {
	public float halfWidth = 0.48f;
	public float halfHeight = 0.63f;
	public float distance = 0.1f;

	private bool isTop;
	private bool isBottom;
	private bool isRight;
	private bool isLeft;

	public void castRay() {
		int layerMask = LayerMask.GetMask("Collision");
		Vector2 center = transform.position;

		isTop = Physics2D.Raycast(new Vector2(center.x, center.y + halfHeight), Vector2.up, distance, layerMask).collider != null;
		isBottom = Physics2D.Raycast(new Vector2(center.x, center.y - halfHeight), Vector2.down, distance, layerMask).collider != null;
		isRight = Physics2D.Raycast(new Vector2(center.x + halfWidth, center.y), Vector2.right, distance, layerMask).collider != null;
		isLeft = Physics2D.Raycast(new Vector2(center.x - halfWidth, center.y), Vector2.left, distance, layerMask).collider != null;
	}

	public bool isSomethingExistOnTop() {
		return isTop;
	}

	public bool isSomethingExistOnBottom() {
		return isBottom;
	}

	public bool isSomethingExistOnRight() {
		return isRight;
	}

	public bool isSomethingExistOnLeft() {
		return isLeft;
	}
}
