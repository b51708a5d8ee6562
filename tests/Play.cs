using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine and the game's singletons are static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Launches the game as the example does and drives it with the example's commands.
static class Play
{
    static StringWriter output;

    // A new launch up to the lobby (returns what it printed); setup runs on the fresh prefs before the start scene loads.
    public static string Launch(Action setup = null, int seed = 1)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Host.Reset(seed);
        StaticData.playTime = 0;
        GlobalConstants.isShowedCrossMarketing = false;
        CrossMarketingManager.checkLogin = false;
        foreach (var manager in new[] { typeof(IapManager), typeof(SocialPlatformManager) })
            manager.GetField("created", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        output = new StringWriter();
        Host.output = Host.error = output;
        setup?.Invoke();
        Scenes.Register();
        Host.LoadScene(GlobalConstants.SCENE_START);
        Host.Frame();
        Host.Frame();
        return output.ToString();
    }

    // Runs the example's commands and returns what they printed.
    public static string Run(params string[] commands)
    {
        return During(() => Array.ForEach(commands, Session.Run));
    }

    public static string During(Action action)
    {
        int start = output.GetStringBuilder().Length;
        action();
        return output.ToString().Substring(start);
    }

    public static GameObject Find(string name)
    {
        return Host.Find(name);
    }

    public static T Find<T>(string name) where T : Component
    {
        return Host.Find(name).GetComponent<T>();
    }

    public static string Text(string name)
    {
        return Find<UILabel>(name).text;
    }

    // From the lobby into a running game: a life is used and the tutorial's button starts it.
    public static void StartGame()
    {
        Run("click Play", "wait 0.1", "click TutorialStart", "wait 0.1");
        Assert.True(GameManager.instance.isGameStateIdle());
    }

    // An empty board with the map held still, for a test to place its own blocks.
    public static void ClearBoard()
    {
        Find<Move>("MovingMap").speed = 0;
        foreach (var tag in new[] { "BlockOne", "BlockTwo", "BlockThree", "BlockFour", "BlockFive", "BlockEmpty" })
        {
            foreach (var block in GameObject.FindGameObjectsWithTag(tag)) block.SetActive(false);
        }
    }

    // Takes a block of the kind (0..4 coloured, 5 an empty cell) from its pool and puts it at the world position.
    public static GameObject Place(int kind, float x, float y)
    {
        var generator = Find<BlockGenerator>("BlockGenerator");
        var pool = kind < 5 ? generator.pools[kind] : generator.emptyBlockPool;
        Assert.True(pool.TryGetNextObjectByLocalPos(Vector3.zero, Quaternion.identity, out var block, generator.spawnTargetTrans));
        block.transform.position = new Vector3(x, y, 0);
        return block;
    }

    public static string Tap(Vector3 world)
    {
        var pixel = Camera.main.WorldToScreenPoint(world);
        return Run(FormattableString.Invariant($"tap {pixel.x} {pixel.y}"));
    }

    // A swipe that starts in the move-down button's corner, where a touch breaks no block.
    public static string Swipe(string direction)
    {
        var (dx, dy) = direction switch { "up" => (0, 200), "down" => (0, -200), "left" => (-200, 0), _ => (200, 0) };
        return Run(FormattableString.Invariant($"swipe 600 150 {600 + dx} {150 + dy}"));
    }

    public static Vector3 CharacterAt => Find("Character").transform.position;

    public static int Pref(string name)
    {
        return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(name);
    }

    public static string Screen => Host.Show();
}
