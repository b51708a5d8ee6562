/*
 * Exercises single game components by attaching each one to a fresh object inside a launched,
 * running game, then moving time forward with Run's wait commands and checking labels, positions,
 * activity and printed sounds. Spawn creates the object, lets a callback fill the component's
 * fields, and only then activates it. Sound wires a component's events to SoundManager.playEffect,
 * so each fired event prints a "sound: name" line; Count and the Contains checks read those lines.
 * Most tests call InGame first, so the component runs alongside a started game.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

// J19: the components that scenes use, each on a scene object of a running game.
public class ComponentTests
{
    // Made inactive, filled in, then activated, as a scene object is.
    static T Spawn<T>(Action<T> set, float x = 0, float y = 0) where T : MonoBehaviour, new()
    {
        var obj = new GameObject(typeof(T).Name);
        obj.transform.position = new Vector3(x, y, 0);
        // The object is kept inactive while the component is added so that its start-up logic
        // waits until set has filled the fields; activating it afterwards runs that logic with the
        // test's values.
        obj.SetActive(false);
        var component = obj.AddComponent<T>();
        set(component);
        obj.SetActive(true);
        return component;
    }

    static EventDelegate Sound(string name)
    {
        // The delegate calls playEffect with the name, and the line that call prints is what every
        // sound assertion here searches for.
        return new EventDelegate(SoundManager.instance, "playEffect", name);
    }

    static int Count(string printed, string sound)
    {
        // Splitting on the whole line, newline included, counts only exact names: for "sound:
        // reward\nsound: reward\n" and "reward" the split gives three pieces, so 2, while a
        // shorter name such as "re" matches nothing.
        return printed.Split("sound: " + sound + "\n").Length - 1;
    }

    static void InGame()
    {
        // Launch reaches the lobby and StartGame goes on into an idle running game, the state
        // these components are tested in.
        Launch();
        StartGame();
    }

    [Fact]
    public void CountDownAndTimeTickerCountWhileTheGameRuns()
    {
        InGame();
        var countDown = Spawn<CountDown>(c =>
        {
            c.rollingNumber = c.gameObject.AddComponent<QbRollingNumberFloat>();
            c.label = c.rollingNumber;
            c.startValue = 1;
            c.timeChangedUnit = 0.1f;
            c.onTouchZero = Sound("dead");
        });
        // From a start of 1, after 0.45 s the label is expected at 0.50, not 0.55, and the pause
        // that follows must hold it there for a full second.
        Run("wait 0.45");
        Assert.Equal("0.50", countDown.label.text);
        Run("click Pause", "wait 1");
        Assert.Equal("0.50", countDown.label.text);
        string printed = Run("click Resume", "wait 0.8");
        // The leading space belongs to the label text expected at zero, and reaching zero must
        // play onTouchZero's sound.
        Assert.Equal(" 0.00", countDown.label.text);
        Assert.Contains("sound: dead", printed);
        // Once paused, the countdown must play no further zero sound.
        countDown.pause();
        Assert.DoesNotContain("sound: dead", Run("wait 0.5"));
        var ticker = Spawn<TimeTicker>(t =>
        {
            t.startDelay = 0.5f;
            t.tickOnlyGameIdle = false;
            t.onTick = new[] { Sound("dead") };
        });
        // With startDelay 0.5 and an interval of 0.1, nothing fires in the first 0.4 s and at
        // least one tick fires by 0.6 s.
        ticker.TickInterval = 0.1f;
        Assert.DoesNotContain("sound: dead", Run("wait 0.4"));
        Assert.Contains("sound: dead", Run("wait 0.2"));
    }

    [Fact]
    public void LifeManagerFiresAtZero()
    {
        InGame();
        var life = Spawn<LifeManager>(l =>
        {
            l.lifeBar = l.gameObject.AddComponent<UISlider>();
            // Starting the bar at exactly one decrease amount makes a single decreaseLife bring it
            // to 0 and fire onLifeIsZero.
            l.lifeBar.value = LevelManager.lifeDecreaseAmount;
            l.onLifeIsZero = Sound("dead");
        });
        Assert.Contains("sound: dead", During(life.decreaseLife));
        Assert.Equal(0, life.lifeBar.value);
        life.increaseLife();
        // Compared to four decimal places because the bar holds a float.
        Assert.Equal(LevelManager.lifeIncreaseAmount, life.lifeBar.value, 4);
        // A decrease after the increase must print nothing, so onLifeIsZero does not fire again
        // here.
        Assert.Equal("", During(life.decreaseLife));
    }

    [Fact]
    public void PressingControllerRepeatsWhileHeldAndAccelerates()
    {
        InGame();
        var pressing = Spawn<PressingController>(p =>
        {
            p.throwEventTo = Sound("moveDown");
            p.onThrow = Sound("reward");
        });
        // Held for one second, the finger fires both throwEventTo and onThrow twice; after
        // fingerUp a further second fires nothing.
        pressing.fingerDown();
        string printed = Run("wait 1");
        Assert.Equal(2, Count(printed, "moveDown"));
        Assert.Equal(2, Count(printed, "reward"));
        pressing.fingerUp();
        Assert.Equal(0, Count(Run("wait 1"), "moveDown"));

        // With accelerateEvent set, fingerDown fires once at once, nothing follows for 1.1 s, and
        // then 5 to 8 repeats arrive within the next 0.4 s.
        pressing.accelerateEvent = 0.09f;
        Assert.Equal(1, Count(During(pressing.fingerDown), "moveDown"));
        Assert.Equal(0, Count(Run("wait 1.1"), "moveDown"));
        Assert.InRange(Count(Run("wait 0.4"), "moveDown"), 5, 8);
    }

    [Fact]
    public void FunctionExecuterRunsItsDelegatesInOrder()
    {
        InGame();
        var executer = Spawn<FunctionExecuter>(f => f.functions = new[] { Sound("noMatch"), Sound("reward") });
        // Comparing the exact text checks both the order and that each delegate runs once.
        Assert.Equal("sound: noMatch\nsound: reward\n", During(executer.execute));
    }

    [Fact]
    public void TweenReseterPlaysItsTweensForwardOnEnableAndBack()
    {
        InGame();
        TweenPosition tween = null;
        // The spawn runs inside During so the sound fired on activation is captured.
        string printed = During(() => Spawn<TweenReseter>(r =>
        {
            tween = r.gameObject.AddComponent<TweenPosition>();
            tween.from = new Vector3(0, 10, 0);
            tween.duration = 0.2f;
            r.tweens = new UITweener[] { tween };
            r.onPlayForward = Sound("nextStage");
        }));
        Assert.Contains("sound: nextStage", printed);
        // Activation puts the tween at its from value, y 10; after its 0.2 s duration it sits at y
        // 0, and playReverse brings it back to 10.
        Assert.Equal(10, tween.transform.localPosition.y);
        Run("wait 0.3");
        Assert.Equal(0, tween.transform.localPosition.y);
        tween.GetComponent<TweenReseter>().playReverse();
        Run("wait 0.3");
        Assert.Equal(10, tween.transform.localPosition.y);
    }

    [Fact]
    public void SelfDeactivaterHidesItsObjectAfterItsTime()
    {
        InGame();
        // With afterTime 0.5 the object is still active at 0.4 s and inactive by 0.6 s.
        var deactivater = Spawn<SelfDeactivater>(s => s.afterTime = 0.5f);
        Run("wait 0.4");
        Assert.True(deactivater.gameObject.activeSelf);
        Run("wait 0.2");
        Assert.False(deactivater.gameObject.activeSelf);
    }

    [Fact]
    public void SwitchedUIHoldsItsTweensAndOpensTheLobbyStore()
    {
        // Only Launch: this test stays in the lobby, where the Title object lives and where
        // switchUI is expected to open the store dialog.
        Launch();
        var tween = Find("Title").AddComponent<TweenScale>();
        var switched = Spawn<SwitchedUI>(s => s.anim = new UITweener[] { tween });
        // The tween is expected disabled right after the spawn, before switchUI is called.
        Assert.False(tween.enabled);
        switched.switchUI();
        Assert.NotNull(Find("StoreDialog"));
    }

    [Fact]
    public void TriggerCheckAndRespawnMovesTheParentBack()
    {
        InGame();
        // At 10 units a second from x 4 the cloud reaches the trigger at x -2 within the 0.6 s
        // wait; a respawn to x 8 plus further leftward movement lands inside 6..8, while y stays
        // 10.
        var cloud = Spawn<Move>(m =>
        {
            m.direction = new Vector3(-1, 0, 0);
            m.speed = 10;
        }, 4, 10);
        // The trigger detects the child piece by its Cloud tag; the piece has a collider and a
        // body with no gravity, so it stays in place on the cloud, and the test then checks the
        // parent cloud's position.
        var piece = new GameObject("CloudPiece") { tag = "Cloud" };
        piece.AddComponent<BoxCollider2D>();
        piece.AddComponent<Rigidbody2D>().gravityScale = 0;
        piece.transform.parent = cloud.transform;
        piece.transform.localPosition = Vector3.zero;
        var respawn = Spawn<TriggerCheckAndRespawn>(t =>
        {
            t.tag = "Cloud";
            t.respawnPosX = 8;
            var box = t.gameObject.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
        }, -2, 10);
        Run("wait 0.6");
        Assert.InRange(cloud.transform.localPosition.x, 6, 8);
        Assert.Equal(10, cloud.transform.localPosition.y);
    }

    [Fact]
    public void RecycleEmptyBlockStopsFallingEmptyCells()
    {
        InGame();
        ClearBoard();
        // Kind 5 is an empty cell; placed at y 12 with gravity on, it falls onto the trigger at y
        // 10.
        var cell = Place(5, 0, 12);
        cell.layer = 0;
        cell.GetComponent<Rigidbody2D>().gravityScale = 1;
        Spawn<RecycleEmptyBlock>(r => r.gameObject.AddComponent<BoxCollider2D>().isTrigger = true, 0, 10);
        Run("wait 1");
        Assert.False(cell.activeSelf);
        Assert.Equal(0, cell.GetComponent<Rigidbody2D>().gravityScale);
        Assert.Equal(0, cell.GetComponent<Rigidbody2D>().velocity.y);
        // The cell is expected hidden with gravity and vertical speed reset, while its layer
        // remains 0.
        Assert.Equal(0, cell.layer);
    }

    [Fact]
    public void DottedLineRendererAnimatesItsLinesAndErasesThem()
    {
        InGame();
        var lines = Find<DottedLineRenderer>("LineDrawer");
        lines.drawLine(new Vector2(0, 11), new Vector2(2, 11), 0.2f, true);
        Run("wait 0.02");
        // The complete segment spans pixels 360 to 520, so 360 to 440 shows the 0.2 s animation
        // part-way through; with the last argument true the line is gone by about 0.22 s.
        Assert.Contains("line (360, 480) - (440, 480)", Screen);
        Run("wait 0.1");
        Assert.DoesNotContain("line (360, 480) - (440, 480)", Screen);
        Run("wait 0.1");
        Assert.DoesNotContain("line", Screen);
        // Duration 0 with false draws the full line and keeps it, and a later animated draw does
        // not remove it.
        lines.drawLine(new Vector2(0, 11), new Vector2(2, 11), 0, false);
        Run("wait 1");
        Assert.Contains("line (360, 480) - (520, 480)", Screen);
        lines.drawLine(new Vector2(0, 12), new Vector2(2, 12), 0.2f, false);
        Run("wait 0.3");
        Assert.Contains("line (360, 480) - (520, 480)", Screen);
    }

    [Fact]
    public void SquashAndStretchSquashesThenSettles()
    {
        InGame();
        var squash = Spawn<SquashAndStretch>(s => s.targetTrans = s.transform);
        squash.playAnim(SquashAndStretch.UP_DOWN_SIDE);
        Run("wait 0.06");
        // Shortly after playAnim the x scale exceeds 1.2; within half a second the state is back
        // to NONE and the scale to exactly 1.
        Assert.True(squash.transform.localScale.x > 1.2f);
        Run("wait 0.5");
        Assert.Equal(AnimState.NONE, squash.animState);
        Assert.Equal(1, squash.transform.localScale.x);
    }

    [Fact]
    public void AllCleanTrackerFindsTwoMatchingNeighboursOfAnEmptySlot()
    {
        InGame();
        var tracker = Find<AllCleanTracker>("BlockGenerator");
        var t = tracker.transform;
        tracker.add(0, 1, "BlockEmpty", t);
        tracker.add(1, 2, "BlockOne", t);
        tracker.commit();
        tracker.add(0, 3, "BlockOne", t);
        // Two BlockOne entries alongside the BlockEmpty make isAllClean false, and removing id 3
        // makes it true again.
        Assert.False(tracker.isAllClean());
        tracker.remove(3);
        Assert.True(tracker.isAllClean());
        tracker.remove(1);
        tracker.remove(2);
        tracker.commit();
        tracker.add(0, 4, "BlockTwo", t);
        tracker.add(1, 5, "BlockEmpty", t);
        tracker.add(2, 6, "BlockTwo", t);
        // BlockTwo, BlockEmpty, BlockTwo is again not all clean, and reset clears the entries so
        // the check passes.
        Assert.False(tracker.isAllClean());
        tracker.reset();
        Assert.True(tracker.isAllClean());
    }
}
