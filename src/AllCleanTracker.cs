/*
 * Keeps a grid of the blocks on the board, one array per row with one slot per spawn position, and
 * checks whether any empty cell still has two blocks of the same kind facing it. Callers fill the
 * newest row with add, close it with commit, clear slots with remove and ask isAllClean. Start
 * must run first, since it sizes the rows and creates the first one.
 */
using UnityEngine;
using System.Collections.Generic;

public class AllCleanTracker : MonoBehaviour {
	/// <summary>
	/// A slot whose tag is null or empty counts as vacant, and a default slot also has instanceID
	/// 0.
	/// </summary>
	public struct blockInfo
	{
		public Transform transform;
		public int instanceID;
		public string tag;
	}
	/// <summary>
	/// Index 0 is the oldest row, and the last element is the row that add writes into.
	/// </summary>
	List<blockInfo[]> blockTrackData = new List<blockInfo[]>();
	int col;

	void Start(){
		// Row width equals the number of spawn positions on the BlockGenerator of the object
		// tagged BlockManager.
		col = GameObject.FindGameObjectWithTag ("BlockManager").GetComponent<BlockGenerator> ().spawnPos.Length;
		blockTrackData.Add (new blockInfo[col]);
	}

	/// <summary>
	/// Writes only into the newest row, so index must be below col.
	/// </summary>
	public void add(int index, int instanceID, string tag, Transform transform){
		blockTrackData [blockTrackData.Count - 1] [index].instanceID = instanceID;
		blockTrackData [blockTrackData.Count - 1] [index].tag = tag;
		blockTrackData [blockTrackData.Count - 1] [index].transform = transform;
	}

	public void commit(){
		blockTrackData.Add (new blockInfo[col]);
		// The new row is added before trimming, so the trim never removes it and only drops older
		// rows.
		cleanEmptyOldRow ();
	}

	/// <summary>
	/// Drops vacant rows from the old end until it reaches a row with any tag or only one row is
	/// left. A vacant row behind a filled one stays.
	/// </summary>
	public void cleanEmptyOldRow(){
		while (blockTrackData.Count > 1) {
			bool isCleanEmptyOldRow = true;
			for (int i = 0; i < col; i++) {
				if (!string.IsNullOrEmpty (blockTrackData [0] [i].tag)) {
					isCleanEmptyOldRow = false;
				}
			}
			if (isCleanEmptyOldRow) {
				blockTrackData.RemoveAt (0);
			} else {
				break;
			}
		}
	}

	public void remove(int instanceID){
		int[] index = indexOf (instanceID);
		// A default struct has no tag, so the slot reads as vacant and its row can be trimmed at a
		// later commit.
		blockTrackData [index [0]] [index [1]] = new blockInfo ();
	}

	/// <summary>
	/// Returns {row, column} of the first match, scanning the oldest row first, or {-1, -1} when
	/// nothing matches.
	/// </summary>
	int[] indexOf(int instanceID){
		int [] index = new int[2];
		index [0] = index [1] = -1;
		for (int j = 0; j < blockTrackData.Count; j++) {
			for (int i = 0; i < blockTrackData[0].Length; i++) {
				if (blockTrackData [j] [i].instanceID.Equals (instanceID)) {
					index [0] = j;
					index [1] = i;
					return index;
				}
			}
		}
		return index;
	}

	/// <summary>
	/// For each BlockEmpty cell, takes the nearest real block tag in each of the four directions
	/// along its row and column, skipping vacant and BlockEmpty cells. It returns false as soon as
	/// two of these share a kind. Example: BlockTwo in the next row and BlockTwo to the left give
	/// point[1] = 2, so the result is false.
	/// </summary>
	public bool isAllClean(){
		for (int j = 0; j < blockTrackData.Count; j++) {
			for (int i = 0; i < blockTrackData[0].Length; i++) {
				if (!string.IsNullOrEmpty (blockTrackData [j] [i].tag) && blockTrackData [j] [i].tag.Equals ("BlockEmpty")) {
					string[] tags = new string[4];

					for(int k = j + 1 ; k < blockTrackData.Count ; k++){
						if (!string.IsNullOrEmpty (blockTrackData [k] [i].tag) && !blockTrackData [k] [i].tag.Equals ("BlockEmpty")) {
							tags[0] = blockTrackData[k][i].tag;
							break;
						}
					}
					for(int k = j - 1 ; k > -1 ; k--){
						if (!string.IsNullOrEmpty (blockTrackData [k] [i].tag) && !blockTrackData [k] [i].tag.Equals ("BlockEmpty")) {
							tags[1] = blockTrackData[k][i].tag;
							break;
						}
					}
					for(int k = i + 1 ; k < blockTrackData[0].Length ; k++){
						if (!string.IsNullOrEmpty (blockTrackData [j] [k].tag) && !blockTrackData [j] [k].tag.Equals ("BlockEmpty")) {
							tags[2] = blockTrackData[j][k].tag;
							break;
						}
					}
					for(int k = i - 1 ; k > -1 ; k--){
						if (!string.IsNullOrEmpty (blockTrackData [j] [k].tag) && !blockTrackData [j] [k].tag.Equals ("BlockEmpty")) {
							tags[3] = blockTrackData[j][k].tag;
							break;
						}
					}

					// Slots 0 to 4 count BlockOne to BlockFive, and null or other tags match no
					// case.
					int[] point = new int[PoPongBreaker.KIND_OF_BLOCK];
					for(int k = 0 ; k < tags.Length ; k++){
						switch(tags[k]){
						case "BlockOne":
							point[0]++;
							break;
						case "BlockTwo":
							point[1]++;
							break;
						case "BlockThree":
							point[2]++;
							break;
						case "BlockFour":
							point[3]++;
							break;
						case "BlockFive":
							point[4]++;
							break;
						}
					}

					for(int k = 0 ; k < point.Length ; k++){
						if(point[k] >= 2){
							return false;
						}
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Leaves one fresh row so that add still has a row to write into.
	/// </summary>
	public void reset(){
		blockTrackData.Clear ();
		blockTrackData.Add (new blockInfo[col]);
	}

	public void testIsAllClean(){
		Debug.Log ("isAllClean : " + isAllClean ());
	}

	/// <summary>
	/// Makes scaled game time run at twice normal speed.
	/// </summary>
	public void upTimeScale(){
		Time.timeScale = 2;
	}

	public void display(){
		Debug.Log ("----------------------------------------------------------");
		for (int j = 0; j < blockTrackData.Count; j++) {
			for (int i = 0; i < blockTrackData[0].Length; i++) {
				Debug.Log ("array " + j + " " + i + " : tag=" + blockTrackData[j][i].tag + " id=" + blockTrackData[j][i].instanceID);
			}
		}
		Debug.Log ("----------------------------------------------------------");
	}
}
