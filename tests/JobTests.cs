/*
 * Plays the game end to end through Play's helpers, one test per job, checking screens, labels,
 * prefs and printed lines after clicks, keys, waits, taps and swipes. Each test begins with
 * Launch, often passing a setup action that writes ObscuredPrefs before the start scene loads, and
 * game tests go on with StartGame. Several tests launch again partway through to start from fresh
 * prefs. Printed output carries effects such as sounds, music, opened links, ads and purchases,
 * while Pref reads stored integers.
 */
using System;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;
using static Play;

// One test for each job of the game, played from the example's scenes.
public class JobTests
{
    [Fact]
    public void J1_StartSeedsPrefsSignsInAndGoesToTheLobby()
    {
        Launch();
        Assert.StartsWith("scene lobby", Screen);
        // A first launch seeds the prefs: character0 unlocked, character5 present but 0, and five
        // lives.
        Assert.Equal(1, Pref("character0"));
        Assert.True(ObscuredPrefs.HasKey("character5"));
        Assert.Equal(0, Pref("character5"));
        Assert.Equal(5, Pref("life"));
        Assert.Equal(60, Application.targetFrameRate);
        Assert.True(Social.localUser.authenticated);
        // Contains compares the printed purchase line character for character, so the expected
        // text must match it exactly.
        Assert.Contains("Purchasing product asychronously: 'unlimited_life'", Run("click Store", "click BuyUnlimited"));
        // The start scene loaded again keeps the managers of the first load.
        var store = IapManager.Instance;
        var social = SocialPlatformManager.Instance;
        Host.LoadScene(GlobalConstants.SCENE_START);
        Run("wait 0.1");
        // Same passes when both sides are null, so the final check makes sure the managers exist
        // at all.
        Assert.Same(store, IapManager.Instance);
        Assert.Same(social, SocialPlatformManager.Instance);
        Assert.False(store == null || social == null);
    }

    [Fact]
    public void J2_LobbyShowsCoinsMusicAndRateOrFacebook()
    {
        // The lobby is relaunched with four seeds, and each time the balloon must appear exactly
        // when the sprite is facebook, with the click opening the matching kind of link.
        foreach (int seed in new[] { 1, 2, 3, 4 })
        {
            string printed = Launch(() => ObscuredPrefs.SetInt("coin", 120), seed);
            Assert.Equal("120", Text("Coin"));
            Assert.Contains("music: lobby_bgm playing", printed);
            bool facebook = Find<UISprite>("RateOrFacebook").spriteName == "facebook";
            Assert.Equal(facebook, Find("Baloon") != null);
            Assert.Contains(facebook ? "open url: https://www.facebook.com/" : "open url: market://details?id=", Run("click RateOrFacebook"));
        }
    }

    [Fact]
    public void J3_RateDialogOpensOnTheFourthPlay()
    {
        // With playTime 4 the dialog appears between 1.9 s and 2.1 s after launch, and didRate is
        // stored once it is shown.
        Launch(() => StaticData.playTime = 4);
        Run("wait 1.9");
        Assert.Null(Find("RateDialog"));
        Run("wait 0.2");
        Assert.NotNull(Find("RateDialog"));
        Assert.Equal(1, Pref("didRate"));
        Assert.Contains("open url: market://details?id=com.example.nameHere", Run("click GoToRate"));
        Assert.Null(Find("RateDialog"));

        // Cancelling also closes the dialog, and with playTime 3 no dialog appears.
        Launch(() => StaticData.playTime = 4);
        Run("wait 2.1", "click CancelRate");
        Assert.Null(Find("RateDialog"));
        Launch(() => StaticData.playTime = 3);
        Run("wait 2.1");
        Assert.Null(Find("RateDialog"));
    }

    [Fact]
    public void J4_TenClicksOpenTheHiddenDialog()
    {
        Launch();
        // Nine clicks leave the dialog closed, so the tenth is the one that opens it.
        for (int i = 0; i < 9; i++) Run("click Hidden");
        Assert.Null(Find("HiddenDialog"));
        Run("click Hidden");
        Assert.NotNull(Find("HiddenDialog"));
    }

