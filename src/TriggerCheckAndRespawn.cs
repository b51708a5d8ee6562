using UnityEngine;

/// <summary>
/// Moves the parent of any entering collider with the matching tag to x = respawnPosX, keeping its
/// local y.
/// </summary>
public class TriggerCheckAndRespawn : MonoBehaviour {
	public string tag;
	public float respawnPosX;

	void OnTriggerEnter2D(Collider2D other) {
		if(other.CompareTag (tag)) {
			other.transform.parent.localPosition = new Vector2(respawnPosX, other.transform.parent.localPosition.y);
		}
	}
}
