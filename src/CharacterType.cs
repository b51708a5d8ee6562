/// <summary>
/// The type of a character, stored in CharacterData.Info: normal, unique or legend.
/// </summary>
public enum CharacterType {
	NORMAL,
	UNIQUE,
	LEGEND
}
