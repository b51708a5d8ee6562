using UnityEngine;

public class AndroidBackKeyHandler : MonoBehaviour
{
	public EventDelegate onPress;
    void Update ()
    {
        // GetKey is true every frame while held, so onPress runs repeatedly.
        if (Application.platform.Equals(RuntimePlatform.Android) && Input.GetKey(KeyCode.Escape))
        {	
          onPress.Execute();
        }
    }
}
