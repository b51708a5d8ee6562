/*
 * Static math helpers: absolute values returned as float, picking the nearer of two points, and
 * arrays of random integers drawn from Random.Range with or without repeats.
 */
using UnityEngine;

public class TanMath {
	public static float Abs (float number) {
		if(number<0f) {
			return -number;
		}else if(number>0f) {
			return number;
		}
		return 0.0f;
	}

	public static float Abs(int number) {
		if(number < 0) {
			return -number;
		}else if( number>0 ) {
			return number;
		}
		return 0.0f;
	}

	public static Vector2 whichOneIsNearer(Vector2 a, Vector2 b, Vector2 pivot) {
		float distA = Vector2.Distance (a, pivot);
		float distB = Vector2.Distance (b, pivot);
		// On a tie the distances are equal and b is returned.
		if(distA < distB) {
			return a;
		}else {
			return b;
		}
	}

	public static int[] randomUniqueValues(int min, int max, int numberOfNumber) {
		int[] values = new int[numberOfNumber];
		int value;
		int count = 0;
		bool overlap = false;

		// When the count equals the span max - min, every value in [min, max) is needed, so the
		// range is filled in order; for example min 2, max 5, count 3 gives 2, 3, 4.
		if( (max - min).Equals(numberOfNumber) ) {
			for(int i=0;i<numberOfNumber;i++) {
				values[i] = min + i;
			}
			return values;
		}
		
		// Draws until it finds a value not yet stored; numberOfNumber must not exceed max - min,
		// or no unused value remains and the loop keeps drawing.
		while(true) {
			// The integer overload of Random.Range excludes max.
			value = Random.Range(min, max);
			for(int i=0;i<count;i++) {
				if(value.Equals(values[i]) && !count.Equals(0)) {
					overlap = true;
					break;
				}
			}
			if(!overlap) {
				values[count] = value;
				count++;
				if (numberOfNumber.Equals(count)) break;
			}
			overlap = false;
		}

		return values;
	}

	public static int[] randomValues(int min, int max, int numberOfNumber) {
		int[] values = new int[numberOfNumber];
		
		for(int i=0;i<values.Length;i++) {
			values[i] = Random.Range(min, max);
		}
		return values;
	}
}
