/*
 * Closes every window through WindowManager; the result variant then reopens the result window.
 */
using UnityEngine;

public class CreditEventHandler : MonoBehaviour
{
    public void hideCredit()
    {
        WindowManager.instance.hideAll();
    }

    public void hideCreditAndShowResult()
    {
        hideCredit();
        WindowManager.instance.show(WindowManager.RESULT);
    }
}
