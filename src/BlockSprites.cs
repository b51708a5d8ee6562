/*
 * Holds a table of sprites, one array per row, that can be filled in the Inspector.
 */
using UnityEngine;

public class BlockSprites : MonoBehaviour {

	[System.Serializable]
	public struct rowBlock{
		public Sprite[] blockSprites;
	}
	public rowBlock[] blockSet;

}
