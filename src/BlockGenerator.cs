/*
 * Spawns rows of pooled blocks as the scrolling map advances and runs the stage-change sequence.
 * checkHaveToRespawn compares the last spawned row with the map's offset and calls spawn for each
 * missing 2-unit row. spawn puts an empty block in every slot, then places a random number of real
 * blocks in chosen slots, with block kinds balanced through matchingCounter. goNextStage,
 * removeAllBlockAndGoReady and showReadyForStage are chained by Invoke delays, and resetStage
 * later leads to gameStart. isStageChange stays true from goNextStage until gameStart.
 */
using UnityEngine;
using EZObjectPools;

public class BlockGenerator : MonoBehaviour
{
    private const int NEXT_SPAWN = 2;
    private const int START_POINT_Y = 14;
    private const string SCORE_INIT = "100";

    public int minRandomSpawnObjNum = 3;
    public int maxRandomSpawnObjNum = 3;

    public float probMatchingGen = 0.5f;
    public float weightOldBlock = 0.2f;

    public float firstWaveSec = 40;
    public float secondWaveSec = 25;
    public float thirdWaveSec = 10;

    public Vector3[] spawnPos;
    public EZObjectPool[] pools;
    public EZObjectPool emptyBlockPool;
    public Transform spawnTargetTrans;

    public AllCleanTracker allCleanTracker;
    public PoPongBreaker popongBreaker;

    public Transform movingMapTrans;
    public Move move;

    public TweenReseter nextStageAnim;
    public BlockSprites blockSprites;

    public SeaControl seaControl;

    public UILabel restScore;

    public ProbTable probTable;

    public MoveDownManager moveDownManager;

    public bool isStageChange;

    private int latestSpawnY;
    private int latestSpawnRowPos;
    private int spawnObjNum;

    /// <summary>
    /// Holds one balance value per block kind. A kind picked by the matching branch of spawn gains
    /// 1, and a randomly picked kind loses 1. Values from this array are used to index pools, so
    /// its length has to agree with pools.Length.
    /// </summary>
    private float[] matchingCounter = new float[PoPongBreaker.KIND_OF_BLOCK];

    private float previousMoveSpeed;

    public void checkHaveToRespawn()
    {
        // The cast truncates toward zero, so a map y of -3.7 becomes -3.
        int movingMapTransY = (int) movingMapTrans.localPosition.y;
        // Spawns only while the map's y is even. Each pass adds a row 2 units above the last one.
        // Example: a map y of -4 gives a target of 4 + 14 = 18; with latestSpawnY at 14, rows 16
        // and 18 are spawned.
        while (!latestSpawnY.Equals(-movingMapTransY + START_POINT_Y) && (movingMapTransY % 2).Equals(0))
        {
            spawn(latestSpawnY + NEXT_SPAWN);
            latestSpawnY += NEXT_SPAWN;
        }
    }

    public void spawn(float spawnPosY)
    {
        // The label's text is parsed as the remaining score, and 100 minus that value picks the
        // block count. Right after a stage change the label reads "100", so the argument is 0.
        // float.Parse throws on text that is not numeric.
        spawnObjNum = probTable.getRandomId(100f - float.Parse(restScore.text));

        for (int i = 0; i < spawnPos.Length; i++)
        {
            GameObject emptyBlockObj;
            emptyBlockPool.TryGetNextObjectByLocalPos(TanUtil.setVector2PositionY(spawnPos[i], spawnPosY), Quaternion.identity, out emptyBlockObj, spawnTargetTrans);
        }

        // locations[i] is read for every i below spawnObjNum, so the count has to be no larger
        // than spawnPos.Length.
        var indexes = TanMath.randomValues(0, pools.Length, spawnObjNum);
        var locations = TanMath.randomUniqueValues(0, spawnPos.Length, spawnObjNum);

        for (int i = 0; i < spawnObjNum; i++)
        {
            int selectedIndex;
            // With probability probMatchingGen, spawn takes the kind with the lowest counter.
            // Otherwise it takes the random kind. With counters [1, 0, -1], the matching branch
            // picks index 2 and raises it to 0.
            if( Random.Range(0.0f , 1.0f) < probMatchingGen)
            {
                selectedIndex = IndexOfTheMostGeneratedBlock();
                matchingCounter[selectedIndex]++;
            }
            else
            {
                selectedIndex = indexes[i];
                matchingCounter[selectedIndex]--;
            }

            Vector3 spawnPosition = spawnPos[locations[i]];
            spawnPosition.y = spawnPosY;
            GameObject gameObject;
            pools[selectedIndex].TryGetNextObjectByLocalPos(
                spawnPosition,
                Quaternion.identity,
                out gameObject,
                spawnTargetTrans);
     }
    }

