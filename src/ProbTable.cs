using UnityEngine;

/// <summary>
/// Rows of weights; getRandomId draws an index of the first row whose maxValue is at least the
/// given value, or of the last row when none is.
/// </summary>
public class ProbTable : MonoBehaviour {
	[System.Serializable]
	public struct Row {
		public float maxValue;
		public float[] probs;
	}

	public Row[] rows;

	public int getRandomId(float value) {
		Row row = rows[rows.Length - 1];
		for (int i = 0; i < rows.Length; i++) {
			if (rows[i].maxValue >= value) {
				row = rows[i];
				break;
			}
		}

		float total = 0f;
		for (int i = 0; i < row.probs.Length; i++) {
			total += row.probs[i];
		}

		// An index is drawn with a chance of its weight over the row's total.
		float pick = Random.Range(0f, total);
		for (int i = 0; i < row.probs.Length; i++) {
			if (row.probs[i] > 0f && pick <= row.probs[i]) {
				return i;
			}
			pick -= row.probs[i];
		}
		return row.probs.Length - 1;
	}
}
