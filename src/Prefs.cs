/// <summary>
/// A pref that PrefManager declares and seeds with initValue when it is missing.
/// </summary>
[System.Serializable]
public struct Prefs {
	public string name;
	public bool isLongType;
	public long initValue;
}
