/// <summary>
/// Two game states held as plain enum values: idle or paused.
/// </summary>
public enum GameState {
	IDLE,
	PAUSE
}
