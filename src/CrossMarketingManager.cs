/*
 * Shows a cross-promotion panel. Awake posts a request once per run, and the JSON reply supplies
 * an image URL and a store URL. getTexture loads the image, then enables the buttons and attaches
 * a slide-in tween. Start first hides everything. On the first Start in a process with network
 * access, it either reveals the canvas or lowers a countdown stored in ObscuredPrefs.
 */
using System;
using Boomlagoon.JSON;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class CrossMarketingManager : MonoBehaviour
{
    private const string REQUEST_KEY = "game_id";
    private const string WILL_SHOW_AFTER_RETENSION_KEY = "ShowAfterRetension"; 

    [Header("---------------Go and Talk Wellenor---------------")]
    public int requestValue;
    public string getDataUrl = "http://203.0.113.10/get_url";

    [Header("----------------------------------------------")]
    public UITexture img;
    public GameObject crossCanvas;
    public GameObject buttonX;
    public GameObject buttonCheck;

    private string MarketURL;

    private TweenPosition moveAnim;
    [Range(0, 10)]
    public int willShowAfterRetension = 5;

    private JSONObject json = new JSONObject();

    /// <summary>
    /// Static, so only the first Start in the process runs the countdown logic; later scene loads
    /// skip it.
    /// </summary>
    public static bool checkLogin = false;

    void Awake()
    {
        if (GlobalConstants.isShowedCrossMarketing.Equals(false))
        {
            // The flag is set right after the request starts, so later Awake calls in the same run
            // send nothing.
            StartCoroutine(post());
            GlobalConstants.isShowedCrossMarketing = true;
        }
    }

    System.Collections.IEnumerator post()
    {
        WWWForm form = new WWWForm();
        form.AddField(REQUEST_KEY, requestValue);

        WWW www = new WWW(getDataUrl, form);
        yield return www;

        // On a request error the method only logs, so MarketURL stays null and the buttons stay
        // hidden.
        if (www.error == null)
        {
            // This local variable hides the json field.
            JSONObject json = JSONObject.Parse(www.text);

            StartCoroutine(getTexture(json.GetString("game_img")));
            MarketURL = json.GetString("game_android_url");
        }
        else
        {
            Debug.LogError("WWW Error: " + www.error);
        }

    }

    System.Collections.IEnumerator getTexture(string link)
    {
        WWW www = new WWW(link);
        yield return www;
        if (www.error == null)
        {
            img.mainTexture = www.texture;
            buttonX.SetActive(true);
            buttonCheck.SetActive(true);
            addAnim();
        }
        else
        {
            yield return null;
        }
        www.Dispose();
    }

    void addAnim()
    {
        moveAnim = crossCanvas.AddComponent<TweenPosition>();
        moveAnim.duration = 0.5f;
        // The canvas slides in from x = 3000 over 0.5 s after a 2 s delay.
        moveAnim.from = new Vector3(3000f, 0, 0);
        moveAnim.delay = 2f;

    }

    void Start()
    {
        hideCanvasBeforeCrossMarketingReady();

        if (checkLogin == false)
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                // The countdown starts at willShowAfterRetension. With the default of 5, five
                // launches lower it from 5 to 0, and the sixth launch shows the canvas. Nothing
                // shown here raises the countdown again, so every later online launch shows it.
                if (getwillShowAfterRetensionPref() <= 0)
                {
                    crossCanvas.gameObject.SetActive(true);
                }
                else
                {
                    decreaseShowAfterRetensionPref();
                }
            }
            
            checkLogin = true;
        }
    }

    private void hideCanvasBeforeCrossMarketingReady()
    {
        crossCanvas.gameObject.SetActive(false);
        buttonX.SetActive(false);
        buttonCheck.SetActive(false);
    }
	public void goMarket()
	{
		Application.OpenURL(MarketURL);
    }

	public void quit()
	{
        // Clearing the delay makes the reverse slide start at once. The canvas is deactivated 3 s
        // later, after the 0.5 s tween has finished.
        moveAnim.delay = 0f;
        moveAnim.PlayReverse();
	    Invoke("deactivate" , 3f);
    }

    void deactivate()
    {
        crossCanvas.SetActive(false);
    }

    /// <summary>
    /// Writes the default count the first time the key is read, so the read after it always finds a
    /// value.
    /// </summary>
    private int getwillShowAfterRetensionPref()
    {
        if (ObscuredPrefs.HasKey(WILL_SHOW_AFTER_RETENSION_KEY).Equals(false))
        {
            ObscuredPrefs.SetInt(WILL_SHOW_AFTER_RETENSION_KEY , willShowAfterRetension);
        }

        return ObscuredPrefs.GetInt(WILL_SHOW_AFTER_RETENSION_KEY);
    }

    private void decreaseShowAfterRetensionPref()
    {
        if (ObscuredPrefs.HasKey(WILL_SHOW_AFTER_RETENSION_KEY).Equals(false))
        {
            ObscuredPrefs.SetInt(WILL_SHOW_AFTER_RETENSION_KEY, willShowAfterRetension);
        }

        var originalValue = ObscuredPrefs.GetInt(WILL_SHOW_AFTER_RETENSION_KEY);
        var changeValue = originalValue - 1;

        ObscuredPrefs.SetInt(WILL_SHOW_AFTER_RETENSION_KEY, changeValue);
    }
}