    /// <summary>
    /// Returns the index of the smallest counter. Because the test uses &lt;=, ties go to the last
    /// such index; for example, [0, 0, 0] gives 2. The method returns -1 only when the array is
    /// empty or every counter is above 999999.
    /// </summary>
    private int IndexOfTheMostGeneratedBlock()
    {
        int target = -1;
        float minValue = 999999f;
        for(int i = 0; i < matchingCounter.Length; i++)
        {
            if(matchingCounter[i] <= minValue)
            {
                target = i;
                minValue = matchingCounter[i];
            }
        }

        return target;
    }

    public void goNextStage()
    {
        isStageChange = true;
        GameManager.instance.gameState = GameState.PAUSE;
        // Pauses at once, clears the blocks 0.7 s later, and shows the ready window 1 s after
        // that. The achievements in group 1 are checked against the current score.
        Invoke("removeAllBlockAndGoReady" , 0.7f);
        SocialPlatformManager.Instance.checkIfLowerThanCurrentAcheivementValueThenReport(1, (int)ScoreManager.instance.getScore());
    }

    private void removeAllBlockAndGoReady()
    {
        popongBreaker.removeAll();
        seaControl.moveDown();
        Invoke("showReadyForStage", 1f);
    }

    private void showReadyForStage()
    {
        // The level wraps back to 1 once it passes maxLevel; for example, with a maxLevel of 3,
        // level 3 becomes 4 and then 1. This has to happen before changeBlock, which indexes
        // blockSet by currentLevel - 1.
        LevelManager.currentLevel++;
        if (LevelManager.maxLevel < LevelManager.currentLevel)
        {
            LevelManager.currentLevel = 1;
        }
        changeBlock();
        SoundManager.instance.playEffect("nextStage");
        WindowManager.instance.show(WindowManager.NEXT_STAGE);
        restScore.text = SCORE_INIT;
    }

    private void changeBlock()
    {
        // Reskins every object in each pool's list, inactive ones included. Pool i gets sprite i
        // from the new level's set.
        for (int i =0; i < pools.Length ; i ++)
        {
            for (int j = 0; j < pools[i].ObjectList.Count; j ++)
            {
                pools[i].ObjectList[j].GetComponent<SpriteRenderer>().sprite = blockSprites.blockSet[LevelManager.currentLevel-1].blockSprites[i];
            }
        }
    }

    public void resetStage()
    {
        // Sets the game to IDLE straight away and runs the map at speed 12 for 1 s. After that,
        // gameStart applies the level speed, and the windows are hidden at 2 s.
        nextStageAnim.playReverse();
        Invoke("hideAllWindow" , 2f);
        GameManager.instance.startGame();
        previousMoveSpeed = move.speed;
        move.speed = 12;
        Invoke("gameStart" , 1f);
    }

    private void hideAllWindow()
    {
        WindowManager.instance.hideAll();
    }

    private void gameStart()
    {
        // The block speed rises by the same amount at every stage start, so the increases add up.
        // flipSpeed sits 3.4 above the new speed and is used at once if move-down mode is on.
        // isStageChange is cleared last.
        LevelManager.blockMoveSpeed += LevelManager.blockMoveSpeedIncreaseAmount;
        move.speed = LevelManager.blockMoveSpeed;
        move.flipSpeed = move.speed + 3.4f;
        Time.timeScale = 1f;
        if (moveDownManager.isMoveDown)
        {
            move.speed = move.flipSpeed;
        }
        isStageChange = false;
    }
}
