using UnityEngine;

public class ApplicationConfig : MonoBehaviour {

    // Target frame : 높은 프레임이 성능 향상은 있지만 발열이 굉장히 심함
    public int targetFrame;   

	/// <summary>
	/// Applied once at start; a higher frame rate runs hotter on device.
	/// </summary>
	void Start () {
        Application.targetFrameRate = targetFrame;
	}
}