    [Fact]
    public void J5_BackKeyOpensTheQuitDialog()
    {
        Launch();
        Run("key Escape");
        Assert.NotNull(Find("QuitDialog"));
        Run("click CancelQuit");
        Assert.Null(Find("QuitDialog"));
        // Quitting stops the lobby music and sets Host.quit.
        string printed = Run("key Escape", "click Quit");
        Assert.Contains("music: lobby_bgm stopped", printed);
        Assert.True(Host.quit);
    }

    [Fact]
    public void J6_StoreRewardsAWatchedAdOnceAndBillsUnpaid()
    {
        Launch();
        Run("click Store");
        Assert.NotNull(Find("StoreDialog"));
        // A watched ad raises lives from 5 to 8, plays the reward sound, shows the reward
        // animation and closes the store; a second try plays noMatch and leaves lives at 8.
        string printed = Run("click WatchAd");
        Assert.Contains("sound: reward", printed);
        Assert.Equal(8, Pref("life"));
        Assert.NotNull(Find("RewardAnim"));
        Assert.Null(Find("StoreDialog"));
        Assert.Contains("sound: noMatch", Run("click Store", "click WatchAd"));
        Assert.Equal(8, Pref("life"));

        // The declined purchase leaves lives at 8; Restore shows a loading window that is gone
        // within 2 s.
        Assert.Contains("OnPurchaseFailed : PaymentDeclined", Run("click BuyUnlimited"));
        Assert.Equal(8, Pref("life"));
        Run("click Restore");
        Assert.NotNull(Find("LoadingWindow"));
        Run("wait 2");
        Assert.Null(Find("LoadingWindow"));
    }

    [Fact]
    public void J7_CrossMarketingShowsThePromotedGameOnceTheRetentionIsSpent()
    {
        // A local cross-marketing server on port 5080 answers only inside this block; once it is
        // disposed, the last launch's request fails.
        using (var server = CrossMarketingServer.Start(5080))
        {
            // With ShowAfterRetension at 2 a launch only lowers it to 1 and shows nothing; at 0
            // the promotion appears by 2.6 s.
            Launch(() => ObscuredPrefs.SetInt("ShowAfterRetension", 2));
            Run("wait 2.6");
            Assert.Null(Find("CrossCanvas"));
            Assert.Equal(1, Pref("ShowAfterRetension"));

            Launch(() => ObscuredPrefs.SetInt("ShowAfterRetension", 0));
            Run("wait 2.6");
            Assert.Equal("blank.png", Find<UITexture>("PromoImage").mainTexture.name);
            // The canvas sits at x 0 while shown; closing it slides it past x 1000, and it is
            // removed within two more seconds.
            Assert.Equal(0, Find("CrossCanvas").transform.localPosition.x, 2);
            Assert.Contains("open url: market://details?id=com.example.othergame", Run("click PromoGo"));
            Run("click PromoClose", "wait 1");
            Assert.True(Find("CrossCanvas").transform.localPosition.x > 1000);
            Run("wait 2");
            Assert.Null(Find("CrossCanvas"));
        }
        // With no server the request fails: an error is printed, the image keeps no texture, and
        // no exception is printed then or a frame later.
        string printed = Launch(() => ObscuredPrefs.SetInt("ShowAfterRetension", 0));
        Assert.Contains("error: WWW Error", printed);
        Run("wait 2.6");
        Assert.Null(Find<UITexture>("PromoImage").mainTexture);
        Assert.DoesNotContain("exception", printed + Run("wait 0.1"));
    }

