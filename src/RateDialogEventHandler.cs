/*
 * Rate dialog buttons. goToRate runs onBeforeGoToRate, opens androidUrl and then goes through
 * cancel, so the dialog closes and onCancel also fires after rating.
 */
using UnityEngine;

public class RateDialogEventHandler : MonoBehaviour {
	public DialogManager dialogManager;
	public EventDelegate onBeforeGoToRate;
    public EventDelegate onCancel;

    public string androidUrl = "market://details?id=com.example.nameHere";
	public string iosUrl = "itms-apps://itunes.com/apps/nameHere";
	
	
	public void goToRate(){
		if (onBeforeGoToRate != null) {
			onBeforeGoToRate.Execute();
		}
		Application.OpenURL (androidUrl);
		cancel ();
	}
	public void cancel(){
		dialogManager.hide ();
        if (onCancel != null)
        {
            onCancel.Execute();
        }
	}
}
