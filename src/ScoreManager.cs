/*
 * Tracks the run's score, which starts at zero for each instance, and the best score loaded from
 * prefs in Start. Each increase animates the rolling display and raises bestScore in memory as
 * soon as score passes it. The new best reaches prefs only when saveData runs, as
 * ResultEventHandler does.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class ScoreManager : MonoBehaviour {
	public const string BEST_SCORE_PREF_NAME = "bestScore";
	
	public UILabel scoreText;
    public Saver saver;
    public QbRollingNumbers scoreRolling;

	private long score;
	private long bestScore;
	void Awake()
	{
		if (instance == null) {
			instance = GetComponent<ScoreManager>();
		}
    }
    void Start()
    {
        loadData();
    }

	public void increaseSocre(){
		increaseScore (LevelManager.scoreIncreaseAmount);
	}

	public void increaseScore(long addition){
		score += addition;
        scoreRolling.MoveToTime(0, score);
		if (bestScore < score) {
			bestScore = score;
		}
	}

	public long getScore(){
		return score;
	}

	public long getBestScore(){
		return bestScore;
	}

	private void loadData(){
		bestScore = PrefManager.instance.getLongValue (BEST_SCORE_PREF_NAME);
	}
    public void saveData()
    {
        PrefManager.instance.setLongValue(BEST_SCORE_PREF_NAME, bestScore);
    }
	public static ScoreManager instance { get; set; }
}