    [Fact]
    public void J8_CharacterChangeShowsTheCentredCharacterAndSelectsAnUnlockedOne()
    {
        Launch(() => ObscuredPrefs.SetInt("character2", 1));
        // Setup unlocks character2 only, so the locked Character3 shows ??? and UNIQUE with no
        // Select button, and being centred scales it to 1.3.
        Run("click Character", "wait 0.1", "center Character3");
        Assert.Equal("???", Text("CharacterName"));
        Assert.Equal("UNIQUE", Text("CharacterType"));
        Assert.Null(Find("Select"));
        Assert.Equal(1.3f, Find("Character3").transform.localScale.x);

        // Centring Character2 shows its name, gives its type the unique colour, and returns
        // Character3 to scale 1.
        Run("center Character2");
        Assert.Equal("Tata", Text("CharacterName"));
        Assert.Equal(CharacterData.instance.unique, Find<UILabel>("CharacterType").color);
        Assert.Equal(1f, Find("Character3").transform.localScale.x);
        Run("click RestoreCharacter");
        Assert.NotNull(Find("LoadingWindow"));
        // Select stores 2 as currentCharacter and returns to the lobby; Home also returns there.
        Run("click Select", "wait 0.1");
        Assert.Equal(2, Pref("currentCharacter"));
        Assert.StartsWith("scene lobby", Screen);

        Run("click Character", "wait 0.1", "click Home", "wait 0.1");
        Assert.StartsWith("scene lobby", Screen);
    }

    [Fact]
    public void J9_PlayUsesALifeAndStartsAfterTheTutorialOrTheLifeWindow()
    {
        Launch(() => ObscuredPrefs.SetInt("currentCharacter", 2));
        Run("click Play", "wait 0.1");
        Assert.StartsWith("scene InGame", Screen);
        // Play uses one of the five lives, and this first play shows the tutorial; the game stays
        // not idle until TutorialStart, which also stores didTutorial.
        Assert.Equal(4, Pref("life"));
        Assert.NotNull(Find("TutorialWindow"));
        Assert.False(GameManager.instance.isGameStateIdle());
        Assert.Equal("character_2", Find<SpriteRenderer>("Character").sprite.name);
        Run("click TutorialStart");
        Assert.True(GameManager.instance.isGameStateIdle());
        Assert.Equal(1, Pref("didTutorial"));

        // The second play skips the tutorial: life is stored as 3, but the label shows 4 and only
        // reaches 3 within 0.7 s, the game turns idle in the next 0.7 s, and the life window is
        // gone after another 0.7 s.
        Run("click Pause", "click Lobby", "wait 0.1", "click Play", "wait 0.1");
        Assert.Equal(3, Pref("life"));
        Assert.Equal("4", Text("Life"));
        Run("wait 0.7");
        Assert.Equal("3", Text("Life"));
        Assert.False(GameManager.instance.isGameStateIdle());
        Run("wait 0.7");
        Assert.True(GameManager.instance.isGameStateIdle());
        Run("wait 0.7");
        Assert.Null(Find("LifeWindow"));

        // With no lives, Play stays in the lobby and opens the store instead.
        Launch(() => ObscuredPrefs.SetInt("life", 0));
        Run("click Play", "wait 0.1");
        Assert.StartsWith("scene lobby", Screen);
        Assert.NotNull(Find("StoreDialog"));
    }

    [Fact]
    public void J10_RowsSpawnAtTheTopOverEmptyCellsAndPassedBlocksAreRecycled()
    {
        Launch();
        StartGame();
        var cells = GameObject.FindGameObjectsWithTag("BlockEmpty").Select(c => c.transform.position).ToList();
        // Empty cells are grouped by y rounded to one decimal: seven rows, each covering
        // Scenes.Columns in x order.
        var rows = cells.GroupBy(c => Math.Round(c.y, 1)).ToList();
        Assert.Equal(7, rows.Count);
        Assert.All(rows, row => Assert.Equal(Scenes.Columns, row.Select(c => c.x).OrderBy(x => x)));
        var blocks = new[] { "BlockOne", "BlockTwo", "BlockThree", "BlockFour", "BlockFive" }.SelectMany(GameObject.FindGameObjectsWithTag).Select(b => b.transform.position).ToList();
        // Every coloured block sits on an empty cell, and each row holds 2 to 4 of them.
        Assert.All(blocks, b => Assert.Contains(cells, c => Vector2.Distance(b, c) < 0.01f));
        Assert.All(rows, row => Assert.InRange(blocks.Count(b => Math.Abs(b.y - row.First().y) < 0.01f), 2, 4));

        float top = cells.Max(c => c.y);
        // Three seconds of MoveDown scroll the map: the top row ends up within 2 units below the
        // old top, active pooled cells stay above y 0, and the cell count grows by fewer than 15,
        // so passed rows must have been recycled.
        Run("press MoveDown", "wait 3", "release MoveDown", "wait 0.2");
        var now = GameObject.FindGameObjectsWithTag("BlockEmpty").Select(c => c.transform.position.y).ToList();
        Assert.InRange(now.Max(), top - 2, top);
        var pool = Find<BlockGenerator>("BlockGenerator").emptyBlockPool.ObjectList;
        Assert.All(pool.Where(c => c.activeSelf), c => Assert.True(c.transform.position.y > 0));
        Assert.True(now.Count < cells.Count + 5 * 3);
    }

