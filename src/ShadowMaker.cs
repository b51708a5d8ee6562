/*
 * Sets its sprite from the selected character's data. Every checkInterval seconds it places
 * shadowTrans under thisTrans, on the first Collision-layer surface found by a downward ray.
 */
using UnityEngine;
using System.Collections;

public class ShadowMaker : MonoBehaviour {

	public Transform thisTrans;
	public Transform shadowTrans;

	private LayerMask layerMask;

	public float checkInterval = 0.05f;
    
	void Start() {

		layerMask = LayerMask.GetMask ("Collision");

		StartCoroutine ("setShadowPosition");

		CharacterData data = CharacterData.instance;

		int characterOrder = PrefManager.instance.getIntValue ("currentCharacter");
		Sprite sprite = data.infos [characterOrder].sprite;
		GetComponent<SpriteRenderer> ().sprite = sprite;
	}

	IEnumerator setShadowPosition() {
		WaitForSeconds wait = new WaitForSeconds (checkInterval);

		while (true) {
			Vector2 origin = new Vector2 (thisTrans.position.x, thisTrans.position.y - 2.4f);
			RaycastHit2D hit = Physics2D.Raycast (origin, Vector2.down, 200.0f, layerMask);
			// If the ray misses, hit.point is zero and the shadow sits at y 2.3.
			shadowTrans.position = new Vector2 (thisTrans.position.x, hit.point.y + 2.3f);
			yield return wait;
		}
	}
}
