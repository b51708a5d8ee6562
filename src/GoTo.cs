using UnityEngine;

public class GoTo : MonoBehaviour {
	public string targetScene;
	public bool goOnStart = true;

	/// <summary>
	/// Loads targetScene as soon as this object starts.
	/// </summary>
	void Start () {
		Application.LoadLevel (targetScene);
	}
}