    [Fact]
    public void J11_ATapBreaksTwoBlocksOfOneColourSeenFromIt()
    {
        Launch();
        StartGame();
        ClearBoard();
        // On the cleared board: an empty cell at (0, 12), kind 1 blocks to its left at x -1.8 and
        // above it at y 14, and a kind 2 block to its right at x 1.8.
        var cell = Place(5, 0, 12);
        var left = Place(1, -1.8f, 12);
        var up = Place(1, 0, 14);
        var right = Place(2, 1.8f, 12);
        // The tap breaks the two kind 1 blocks: score 2, rest 98, their layers drop to 0 while the
        // kind 2 block stays on 8, and two lines are drawn.
        string printed = Tap(cell.transform.position);
        Assert.Contains("sound: matchPopong", printed);
        Assert.Equal("2", Text("Score"));
        Assert.Equal("98", Text("RestScore"));
        Assert.Equal(0, left.layer);
        Assert.Equal(0, up.layer);
        Assert.Equal(8, right.layer);
        Assert.NotNull(Find("HeartIcon"));
        Assert.Equal(2, Screen.Split('\n').Count(l => l.Contains("line (")));

        // A second later the broken blocks are inactive with layer 8 again, and the heart and
        // lines are gone.
        Run("wait 1");
        Assert.False(left.activeSelf);
        Assert.Equal(8, left.layer);
        Assert.Null(Find("HeartIcon"));
        Assert.DoesNotContain("line (", Screen);
    }

