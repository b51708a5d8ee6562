/*
 * Returns the given Vector2 with only y replaced; (1, 2) with y 5 gives (1, 5).
 */
using UnityEngine;

public class TanUtil {
	public static Vector2 setVector2PositionY(Vector2 vector, float y) {
		vector.y = y;
		return vector;
	}
}
