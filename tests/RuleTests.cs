/*
 * Exercises the running game through the static helpers of Play and checks game rules and branches
 * by the scene state and printed output that follow. Every test begins with Launch, and most then
 * call StartGame; the board-level tests also call ClearBoard so that only the blocks they Place
 * are on it. Tap, Swipe and Run return the text printed meanwhile, and assertions search it for
 * "sound:" and "music:" lines. Two tests pass a lambda to Launch that seeds ObscuredPrefs values
 * for the game to read at start.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static Play;

// The rules and branches the jobs rest on, and the mends of the first commit's scripts.
public class RuleTests
{
    /// <summary>
    /// A tap that misses must print noMatch, show XIcon and leave Score at "0". One second later
    /// the sea must stand moveUpAmount above its starting y, compared to three decimal places.
    /// </summary>
    [Fact]
    public void PoPongBreakerMissesSingleBlocksAndButtonAreas()
    {
        Launch();
        StartGame();
        ClearBoard();
        var sea = Find<SeaControl>("Sea");
        float seaY = sea.transform.localPosition.y;
        var cell = Place(5, 0, 12);
        Place(0, -1.8f, 12);
        Place(1, 1.8f, 12);
        string printed = Tap(cell.transform.position);
        Assert.Contains("sound: noMatch", printed);
        Assert.NotNull(Find("XIcon"));
        Assert.Equal("0", Text("Score"));
        Run("wait 1");
        Assert.Equal(seaY + sea.moveUpAmount, sea.transform.localPosition.y, 3);

        // Tapping this block and the corner block below must print nothing at all, not even
        // noMatch. RestScore must stay at "100".
        Place(5, -1.8f, 16);
        var single = Place(2, -1.8f, 16);
        Assert.Equal("", Tap(single.transform.position));

        var corner = Place(5, 3.6f, 7.2f);
        Place(3, 1.8f, 7.2f);
        Place(3, 3.6f, 9.2f);
        Assert.Equal("", Tap(corner.transform.position));
        Assert.Equal("100", Text("RestScore"));
    }

    [Fact]
    public void PlayerRefusesAMoveTowardAnAdjacentBlockOrWhileFlying()
    {
        Launch();
        StartGame();
        ClearBoard();
        var player = Find<Player>("Character");
        var start = player.transform.parent;
        // The block sits 0.48 + 0.05 + 0.7 = 1.23 right of the character and 0.2 above it. A right
        // swipe toward it must be refused, so isMoving stays false and the parent is unchanged.
        Place(0, CharacterAt.x + 0.48f + 0.05f + 0.7f, CharacterAt.y + 0.2f);
        Swipe("right");
        Assert.False(player.isMoving);
        Assert.Equal(start, player.transform.parent);

        // The up swipe sets isMoving. The right swipe made during the flight is ignored, so after
        // 0.5 seconds the character is parented to the block 10 above.
        var above = Place(1, CharacterAt.x, CharacterAt.y + 10);
        Swipe("up");
        Assert.True(player.isMoving);
        Swipe("right");
        Run("wait 0.5");
        Assert.Equal(above.transform, player.transform.parent);

        // The output of the swipe and of the wait are joined, so the dead sound counts whichever
        // of the two prints it.
        Assert.Contains("sound: dead", Swipe("left") + Run("wait 0.5"));
    }

    [Fact]
    public void TheCharacterLandsBackOnTheStartBlockAndMovesOn()
    {
        Launch();
        StartGame();
        ClearBoard();
        var player = Find<Player>("Character");
        var start = player.transform.parent;
        // The landing is checked through the character's parent. The StartBlock sprite reads
        // start_block_on while the character is back on it and returns to start_block once it
        // leaves.
        var above = Place(0, CharacterAt.x, CharacterAt.y + 4);
        Swipe("up");
        Run("wait 0.2");
        Assert.Equal(above.transform, player.transform.parent);
        Swipe("down");
        Run("wait 0.1");
        Assert.Equal(start, player.transform.parent);
        Assert.Equal("start_block_on", Find<SpriteRenderer>("StartBlock").sprite.name);
        Swipe("up");
        Run("wait 0.2");
        Assert.Equal(above.transform, player.transform.parent);
        Assert.Equal("start_block", Find<SpriteRenderer>("StartBlock").sprite.name);
    }

    [Fact]
    public void RidingIntoTheTopSpikesOrTheSeaEndsTheGame()
    {
        Launch();
        StartGame();
        // On an uncleared board, ten seconds of riding must print exactly one dead line, which
        // Assert.Single checks through its predicate. The result window must then exist.
        string ride = Run("wait 10");
        Assert.Single(ride.Split('\n'), line => line == "sound: dead");
        Assert.NotNull(Find("ResultWindow"));

        Launch();
        StartGame();
        ClearBoard();
        var above = Place(0, CharacterAt.x, CharacterAt.y + 4);
        Swipe("up");
        Run("wait 0.2");
        Assert.Equal(above.transform, Find("Character").transform.parent);
        var sea = Find<SeaControl>("Sea");
        string printed = "";
        // Six raises 0.6 seconds apart must kill the character and leave the sea at maxPosY. Two
        // lowerings 1.6 seconds apart must bring it back to initPosY.
        for (int i = 0; i < 6; i++)
        {
            sea.moveUp();
            printed += Run("wait 0.6");
        }
        Assert.Contains("sound: dead", printed);
        Assert.Equal(sea.maxPosY, sea.transform.localPosition.y, 3);
        for (int i = 0; i < 2; i++)
        {
            sea.moveDown();
            Run("wait 1.6");
        }
        Assert.Equal(sea.initPosY, sea.transform.localPosition.y, 3);
    }

    [Fact]
    public void AfterAStageThePooledBlocksLieStillAndAMoveDownKeepsTheNewSpeed()
    {
        Launch();
        StartGame();
        var generator = Find<BlockGenerator>("BlockGenerator");
        // After a stage change and 1.8 seconds, every object in every pool must have zero
        // velocity. The speed read after NextStage must survive pressing MoveDown for 0.5 seconds
        // and releasing it.
        generator.goNextStage();
        Run("wait 1.8");
        Assert.All(generator.pools.SelectMany(p => p.ObjectList), b => Assert.Equal(Vector2.zero, b.GetComponent<Rigidbody2D>().velocity));
        Run("click NextStage", "wait 1.1");
        var move = Find<Move>("MovingMap");
        float speed = move.speed;
        Run("press MoveDown", "wait 0.5", "release MoveDown", "wait 0.1");
        Assert.Equal(speed, move.speed);
    }

    [Fact]
    public void TheLevelWrapsAfterTheLast()
    {
        Launch();
        StartGame();
        // Starting from maxLevel, the next stage must wrap currentLevel to 1. The first object of
        // pool index 4 and the fifth thumbnail must both switch to level-1 sprites.
        LevelManager.currentLevel = LevelManager.maxLevel;
        Find<BlockGenerator>("BlockGenerator").goNextStage();
        Run("wait 1.8");
        Assert.Equal(1, LevelManager.currentLevel);
        Assert.Equal("block_1_5", Find<BlockGenerator>("BlockGenerator").pools[4].ObjectList[0].GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("thumb_block_1_5", Find<UISprite>("Thumbnail5").spriteName);
    }

    [Fact]
    public void PrefManagerReadsOnlyDeclaredNamesAndKeepsStoredValues()
    {
        Launch(() =>
        {
            ObscuredPrefs.SetInt("life", 2);
            ObscuredPrefs.SetInt("character0", 0);
        });
        var prefs = PrefManager.instance;
        // character0 was stored as 0 but must read 1. character1 reads 0, character6 reads NULL,
        // and bestScore reads 0L with nothing stored.
        Assert.Equal(2, prefs.getIntValue("life"));
        Assert.Equal(1, prefs.getIntValue("character0"));
        Assert.Equal(0, prefs.getIntValue("character1"));
        Assert.Equal(PrefManager.NULL, prefs.getIntValue("character6"));
        Assert.Equal(0L, prefs.getLongValue("bestScore"));
        // setIntValue still writes an undeclared name, as Pref reads 3 back, yet both typed
        // getters return NULL for it.
        prefs.setIntValue("undeclared", 3);
        Assert.Equal(3, Pref("undeclared"));
        Assert.Equal(PrefManager.NULL, prefs.getIntValue("undeclared"));
        Assert.Equal(PrefManager.NULL, prefs.getLongValue("undeclared"));
    }

    [Fact]
    public void WindowManagerShowsOneWindowAtATime()
    {
        Launch();
        StartGame();
        var windows = WindowManager.instance;
        // Showing CREDIT closes PAUSE. Showing the unknown id 42 closes STORE, and isShowing(42)
        // is false.
        windows.show(WindowManager.PAUSE);
        Assert.True(windows.isShowing(WindowManager.PAUSE));
        windows.show(WindowManager.CREDIT);
        Assert.False(windows.isShowing(WindowManager.PAUSE));
        Assert.True(windows.isShowing(WindowManager.CREDIT));
        windows.hide(WindowManager.CREDIT);
        Assert.False(windows.isShowing(WindowManager.CREDIT));
        windows.show(WindowManager.STORE);
        windows.show(42);
        Assert.False(windows.isShowing(WindowManager.STORE));
        Assert.False(windows.isShowing(42));
    }

    [Fact]
    public void UnlimitedLivesKeepTheStoreShutAndPlayWithoutUsingALife()
    {
        // With life stored as -1, the Baloon and Sync objects are absent and a Store click plays
        // noMatch without opening StoreDialog. A reward video and a Play click must both leave
        // life at -1, and Play must reach the idle game state.
        Launch(() => ObscuredPrefs.SetInt("life", -1));
        Assert.Null(Find("Baloon"));
        Assert.Null(Find("Sync"));
        Assert.Contains("sound: noMatch", Run("click Store"));
        Assert.Null(Find("StoreDialog"));
        ADSManager.Instance.ShowRewardVideo();
        Assert.Equal(-1, Pref("life"));
        Assert.Null(Find("Baloon"));
        Run("click Play", "wait 0.1");
        Assert.True(GameManager.instance.isGameStateIdle());
        Assert.Equal(-1, Pref("life"));
    }

    [Fact]
    public void APaidPurchaseGivesUnlimitedLives()
    {
        Launch();
        // With paid set to true, the Store and BuyUnlimited clicks must store life as -1 and leave
        // the same two objects absent as in the unlimited-lives test.
        UnityPurchasing.paid = true;
        Run("click Store", "click BuyUnlimited");
        Assert.Equal(-1, Pref("life"));
        Assert.Null(Find("Baloon"));
        Assert.Null(Find("Sync"));
    }

    [Fact]
    public void EachSoundToggleGovernsItsOwnSourceAndIsKept()
    {
        Launch();
        StartGame();
        ClearBoard();
        // Turning music off and resuming must print no sound line, and a matching tap must still
        // play matchPopong.
        Assert.DoesNotContain("sound:", Run("click Pause", "click BgmToggle", "click Resume"));
        var cell = Place(5, 0, 12);
        Place(4, -1.8f, 12);
        Place(4, 1.8f, 12);
        Assert.Contains("sound: matchPopong", Tap(cell.transform.position));

        // Turning music back on and effects off must print ingame_bgm playing on resume, and a
        // missed tap must then print no sound line.
        Assert.Contains("music: ingame_bgm playing", Run("click Pause", "click BgmToggle", "click EffectToggle", "click Resume"));
        var miss = Place(5, 0, 16);
        Assert.DoesNotContain("sound:", Tap(miss.transform.position));

        // Music muted again must carry into the lobby. After a new game, both toggle sprites must
        // read toggle_off, so each setting is kept across scenes.
        Assert.Contains("music: lobby_bgm muted", Run("click Pause", "click BgmToggle", "click Lobby", "wait 0.1"));
        Run("click Play", "wait 1.5", "click Pause", "wait 0.1");
        Assert.Equal("toggle_off", Find<UISprite>("BgmToggle").spriteName);
        Assert.Equal("toggle_off", Find<UISprite>("EffectToggle").spriteName);
    }

    [Fact]
    public void TheShadowFallsOnWhatIsBelowFromTheFirstFrame()
    {
        Launch();
        Run("click Play", "wait 0.02");
        // Ground is BottomBorder's y plus 0.5. After 0.02 seconds of play, the shadow must sit 2.3
        // above it, to three decimal places.
        float ground = Find("BottomBorder").transform.position.y + 0.5f;
        Assert.Equal(ground + 2.3f, Find("Shadow").transform.position.y, 3);
    }
}
