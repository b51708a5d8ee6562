/*
 * Holds the global game state behind a static instance; other code moves blocks only while
 * gameState is IDLE. Start spends one stored life if any remain, shows the life window, then
 * either begins the tutorial or starts play after 1.4 s; with no lives left, play starts at once.
 * pauseGame and restoreGame form a pair that remembers the earlier state, and endGame opens the
 * result window after 2.7 s.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Boomlagoon.JSON;

public class GameManager : MonoBehaviour {

    public GameState gameState;
    public bool doingTutorial;

    private GameState previousGameState;
    private bool isFirstDead = true;

    public static GameManager instance { get; set; }

    void Awake()
    {
        // The first instance to wake is kept. Later ones do not replace it and are not destroyed.
        if(instance == null)
        {
            instance = GetComponent<GameManager>();
        }
    }

    void Start () {
        // True for any life count of 1 or more.
        if (PrefManager.instance.getIntValue("life").Equals(1) || PrefManager.instance.getIntValue("life") >= 1)
        {
            Debug.Log("life not zero : " + PrefManager.instance.getIntValue("life"));

            WindowManager.instance.show(WindowManager.LIFE);
            PrefManager.instance.setIntValue("life", PrefManager.instance.getIntValue("life") - 1);

            Debug.Log("life not zero : " + PrefManager.instance.getIntValue("life"));

            // In the tutorial branch, startGame is not called here, so gameState keeps its
            // serialized value until other code starts the game.
            if (PrefManager.instance.getIntValue("didTutorial").Equals(PrefManager.FALSE))
            {
                doingTutorial = true;
                WindowManager.instance.show(WindowManager.TUTORIAL);
            }
            else
            {
                // Play begins at 1.4 s while the life window is still shown; the window is hidden
                // at 2 s.
                Invoke("hideLifeWindow", 2f);
                Invoke("startGame", 1.4f);
            }
        }
        else
        {
            startGame();
        }
        StaticData.playTime++;
    }

    private void hideLifeWindow()
    {
        WindowManager.instance.hideAll();
    }

    public void startGame()
    {
        gameState = GameState.IDLE;
    }

    public void pauseGame(bool withoutPauseWindow = false)
    {
        // The earlier state is saved before it is overwritten, so restoreGame can return to it.
        // Calling pauseGame twice saves PAUSE, and restoreGame then stays paused.
        previousGameState = gameState;
        gameState = GameState.PAUSE;
        Time.timeScale = 0f;

        if (!withoutPauseWindow)
        {
            WindowManager.instance.show(WindowManager.PAUSE);
        }
    }

    public void restartGame(bool isHideAll = true)
    {
        gameState = GameState.IDLE;
        Time.timeScale = 1f;

        if (isHideAll)
        {
            WindowManager.instance.hideAll();
        }
    }

    public void restoreGame()
    {
        gameState = previousGameState;
        Time.timeScale = 1f;
    }

    public void endGame()
    {
        // Time.timeScale is left unchanged here, so the scaled-time Invoke still fires after 2.7
        // s.
        gameState = GameState.PAUSE;
        SoundManager.instance.playEffect("dead");
        Invoke("showProperWindow", 2.7f);
    }

    private void showProperWindow()
    {
        WindowManager.instance.show(WindowManager.RESULT);
    }

    public void continueGame()
    {
        WindowManager.instance.hideAll();
        gameState = GameState.IDLE;
    }

    public bool isGameStateIdle()
    {
        if (gameState.Equals(GameState.IDLE))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void onOneMoreChanceRewardVideoEnd()
    {
        continueGame();
    }

    public void onCoinRewardVidioEnd()
    {
        CoinManager.instance.addRandomCoin();
    }

    private void OnApplicationPause(bool pauseStaus)
    {
        Debug.Log("status call : " + pauseStaus + "game state " + gameState);
        // When the app is sent to the background during play, the CENSORED window is shown. On
        // resume, or on a pause while not idle, that window is hidden if it is up. gameState is
        // not changed here.
        if (pauseStaus == true && gameState.Equals(GameState.IDLE))
        {
            Debug.Log("comes here");
            WindowManager.instance.show(WindowManager.CENSORED);
        }
        else if(WindowManager.instance.isShowing(WindowManager.CENSORED))
        {
            WindowManager.instance.hide(WindowManager.CENSORED);
        }
    }
}