    [Fact]
    public void J12_TheLastPointsOfAStageClearTheBoardAndOpenTheNextStage()
    {
        Launch();
        StartGame();
        ClearBoard();
        // Score 60 and RestScore 2 leave the stage two points from its end, so breaking the two
        // kind 3 blocks finishes it.
        ScoreManager.instance.increaseScore(60);
        Find<UILabel>("RestScore").text = "2";
        var sea = Find<SeaControl>("Sea");
        sea.moveUp();
        Run("wait 1");
        // The sea's height after moveUp is kept to check that the next stage lowers it.
        float seaY = sea.transform.localPosition.y;
        var cell = Place(5, 0, 12);
        Place(3, -1.8f, 12);
        Place(3, 1.8f, 12);
        var other = Place(0, 0, 16);
        Tap(cell.transform.position);
        Assert.Equal("0", Text("RestScore"));
        // Finishing the stage leaves the game not idle until the next stage starts.
        Assert.False(GameManager.instance.isGameStateIdle());

        // Within 1.8 s the next-stage sound plays, the board is cleared, the sea goes down, level
        // 2 begins with its block sprites and thumbnail, and RestScore goes back to 100.
        string printed = Run("wait 1.8");
        Assert.Contains("sound: nextStage", printed);
        Assert.False(other.activeSelf);
        Assert.True(sea.transform.localPosition.y < seaY);
        Assert.Equal(2, LevelManager.currentLevel);
        Assert.Equal("block_2_1", Find<BlockGenerator>("BlockGenerator").pools[0].ObjectList[5].GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("thumb_block_2_1", Find<UISprite>("Thumbnail1").spriteName);
        Assert.Equal("100", Text("RestScore"));
        // The first-stage achievement is reported at 100% and the score achievement is not listed.
        string achievements = During(Social.ShowAchievementsUI);
        Assert.Contains("achievement_first_stage 100%", achievements);
        Assert.DoesNotContain("achievement_score_1000", achievements);

        // A fresh game jumps stages through goNextStage: clicking NextStage makes the game idle,
        // the map speed is 0.61 after 1.1 s, and the window is gone a second later.
        Launch();
        StartGame();
        Find<BlockGenerator>("BlockGenerator").goNextStage();
        Run("wait 1.8", "click NextStage");
        Assert.True(GameManager.instance.isGameStateIdle());
        Run("wait 1.1");
        Assert.Equal(0.61f, Find<Move>("MovingMap").speed, 3);
        Run("wait 1");
        Assert.Null(Find("NextStageWindow"));
    }

    [Fact]
    public void J13_TheCharacterFliesToTheNearestBlockAndDiesOnSpikes()
    {
        Launch();
        StartGame();
        ClearBoard();
        // A block 4 units above the character; an up swipe makes the character fly there within
        // 0.5 s, becoming the block's child, idle, with the block's on sprite.
        var block = Place(0, CharacterAt.x, CharacterAt.y + 4);
        Swipe("up");
        Run("wait 0.5");
        var player = Find<Player>("Character");
        Assert.Equal(block.transform, player.transform.parent);
        Assert.Equal(State.IDLE, player.state);
        Assert.Equal("block_1_1_on", block.GetComponent<SpriteRenderer>().sprite.name);
        // The character rests 0.7 + 0.63 = 1.33 below the block's y, checked to two decimals.
        Assert.Equal(block.transform.position.y - 0.7f - 0.63f, CharacterAt.y, 2);

        // A second up swipe, with no block above, must print exactly one dead sound within a
        // second and stop the game.
        string printed = Swipe("up") + Run("wait 1");
        Assert.Single(printed.Split('\n'), line => line == "sound: dead");
        Assert.False(GameManager.instance.isGameStateIdle());
    }

    [Fact]
    public void J14_HoldingMoveDownSpeedsTheMapAndScores()
    {
        Launch();
        StartGame();
        var move = Find<Move>("MovingMap");
        float speed = move.speed;
        // Holding MoveDown for 0.35 s switches the map to flipSpeed and scores 4, with four
        // moveDown sounds.
        string printed = Run("press MoveDown", "wait 0.35");
        Assert.Equal(move.flipSpeed, move.speed);
        Assert.Equal("4", Text("Score"));
        Assert.Equal(4, printed.Split("sound: moveDown").Length - 1);
        Assert.NotNull(Find("MoveDownEffect"));
        // The icon sits at y 0 while held and at 0.1 after release.
        Assert.Equal(0, Find("MoveDownIcon").transform.localPosition.y, 3);
        Run("release MoveDown", "wait 0.3");
        // Releasing keeps the score and restores the original speed.
        Assert.Equal("4", Text("Score"));
        Assert.Equal(speed, move.speed);
        Assert.Equal(0.1f, Find("MoveDownIcon").transform.localPosition.y, 3);
    }

    /// <summary>
    /// Clears the board and swipes up so the character dies; 3.5 s later the result window must be
    /// open.
    /// </summary>
    static void Die()
    {
        ClearBoard();
        Swipe("up");
        Run("wait 3.5");
        Assert.NotNull(Find("ResultWindow"));
    }

    [Fact]
    public void J15_GameOverShowsTheResultAndItsButtons()
    {
        Launch();
        StartGame();
        // A 0.25 s hold scores 3, which becomes both the result and the stored best score.
        Run("press MoveDown", "wait 0.25", "release MoveDown");
        Die();
        Assert.Equal("3", Text("ResultScore"));
        Assert.EndsWith("BEST [B7B7B7]3", Text("BestScore"));
        Assert.Equal(3, ObscuredPrefs.GetLong("bestScore"));
        Assert.Contains("leaderboard leaderboard_best_score: 3", Run("click Rank"));
        Assert.Contains("achievements:", Run("click Achievement"));
        Run("click CoinReward");
        // The coin reward lands between 900 and 1099, and the result label shows the stored total.
        int coin = Pref("coin");
        Assert.InRange(coin, 900, 1099);
        Assert.Equal(coin.ToString(), Text("ResultCoin"));
        Run("click Credit");
        Assert.NotNull(Find("CreditWindow"));
        Run("click CreditBack");
        Assert.NotNull(Find("ResultWindow"));
        Assert.Contains("share: screenshot", Run("click Share"));

        // Restart uses another life, 4 to 3; no interstitial follows the restart after the second
        // game over, but one follows the third game over.
        Run("click Restart", "wait 1.5");
        Assert.Equal(3, Pref("life"));
        Die();
        Assert.DoesNotContain("ad: interstitial", Run("click Restart", "wait 1.5"));
        Die();
        Assert.Contains("ad: interstitial", Run("wait 1"));
        // Home shows the same coin total in the lobby.
        Run("click Home", "wait 0.1");
        Assert.Equal(coin.ToString(), Text("Coin"));
    }

    [Fact]
    public void J16_PauseFreezesTheGameAndKeepsTheSoundSettings()
    {
        Launch();
        StartGame();
        var map = Find("MovingMap").transform;
        // Pause holds the map still for 0.5 s; after Resume it moves down again.
        Run("click Pause");
        Assert.NotNull(Find("PauseWindow"));
        float y = map.localPosition.y;
        Run("wait 0.5");
        Assert.Equal(y, map.localPosition.y);
        Run("click Resume", "wait 0.5");
        Assert.True(map.localPosition.y < y);

        Run("click Pause");
        // The music toggle mutes only the in-game music and stores bgmOn 0; the effect toggle
        // prints no music line, mutes the effect source and stores effectOn 0.
        Assert.Contains("music: ingame_bgm muted", Run("click BgmToggle"));
        Assert.Equal("toggle_off", Find<UISprite>("BgmToggle").spriteName);
        Assert.Equal(0, Pref("bgmOn"));
        Assert.False(SoundManager.instance.effectAudioSource.mute);
        Assert.DoesNotContain("music:", Run("click EffectToggle"));
        Assert.True(SoundManager.instance.effectAudioSource.mute);
        Assert.Equal("toggle_off", Find<UISprite>("EffectToggle").spriteName);
        Assert.Equal(0, Pref("effectOn"));
        Run("click PauseTutorial");
        Assert.NotNull(Find("TutorialWindow"));
        // Leaving for the lobby from the pause window leaves the time scale at 1.
        Run("click TutorialStart", "click Pause", "click Lobby", "wait 0.1");
        Assert.StartsWith("scene lobby", Screen);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void J17_TheCensoredWindowCoversAGameInTheBackground()
    {
        Launch();
        StartGame();
        // Pausing the app over a running game shows the censored window, and resuming removes it.
        Run("apppause true");
        Assert.NotNull(Find("CensoredWindow"));
        Run("apppause false");
        Assert.Null(Find("CensoredWindow"));
    }

    [Fact]
    public void J18_DataStaysAcrossScenesAndLaunches()
    {
        // A temp path that does not exist yet is given through GAME_PREFS, so the second Launch
        // finds the data the first one stored there.
        string file = Path.GetTempFileName();
        File.Delete(file);
        Environment.SetEnvironmentVariable("GAME_PREFS", file);
        try
        {
            Launch();
            StartGame();
            // Muting in game keeps the lobby music muted across scene changes and a new launch,
            // and life 4 and didTutorial 1 are still there.
            Assert.Contains("music: lobby_bgm muted", Run("click Pause", "click BgmToggle", "click Lobby", "wait 0.1", "click Character", "wait 0.1", "click Home", "wait 0.1"));
            Assert.Contains("music: lobby_bgm muted", Launch());
            Assert.Equal(4, PrefManager.instance.getIntValue("life"));
            Assert.Equal(1, PrefManager.instance.getIntValue("didTutorial"));
        }
        finally
        {
            // Reset even when an assertion fails, so later tests do not use this file.
            Environment.SetEnvironmentVariable("GAME_PREFS", null);
            File.Delete(file);
        }
    }
}
