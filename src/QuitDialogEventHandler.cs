/*
 * Quit dialog buttons: quitGame runs the optional onBeforeQuit hook and then exits the app, while
 * cancel first hides the dialog and then runs onCancel if it is set.
 */
using UnityEngine;

public class QuitDialogEventHandler : MonoBehaviour {
	public DialogManager dialogManager;
    public EventDelegate onBeforeQuit;
    public EventDelegate onCancel;

	public void quitGame(){
        if (onBeforeQuit != null)
        {
            onBeforeQuit.Execute();
        }
        Application.Quit ();
	}
    public void cancel()
    {
        dialogManager.hide();
        if (onCancel != null)
        {
            onCancel.Execute();
        }
	}
}
