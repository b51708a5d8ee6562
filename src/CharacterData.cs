using UnityEngine;

/// <summary>
/// The characters in unlock-key order (character0, character1, ...) and the colours of their types.
/// </summary>
public class CharacterData : MonoBehaviour {
	[System.Serializable]
	public struct Info {
		public string characterName;
		public CharacterType type;
		public Sprite sprite;
	}

	public Info[] infos;
	public Color normal;
	public Color unique;
	public Color legend;

	public static CharacterData instance { get; set; }

	void Awake() {
		if (instance == null) {
			instance = GetComponent<CharacterData>();
		}
	}
}
