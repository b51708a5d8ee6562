/// <summary>
/// Enum of three animation states: none, squash and stretch.
/// </summary>
public enum AnimState {
	NONE,
	SQUASH,
	STRETCH
}
