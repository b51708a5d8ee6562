/// <summary>
/// Kept for the whole run: playTime counts the games started.
/// </summary>
public class StaticData {
	public static int playTime = 0;
}
