/*
 * Holds one GameObject per window, keyed by the integer IDs 1 to 9, and lets other code show, hide
 * or check a window by ID through the static instance set in Awake. show hides every window first,
 * so at most one of them is active afterward. hideAll skips unassigned fields, while show, hide
 * and isShowing use the field for the given ID without a null check. An unknown ID does nothing in
 * hide, returns false from isShowing, and in show leaves all windows closed because hiding has
 * already happened.
 */
using UnityEngine;

public class WindowManager : MonoBehaviour {
	public const int TUTORIAL = 1;
	public const int CONTINUE = 2;
	public const int RESULT = 3;
	public const int PAUSE = 4;
	public const int CREDIT = 5;
	public const int NEXT_STAGE = 6;
	public const int STORE = 7;
	public const int LIFE = 8;
	public const int CENSORED = 9;

	/// <summary>
	/// Set by the first WindowManager to wake; any later one leaves it unchanged.
	/// </summary>
	public static WindowManager instance { get; set; }

	public GameObject tutorialWindow;
	public GameObject continueWindow;
	public GameObject resultWindow;
	public GameObject pauseWindow;
	public GameObject creditWindow;
	public GameObject nextStageWindow;
	public GameObject storeWindow;
	public GameObject lifeWindow;
	public GameObject censoredWindow;

	void Awake() {
		if(instance == null) {
			// GetComponent here returns this same component.
			instance = GetComponent<WindowManager>();
		}
	}

	public void show(int windowId) {
		// Hiding first means show(PAUSE), for example, replaces whatever window was open instead
		// of stacking on it.
		hideAll ();

		switch(windowId) {
		case TUTORIAL:
			tutorialWindow.SetActive(true);
			break;
		case CONTINUE:
			continueWindow.SetActive(true);
			break;
		case RESULT:
			resultWindow.SetActive(true);
			break;
		case PAUSE:
			pauseWindow.SetActive(true);
			break;
		case CREDIT:
			creditWindow.SetActive(true);
			break;
		case NEXT_STAGE:
			nextStageWindow.SetActive(true);
			break;
		case STORE:
			storeWindow.SetActive(true);
			break;
		case LIFE:
			lifeWindow.SetActive(true);
			break;
		case CENSORED:
			censoredWindow.SetActive(true);
			break;
		}
	}

	public bool isShowing(int windowId) {
		switch(windowId) {
		case TUTORIAL:
			// activeSelf reads only the window's own flag, so it can be true while a parent is
			// inactive.
			return this.tutorialWindow.activeSelf;
		case CONTINUE:
			return this.continueWindow.activeSelf;
		case RESULT:
			return this.resultWindow.activeSelf;
		case PAUSE:
			return this.pauseWindow.activeSelf;
		case CREDIT:
			return this.creditWindow.activeSelf;
		case NEXT_STAGE:
			return this.nextStageWindow.activeSelf;
		case STORE:
			return this.storeWindow.activeSelf;
		case LIFE:
			return this.lifeWindow.activeSelf;
		case CENSORED:
			return this.censoredWindow.activeSelf;
		}
		return false;
	}

	public void hide(int windowId) {
		switch(windowId) {
		case TUTORIAL:
			tutorialWindow.SetActive(false);
			break;
		case CONTINUE:
			continueWindow.SetActive(false);
			break;
		case RESULT:
			resultWindow.SetActive(false);
			break;
		case PAUSE:
			pauseWindow.SetActive(false);
			break;
		case CREDIT:
			creditWindow.SetActive(false);
			break;
		case NEXT_STAGE:
			nextStageWindow.SetActive(false);
			break;
		case STORE:
			storeWindow.SetActive(false);
			break;
		case LIFE:
			lifeWindow.SetActive(false);
			break;
		case CENSORED:
			censoredWindow.SetActive(false);
			break;
		}
	}

	/// <summary>
	/// The null checks let a scene leave some windows unassigned, since show calls this before
	/// every switch.
	/// </summary>
	public void hideAll() {
		if(tutorialWindow != null) {
			tutorialWindow.SetActive(false);
		}
		if(continueWindow != null) {
			continueWindow.SetActive(false);
		}
		if(resultWindow != null) {
			resultWindow.SetActive(false);
		}
		if(pauseWindow != null) {
			pauseWindow.SetActive(false);
		}
		if(creditWindow != null) {
			creditWindow.SetActive(false);
		}
		if(nextStageWindow != null) {
			nextStageWindow.SetActive(false);
		}
		if(storeWindow != null) {
			storeWindow.SetActive(false);
		}
		if(lifeWindow != null) {
			lifeWindow.SetActive(false);
		}
		if(censoredWindow != null) {
			censoredWindow.SetActive(false);
		}
	}
}
