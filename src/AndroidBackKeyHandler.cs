/*
 * On Android only, runs onPress on the frame the back button, which Unity reports as Escape, goes
 * down.
 */
using UnityEngine;

public class AndroidBackKeyHandler : MonoBehaviour
{
	public EventDelegate onPress;
    void Update ()
    {
        if (Application.platform.Equals(RuntimePlatform.Android) && Input.GetKeyDown(KeyCode.Escape))
        {	
          onPress.Execute();
        }
    }
}
