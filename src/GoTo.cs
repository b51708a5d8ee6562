using UnityEngine;

public class GoTo : MonoBehaviour {
	public string targetScene;
	public bool goOnStart = true;

	/// <summary>
	/// Loads targetScene as soon as this object starts, when goOnStart is set.
	/// </summary>
	void Start () {
		if (goOnStart) Application.LoadLevel (targetScene);
	}
}
