// The host's part of the start: builds the game's four scenes in code, the way Unity would load
// them from their scene files: every object the scripts look up, its inspector values and the
// EventDelegates the code shows wired. The art is blank: sprites, clips and textures are names.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EZObjectPools;
using UnityEngine;
using UnityEngine.Purchasing;

public static class Scenes
{
    /// <summary>
    /// Endpoint that the lobby's CrossMarketingManager receives as getDataUrl.
    /// </summary>
    public const string CrossMarketingUrl = "http://127.0.0.1:5080/get_url";
    /// <summary>
    /// Number of block sprite sets. BuildInGame makes one BlockSprites row per level from 1 to
    /// Levels, and each row holds one sprite per block tag.
    /// </summary>
    public const int Levels = 18;

    // Block columns of the field and the size of one cell (the empty cells tile the field).
    public static readonly float[] Columns = { -3.6f, -1.8f, 0f, 1.8f, 3.6f };
    /// <summary>
    /// Empty cells use CellSize for their colliders, so 80 of them at 1.8 by 2 tile the columns.
    /// BlockSize sizes the block colliders and also sets the character's starting height above the
    /// start block.
    /// </summary>
    public static readonly Vector2 CellSize = new Vector2(1.8f, 2f);
    public static readonly Vector2 BlockSize = new Vector2(1.4f, 1.4f);

    // The field sits well above the world's origin: pool blocks vanish within 2 units of it (Block.FixedUpdate),
    // and the recycler below the field takes every block before it gets there.
    public const float FieldY = 6;

    /// <summary>
    /// Each tag becomes one pool of 20 blocks that are named and tagged after it. The tag's index
    /// picks the sprite, so the "BlockTwo" pool starts with block_1_2.
    /// </summary>
    static readonly string[] BlockTags = { "BlockOne", "BlockTwo", "BlockThree", "BlockFour", "BlockFive" };
    /// <summary>
    /// A character's position in this array is its sprite index, so Tata is character_2 in both the
    /// start scene's CharacterData and the change-character list. The array's length sets
    /// PrefManager.numOfCharacter.
    /// </summary>
    static readonly (string name, CharacterType type)[] Characters =
    {
        ("Popo", CharacterType.NORMAL), ("Pini", CharacterType.NORMAL), ("Tata", CharacterType.UNIQUE),
        ("Momo", CharacterType.UNIQUE), ("Rara", CharacterType.LEGEND), ("Kiki", CharacterType.LEGEND)
    };
    /// <summary>
    /// Every SoundManager gets one EffectAudio per entry here, with a clip of the same name and
    /// volume 1.
    /// </summary>
    static readonly string[] Effects =
    {
        GlobalConstants.SOUND_MATCH_POPONG, GlobalConstants.SOUND_NO_MATCH, GlobalConstants.SOUND_DEAD, GlobalConstants.SOUND_INTRO_RESULT,
        GlobalConstants.SOUND_NEXT_STAGE, GlobalConstants.SOUND_REWARD, GlobalConstants.SOUND_MOVE_DOWN
    };

    /// <summary>
    /// Only the builders are registered here. Program calls this before Host.LoadScene, so the
    /// start scene's name has a builder when it is loaded.
    /// </summary>
    public static void Register()
    {
        Host.AddScene(GlobalConstants.SCENE_START, BuildStart);
        Host.AddScene(GlobalConstants.SCENE_LOBBY, BuildLobby);
        Host.AddScene(GlobalConstants.SCENE_IN_GAME, BuildInGame);
        Host.AddScene(GlobalConstants.SCENE_CHARACTER_CHANGE, BuildChangeCharacter);
    }

    // ---------------------------------------------------------------- start

    static void BuildStart()
    {
        // The start, lobby and change-character scenes all put the camera at y 0. Only the in-game
        // scene raises it to the field.
        MainCamera(0);
        // The start and in-game scenes both build a PrefManager with the same list of prefs. The
        // lobby and change-character scenes build none.
        AddPrefManager();
        var data = Make("CharacterData").AddComponent<CharacterData>();
        // Select's index i names each character's sprite, so Popo gets character_0 and Kiki gets
        // character_5.
        data.infos = Characters.Select((c, i) => new CharacterData.Info { characterName = c.name, type = c.type, sprite = new Sprite("character_" + i) }).ToArray();
        data.normal = new Color(0.7f, 0.7f, 0.7f);
        data.unique = new Color(0.3f, 0.6f, 1f);
        data.legend = new Color(1f, 0.8f, 0.2f);

        var iap = Make("IapManager").AddComponent<IapManager>();
        iap.publicKey = "store-public-key";
        // Android and iOS list the same single non-consumable item under the same id.
        iap.android = new[] { new IapManager.IapItem { id = "unlimited_life", productType = ProductType.NonConsumable } };
        iap.ios = new[] { new IapManager.IapItem { id = "unlimited_life", productType = ProductType.NonConsumable } };

        var social = Make("SocialPlatformManager").AddComponent<SocialPlatformManager>();
        // Each achievement pairs a platform id with a value and a group. The first two share group
        // 1.
        social.android = new[]
        {
            new SocialPlatformManager.Acheivement { platformAcheivementId = "achievement_first_stage", acheivementValue = 50, groupId = 1 },
            new SocialPlatformManager.Acheivement { platformAcheivementId = "achievement_score_1000", acheivementValue = 1000, groupId = 1 },
            new SocialPlatformManager.Acheivement { platformAcheivementId = "achievement_other", acheivementValue = 0, groupId = 2 }
        };
        // iOS gets an empty array instead of being left unset.
        social.ios = new SocialPlatformManager.Acheivement[0];
        social.androidLeaderBoardId = "leaderboard_best_score";

        Make("ApplicationConfig").AddComponent<ApplicationConfig>().targetFrame = 60;
        // GoTo receives only its target scene, the lobby.
        Make("GoTo").AddComponent<GoTo>().targetScene = GlobalConstants.SCENE_LOBBY;
    }

    static PrefManager AddPrefManager()
    {
        var prefs = Make("PrefManager").AddComponent<PrefManager>();
        // Life starts at 5, and the two sound switches start at 1. The best-score entry sets
        // isLongType and leaves initValue unset, unlike the others.
        prefs.prefs = new[]
        {
            Pref("life", 5), Pref("didTutorial", 0), Pref("bgmOn", 1), Pref("effectOn", 1), Pref("coin", 0),
            new Prefs { name = ScoreManager.BEST_SCORE_PREF_NAME, isLongType = true }, Pref("didRate", 0), Pref(PrefManager.CURRENT_CHARACTER_PREF_NAME, 0)
        };
        prefs.numOfCharacter = Characters.Length;
        return prefs;
    }

    /// <summary>
    /// Builds one named pref with a long starting value.
    /// </summary>
    static Prefs Pref(string name, long value)
    {
        return new Prefs { name = name, initValue = value };
    }

    // ---------------------------------------------------------------- lobby

    static void BuildLobby()
    {
        MainCamera(0);
        var ui = Make("UI").transform;
        // The lobby's music is built with playOnAwake false. The change-character scene uses the
        // same clip with true.
        var sound = AddSoundManager("lobby_bgm", false);
        var coin = Make("CoinManager").AddComponent<CoinManager>();
        // The lobby's CoinManager shows its value on this single empty label.
        coin.displayedLabels = new[] { Label("Coin", ui, 2.8f, 7.2f, "") };
        var loading = AddLoading(ui);

        // The same balloon object goes to both the balloon maker and the eraser.
        var baloon = Sprite("Baloon", ui, 2.6f, -3.2f, "facebook_baloon");
        var baloonMaker = Make("FacebookBaloonMaker").AddComponent<FacebookBaloonMaker>();
        baloonMaker.baloon = baloon;
        var sync = Sprite("Sync", ui, -2.8f, 7.2f, "sync");
        var eraser = Make("InAppEraser").AddComponent<InAppEraser>();
        eraser.baloon = baloon;
        eraser.sync = sync;

        // The lobby handler and the store handler share this tagged window object.
        var lobbyWindow = Make("LobbyWindow", ui, tag: "LobbyWindow");
        var lobby = lobbyWindow.AddComponent<lobbyEventHandler>();
        var store = lobbyWindow.AddComponent<StoreEventHandler>();

        // The store dialog starts inactive. Its Quiter is given the dialog itself as the object to
        // close.
        var storeDialog = Make("StoreDialog", ui, active: false);
        var quiter = storeDialog.AddComponent<Quiter>();
        quiter.dialog = storeDialog;
        Label("StoreTitle", storeDialog.transform, 0, 3, "STORE");
        // The watch-ad button is kept so that its UISprite can become the store handler's
        // seeAdsSprite.
        var watchAd = Button("WatchAd", storeDialog.transform, 0, 1.5f, "see_ads", On(store, "showAds"));
        Button("BuyUnlimited", storeDialog.transform, 0, 0, "unlimited_life", On(store, "inApp"));
        Button("Restore", storeDialog.transform, 0, -1.5f, "restore", On(store, "restore"));
        Button("CloseStore", storeDialog.transform, 3, 3, "close", On(quiter, "quit"));
        // The reward animation starts hidden, and its SelfDeactivater has afterTime 1.
        var rewardAnim = Sprite("RewardAnim", ui, 0, 0, "reward_hearts", active: false);
        rewardAnim.AddComponent<SelfDeactivater>().afterTime = 1f;

        var rateDialog = Make("RateDialog", ui, active: false);
        // The rate and quit dialogs each get their own DialogManager. The handler and other wiring
        // hold that manager, not the GameObject.
        var rateManager = rateDialog.AddComponent<DialogManager>();
        var rate = rateDialog.AddComponent<RateDialogEventHandler>();
        rate.dialogManager = rateManager;
        Label("RateTitle", rateDialog.transform, 0, 2, "Do you like the game?");
        Button("GoToRate", rateDialog.transform, -1.5f, 0, "rate_now", On(rate, "goToRate"));
        Button("CancelRate", rateDialog.transform, 1.5f, 0, "later", On(rate, "cancel"));

        var quitDialog = Make("QuitDialog", ui, active: false);
        var quitManager = quitDialog.AddComponent<DialogManager>();
        var quit = quitDialog.AddComponent<QuitDialogEventHandler>();
        quit.dialogManager = quitManager;
        // Before quitting, the quit handler's delegate calls the sound manager's stopBgm.
        quit.onBeforeQuit = On(sound, "stopBgm");
        Label("QuitTitle", quitDialog.transform, 0, 2, "Quit the game?");
        Button("Quit", quitDialog.transform, -1.5f, 0, "quit", On(quit, "quitGame"));
        Button("CancelQuit", quitDialog.transform, 1.5f, 0, "cancel", On(quit, "cancel"));

        // The hidden dialog holds only a label. The lobby handler opens it through the corner
        // button named Hidden.
        var hiddenDialog = Make("HiddenDialog", ui, active: false);
        Label("HiddenTitle", hiddenDialog.transform, 0, 0, "hidden menu");

        Label("Title", ui, 0, 4, "LOBBY");
        Button("Play", ui, 0, 0, "play", On(lobby, "goInGameScene"));
        Button("Character", ui, -2.4f, -3.2f, "character", On(lobby, "goCharacterChange"));
        var rateOrFacebook = Button("RateOrFacebook", ui, 2.4f, -3.2f, "rate", On(lobby, "goRateOrFacebook"));
        // The store button has no delegate when it is made, because its target, the SwitchedUI
        // component, is added to the button's own object afterwards. The click is wired once that
        // component exists.
        var storeButton = Button("Store", ui, 0, -3.2f, "store");
        var switched = storeButton.gameObject.AddComponent<SwitchedUI>();
        // SwitchedUI gets an empty animation array instead of none.
        switched.anim = new UITweener[0];
        storeButton.onClick.Add(On(switched, "switchUI"));
        // Hidden button drawn with sprite "blank" in the screen's lower-left corner.
        Button("Hidden", ui, -4f, -7.5f, "blank", On(lobby, "clickHidden"));

        // The lobby handler is wired after its buttons and dialogs exist, because these fields
        // point at them.
        lobby.rateOrFacebook = rateOrFacebook.GetComponent<UISprite>();
        lobby.rateSpriteName = "rate";
        lobby.facebookSpriteName = "facebook";
        // The lobby handler receives two delegates: one makes the Facebook balloon and the other
        // removes it.
        lobby.onFacebook = On(baloonMaker, "makeBaloon");
        lobby.onRate = On(baloonMaker, "removeBaloon");
        lobby.hiddenDialog = hiddenDialog;
        lobby.rateDialog = rateManager;

        store.loadingWindow = loading;
        store.storeDialog = storeDialog;
        store.rewardAnim = rewardAnim;
        // Watching an ad is set to reward 3 (amountOfReward).
        store.amountOfReward = 3;
        store.seeAdsSprite = watchAd.GetComponent<UISprite>();
        store.nonInAppUIEraser = eraser;
        store.quiter = quiter;

        // The back key opens the quit dialog's DialogManager with show.
        Make("BackKey").AddComponent<AndroidBackKeyHandler>().onPress = On(quitManager, "show");

        // The cross-marketing canvas is placed at local x 3000 under the UI.
        var crossCanvas = Make("CrossCanvas", ui, 3000);
        var cross = Make("CrossMarketingManager").AddComponent<CrossMarketingManager>();
        cross.requestValue = 1;
        cross.getDataUrl = CrossMarketingUrl;
        cross.crossCanvas = crossCanvas;
        cross.img = Make("PromoImage", crossCanvas.transform).AddComponent<UITexture>();
        // The manager keeps the close and go buttons as GameObjects, not as UIButtons.
        cross.buttonX = Button("PromoClose", crossCanvas.transform, 3, 4, "close", On(cross, "quit")).gameObject;
        cross.buttonCheck = Button("PromoGo", crossCanvas.transform, 0, -3, "go", On(cross, "goMarket")).gameObject;
    }

    // ---------------------------------------------------------------- InGame

    static void BuildInGame()
    {
        // The camera and the UI root both sit at FieldY + 7, which is y 13.
        var camera = MainCamera(FieldY + 7);
        var ui = Make("UI", null, 0, FieldY + 7).transform;
        var prefs = AddPrefManager();
        var sound = AddSoundManager("ingame_bgm", true);
        var game = Make("GameManager").AddComponent<GameManager>();
        // The game manager starts paused.
        game.gameState = GameState.PAUSE;

        var score = Make("ScoreManager").AddComponent<ScoreManager>();
        // One QbRollingNumbers fills both the rolling-score and score-text fields, so both names
        // refer to the same label.
        score.scoreRolling = Make("Score", ui, 0, 7.4f).AddComponent<QbRollingNumbers>();
        score.scoreRolling.text = "0";
        score.scoreText = score.scoreRolling;
        score.saver = score.gameObject.AddComponent<Saver>();
        // RestScore starts at "100". The block generator and the breaker both receive this same
        // label.
        var restScore = Label("RestScore", ui, 3.4f, 7.4f, "100");
        // This CoinManager gets its label only later, from the result window.
        var coin = Make("CoinManager").AddComponent<CoinManager>();

        // The field: the map moving down carries the rows; the start block carries the character up.
        var map = Make("MovingMap", Make("Field", null, 0, FieldY).transform);
        // The map moves down at 0.6, with a flipSpeed of 4. The move-down button calls
        // flipMoveSpeed once on press and once on release.
        var move = map.AddComponent<Move>();
        move.direction = new Vector3(0, -1, 0);
        move.speed = 0.6f;
        move.flipSpeed = 4;
        var spawnTicker = map.AddComponent<TimeTicker>();
        // tickInterval is private, so the Serialized helper sets it through reflection to 0.1.
        Serialized(spawnTicker, "tickInterval", 0.1f);
        spawnTicker.startOnWake = true;

        // The start block sits under the first row, its collider on a child tagged Block; the sea starts below both.
        var startBlock = Make("StartBlock", null, 0, FieldY - 1, tag: "StartBlock");
        // The collider and the Block tag are on a child object on layer 8. The sprite and the
        // Block component stay on the parent.
        Box(Make("StartBlockCollider", startBlock.transform, tag: GlobalConstants.BLOCK), BlockSize, 8);
        var startSprite = startBlock.AddComponent<SpriteRenderer>();
        startSprite.sprite = new Sprite("start_block");
        // The start block swaps between its normal sprite and "start_block_on".
        var block = startBlock.AddComponent<Block>();
        block.normal = startSprite.sprite;
        block.playerAttached = new Sprite("start_block_on");

        // The character's y is FieldY - 1 + BlockSize.y / 2 + 0.63, which is 6 - 1 + 0.7 + 0.63 =
        // 6.33. Because 0.63 is half its 1.26 collider height, its bottom sits at 5.7, the start
        // block's top edge.
        var character = Box(Make("Character", null, 0, FieldY - 1 + BlockSize.y / 2 + 0.63f, tag: GlobalConstants.CHARACTER), new Vector2(0.96f, 1.26f), 0);
        // Gravity is 0, so the character's body does not fall.
        character.AddComponent<Rigidbody2D>().gravityScale = 0;
        character.AddComponent<SpriteRenderer>();
        var player = character.AddComponent<Player>();
        player.moveSpeed = 0.5f;
        player.movingCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
        character.AddComponent<FourWayBoundDetector>();
        var shadow = character.AddComponent<ShadowMaker>();
        shadow.thisTrans = character.transform;
        // The shadow is a separate root object at the origin. ShadowMaker holds both the
        // character's transform and the shadow's transform.
        shadow.shadowTrans = Sprite("Shadow", null, 0, 0, "shadow").transform;
        // SquashAndStretch becomes the player's arrival animation, aimed at the character's own
        // transform.
        player.arriveAnim = character.AddComponent<SquashAndStretch>();
        player.arriveAnim.targetTrans = character.transform;

        // Five pools of 20 make 100 pooled blocks, each on layer 8 with zero gravity. A block's
        // attached sprite adds "_on" to its normal sprite, so a block in the third pool uses
        // block_1_3 and block_1_3_on.
        var pools = BlockTags.Select((tag, i) => Pool("Pool" + tag, 20, () =>
        {
            var b = Box(Make(tag, tag: tag), BlockSize, 8);
            b.AddComponent<Rigidbody2D>().gravityScale = 0;
            var sprite = b.AddComponent<SpriteRenderer>();
            sprite.sprite = BlockSprite(1, i);
            var bl = b.AddComponent<Block>();
            bl.normal = sprite.sprite;
            bl.playerAttached = new Sprite(sprite.sprite.name + "_on");
            return b;
        })).ToArray();
        // Empty cells are 80 layer-9 colliders of cell size, tagged BLOCK_EMPTY, with no sprite.
        var emptyPool = Pool("PoolBlockEmpty", 80, () =>
        {
            var b = Box(Make(GlobalConstants.BLOCK_EMPTY, tag: GlobalConstants.BLOCK_EMPTY), CellSize, 9);
            b.AddComponent<Rigidbody2D>().gravityScale = 0;
            return b;
        });

        // The recycler's centre is at FieldY - 21.5, which is -15.5. Its 37-unit height spans -34
        // to 3, so its top edge lies 3 units below FieldY. At 60 wide it is a trigger that holds
        // both recycling components.
        var recycler = Box(Make("Recycler", null, 0, FieldY - 21.5f), new Vector2(60, 37), 0);
        recycler.GetComponent<BoxCollider2D>().isTrigger = true;
        recycler.AddComponent<RecycleObject>();
        recycler.AddComponent<RecycleEmptyBlock>();
        // The side borders' inner faces are at ±4.7. The outermost column at ±3.6, with a block
        // half-width of 0.7, reaches only ±4.3.
        Box(Make("LeftBorder", null, -5.2f, FieldY + 7, tag: GlobalConstants.CHARACTER_OUT_OF_SCREEN), new Vector2(1, 40), 8);
        Box(Make("RightBorder", null, 5.2f, FieldY + 7, tag: GlobalConstants.CHARACTER_OUT_OF_SCREEN), new Vector2(1, 40), 8);
        // The bottom border spans y 1 to 2, under the sea's starting position at 3.
        Box(Make("BottomBorder", null, 0, FieldY - 4.5f, tag: GlobalConstants.CHARACTER_OUT_OF_SCREEN), new Vector2(12, 1), 8);
        // The spike trigger's centre is at FieldY + 15.6, which is y 21.6.
        var spikes = Box(Make("TopSpikes", null, 0, FieldY + 15.6f, tag: GlobalConstants.SPIKE), new Vector2(12, 1), 8);
        spikes.GetComponent<BoxCollider2D>().isTrigger = true;

        // The sea is a 12 by 4 trigger at FieldY - 3. Its SeaControl has initPosY 3 and maxPosY 9,
        // which are both offsets from FieldY.
        var sea = Box(Sprite("Sea", null, 0, FieldY - 3, "sea"), new Vector2(12, 4), 0);
        sea.GetComponent<BoxCollider2D>().isTrigger = true;
        var seaControl = sea.AddComponent<SeaControl>();
        seaControl.speed = 2;
        seaControl.moveUpAmount = 1;
        seaControl.moveDownAmount = 3;
        seaControl.initPosY = FieldY - 3;
        seaControl.maxPosY = FieldY + 3;
        var seaColor = sea.AddComponent<TweenColor>();
        seaColor.to = new Color(1, 0.5f, 0.5f);
        seaColor.duration = 0.3f;
        // The colour tween is disabled when built. SeaAnim is given it as the sea's only
        // animation.
        seaColor.enabled = false;
        var seaAnim = sea.AddComponent<SeaAnim>();
        seaAnim.seaAnim = new[] { seaColor };
        var splash = Sprite("Splash", null, 0, 0, "splash", active: false);
        splash.AddComponent<SelfDeactivater>().afterTime = 1f;

        // Each icon is created hidden, with a scale tween and a fade tween. The breaker later
        // reads both tweens through GetComponent.
        var heart = Icon("HeartIcon", "heart");
        var x = Icon("XIcon", "x");
        var lineDrawer = Make("LineDrawer").AddComponent<DottedLineRenderer>();
        lineDrawer.texture = new Texture2D("dotted_line");
        lineDrawer.lineWidth = 4;

        // The board's rules.
        var generatorObject = Make("BlockGenerator", tag: GlobalConstants.BLOCK_MANAGER);
        var generator = generatorObject.AddComponent<BlockGenerator>();
        var tracker = generatorObject.AddComponent<AllCleanTracker>();
        var blockSprites = generatorObject.AddComponent<BlockSprites>();
        // This gives 18 rows of five sprites, with level l's sprites named block_l_1 to block_l_5.
        blockSprites.blockSet = Enumerable.Range(1, Levels).Select(l => new BlockSprites.rowBlock { blockSprites = Enumerable.Range(0, BlockTags.Length).Select(i => BlockSprite(l, i)).ToArray() }).ToArray();
        var probTable = generatorObject.AddComponent<ProbTable>();
        // Each row has a maxValue and six weights. The maxValues rise through 30, 70 and 100.
        probTable.rows = new[]
        {
            new ProbTable.Row { maxValue = 30, probs = new float[] { 0, 0, 2, 3, 1, 0 } },
            new ProbTable.Row { maxValue = 70, probs = new float[] { 0, 0, 1, 3, 2, 1 } },
            new ProbTable.Row { maxValue = 100, probs = new float[] { 0, 0, 0, 2, 3, 2 } }
        };
        var breaker = Make("PoPongBreaker").AddComponent<PoPongBreaker>();

        var moveDownObject = Make("MoveDownManager");
        var moveDown = moveDownObject.AddComponent<MoveDownManager>();
        // The score ticker also uses a 0.1 interval, but it is not set to startOnWake, unlike the
        // spawn ticker.
        var scoreTicker = moveDownObject.AddComponent<TimeTicker>();
        Serialized(scoreTicker, "tickInterval", 0.1f);
        var effectParent = Make("MoveDownEffectParent", ui, 0, -5);
        // Ten pooled speed effects, each with a SelfDeactivater afterTime of 0.3.
        moveDown.animPool = Pool("PoolMoveDownEffect", 10, () =>
        {
            var effect = Sprite("MoveDownEffect", null, 0, 0, "speed_effect");
            effect.AddComponent<SelfDeactivater>().afterTime = 0.3f;
            return effect;
        });
        moveDown.addScoreTicker = scoreTicker;
        moveDown.animParent = effectParent;
        moveDown.move = move;
        moveDown.blockGen = generator;
        // Each tick of the score ticker calls the move-down manager's addScore.
        scoreTicker.onTick = new[] { On(moveDown, "addScore") };

        var pause = Button("Pause", ui, -3.9f, 7.4f, "pause", On(game, "pauseGame"));
        var moveDownButton = Button("MoveDown", ui, 3.6f, -7.1f, "move_down");
        // The icon starts 0.1 above the button's centre, and its posYDelta is -0.1.
        var icon = Sprite("MoveDownIcon", moveDownButton.transform, 0, 0.1f, "move_down_icon").AddComponent<ButtonIconPositionUpdater>();
        icon.posType = PosType.Local;
        icon.posYDelta = -0.1f;
        var trigger = moveDownButton.gameObject.AddComponent<UIEventTrigger>();
        // Press runs flipMoveSpeed first and release runs it last, so one press and release flips
        // the map's speed twice. Session's press and release commands run these lists.
        trigger.onPress.AddRange(new[] { On(move, "flipMoveSpeed"), On(moveDown, "startPress"), On(icon, "fingerDown") });
        trigger.onRelease.AddRange(new[] { On(moveDown, "stopPress"), On(icon, "fingerUp"), On(move, "flipMoveSpeed") });

        // Each swipe direction calls the matching player move. Finger down and up call scaleDown
        // and scaleUp.
        var swipe = Make("SwipeController").AddComponent<FourWaySwipeController>();
        swipe.onLeftToRightSwipe = On(player, "moveRight");
        swipe.onRightToLeftSwipe = On(player, "moveLeft");
        swipe.onDownToUpSwipe = On(player, "moveUp");
        swipe.onUpToDownSwipe = On(player, "moveDown");
        swipe.onFingerDown = On(player, "scaleDown");
        swipe.onFingerUp = On(player, "scaleUp");

        // The windows.
        var windows = Make("WindowManager").AddComponent<WindowManager>();
        windows.tutorialWindow = Window("TutorialWindow", ui, "How to play: tap between blocks of one colour, swipe to jump");
        // The start button runs two delegates in order: it restarts the game, then stores
        // didTutorial as 1 through setIntValue.
        Button("TutorialStart", windows.tutorialWindow.transform, 0, -3, "start", On(game, "restartGame"), On(prefs, "setIntValue", "didTutorial", 1));

        windows.continueWindow = Window("ContinueWindow", ui, "One more chance?");
        var oneMore = windows.continueWindow.AddComponent<OneMoreChanceEventHandler>();
        Button("ContinueYes", windows.continueWindow.transform, -1.5f, -2, "continue", On(oneMore, "continueGame"));
        Button("ContinueNo", windows.continueWindow.transform, 1.5f, -2, "end", On(oneMore, "endGame"));

        windows.resultWindow = Window("ResultWindow", ui, "RESULT");
        var result = windows.resultWindow.AddComponent<ResultEventHandler>();
        var restart = windows.resultWindow.AddComponent<ContinueEventHandler>();
        result.scoreRolling = Make("ResultScore", windows.resultWindow.transform, 0, 3).AddComponent<QbRollingNumbers>();
        result.bestScore = Label("BestScore", windows.resultWindow.transform, 0, 2, "");
        result.share = windows.resultWindow.AddComponent<UniShare>();
        // The in-game coin display is placed on the result window, replacing the empty label set.
        coin.displayedLabels = new[] { Label("ResultCoin", windows.resultWindow.transform, 0, 1, "") };
        var resultButtons = new (string name, MonoBehaviour target, string method)[]
        {
            ("Restart", restart, "restartGame"), ("Home", result, "goHome"), ("Share", result, "shareResult"), ("Rank", result, "showRank"),
            ("Achievement", result, "showAchievement"), ("CoinReward", result, "showCoinRewardAd"), ("Credit", result, "showCredit"),
            ("InApp", result, "showInAppPurchase"), ("Gacha", result, "showGacha")
        };
        // The buttons are laid out in rows of three: i % 3 gives x -3, 0 or 3, and i / 3 gives y
        // -1, -2.5 or -4. For example, Credit is i 6, so it goes to (-3, -4) with sprite "credit".
        for (int i = 0; i < resultButtons.Length; i++)
        {
            var (name, target, method) = resultButtons[i];
            Button(name, windows.resultWindow.transform, -3 + 3 * (i % 3), -1 - 1.5f * (i / 3), name.ToLowerInvariant(), On(target, method));
        }

        windows.pauseWindow = Window("PauseWindow", ui, "PAUSE");
        var pauseHandler = windows.pauseWindow.AddComponent<PauseEventHandler>();
        Button("Resume", windows.pauseWindow.transform, 0, 1.5f, "resume", On(pauseHandler, "resume"));
        // The pause handler keeps both toggle buttons. They are built with the sprite toggle_on.
        pauseHandler.bgm = Button("BgmToggle", windows.pauseWindow.transform, -1.5f, 0, "toggle_on", On(pauseHandler, "toggleBgm"));
        pauseHandler.effect = Button("EffectToggle", windows.pauseWindow.transform, 1.5f, 0, "toggle_on", On(pauseHandler, "toggleEffect"));
        Button("PauseTutorial", windows.pauseWindow.transform, -1.5f, -1.5f, "tutorial", On(pauseHandler, "showTutorial"));
        Button("Lobby", windows.pauseWindow.transform, 1.5f, -1.5f, "lobby", On(pauseHandler, "goLobby"));

        windows.creditWindow = Window("CreditWindow", ui, "Made by the developers");
        var credit = windows.creditWindow.AddComponent<CreditEventHandler>();
        Button("CreditBack", windows.creditWindow.transform, 0, -3, "back", On(credit, "hideCreditAndShowResult"));

        windows.nextStageWindow = Window("NextStageWindow", ui, "NEXT STAGE");
        var panel = Make("NextStagePanel", windows.nextStageWindow.transform);
        var panelTween = panel.AddComponent<TweenPosition>();
        // The next-stage panel's tween starts at y 10 and lasts 0.5.
        panelTween.from = new Vector3(0, 10, 0);
        panelTween.duration = 0.5f;
        var thumbnails = windows.nextStageWindow.AddComponent<ThumbnailChanger>();
        // The five thumbnails sit at x -3.6, -1.8, 0, 1.8 and 3.6, the same as Columns. For
        // example, i 3 gives -3.6 + 3.6 = 0.
        thumbnails.sprites = Enumerable.Range(1, 5).Select(i => Make("Thumbnail" + i, panel.transform, -3.6f + 1.8f * (i - 1), 1).AddComponent<UISprite>()).ToArray();
        // The thumbnails start with the level-1 names thumb_block_1_1 to thumb_block_1_5, indexed
        // from 0 in this loop.
        for (int i = 0; i < 5; i++) thumbnails.sprites[i].spriteName = "thumb_block_1_" + (i + 1);
        var nextStageAnim = windows.nextStageWindow.AddComponent<TweenReseter>();
        nextStageAnim.tweens = new UITweener[] { panelTween };
        // The TweenReseter resets the panel tween, and its onPlayForward delegate calls
        // changeSprite on the thumbnails.
        nextStageAnim.onPlayForward = On(thumbnails, "changeSprite");
        // The NextStage button calls the generator's resetStage.
        Button("NextStage", panel.transform, 0, -2, "go", On(generator, "resetStage"));

        windows.storeWindow = Window("StoreWindow", ui, "STORE");
        // The life window has an empty title. Its label sits to the right of a hidden
        // heart_minus_one sprite.
        windows.lifeWindow = Window("LifeWindow", ui, "");
        var lifeLabel = windows.lifeWindow.AddComponent<LifeLabel>();
        lifeLabel.lifeLabel = Label("Life", windows.lifeWindow.transform, 0.6f, 0, "");
        lifeLabel.animLabel = Sprite("LifeAnim", windows.lifeWindow.transform, -0.6f, 0, "heart_minus_one", active: false);
        windows.censoredWindow = Window("CensoredWindow", ui, "paused while away");

        // One spawn position per column, at (c, 0, 0): (-3.6, 0, 0) through (3.6, 0, 0).
        generator.spawnPos = Columns.Select(c => new Vector3(c, 0, 0)).ToArray();
        generator.pools = pools;
        generator.emptyBlockPool = emptyPool;
        generator.spawnTargetTrans = map.transform;
        generator.allCleanTracker = tracker;
        generator.popongBreaker = breaker;
        generator.movingMapTrans = map.transform;
        generator.move = move;
        generator.nextStageAnim = nextStageAnim;
        generator.blockSprites = blockSprites;
        generator.seaControl = seaControl;
        generator.restScore = restScore;
        generator.probTable = probTable;
        generator.moveDownManager = moveDown;
        // The spawn ticker is wired now that the generator exists. Every 0.1 tick, it calls
        // checkHaveToRespawn.
        spawnTicker.onTick = new[] { On(generator, "checkHaveToRespawn") };

        breaker.allCleanTracker = tracker;
        breaker.lineDrawer = lineDrawer;
        breaker.heartIcon = heart.transform;
        breaker.xIcon = x.transform;
        breaker.heartScaleAnim = heart.GetComponent<TweenScale>();
        breaker.xScaleAnim = x.GetComponent<TweenScale>();
        breaker.heartColorAnim = heart.GetComponent<TweenColor>();
        breaker.xColorAnim = x.GetComponent<TweenColor>();
        breaker.seaControl = seaControl;
        breaker.seaAnim = seaAnim;
        breaker.restScore = restScore;
        breaker.blockGenerator = generator;
        breaker.pauseTrans = pause.transform;
        breaker.moveDownTrans = moveDownButton.transform;
        // The breaker gets the main camera as its UICamera, together with the pause and move-down
        // buttons' transforms.
        breaker.UICamera = camera;

        var seaChecker = sea.AddComponent<TriggingChecker>();
        // When the character enters the sea, the game manager's endGame runs.
        seaChecker.enterObjects = new[] { new TriggingChecker.enterObject { tag = GlobalConstants.CHARACTER, onEnter = new[] { On(game, "endGame") } } };
        seaChecker.anim = splash;
        seaChecker.popongAnim = breaker;
        var spikesChecker = spikes.AddComponent<TriggingChecker>();
        // The spikes reuse the sea's array object itself, so they also call endGame when the
        // character enters. Only their hit animation is their own.
        spikesChecker.enterObjects = seaChecker.enterObjects;
        spikesChecker.anim = Sprite("SpikesHit", null, 0, 0, "spikes_hit", active: false);
        spikesChecker.anim.AddComponent<SelfDeactivater>().afterTime = 1f;
        spikesChecker.popongAnim = breaker;
    }

    /// <summary>
    /// The level and a 0-based index give a 1-based sprite name: level 2, index 4 gives
    /// "block_2_5".
    /// </summary>
    static Sprite BlockSprite(int level, int index)
    {
        return new Sprite("block_" + level + "_" + (index + 1));
    }

    /// <summary>
    /// The scale tween starts at half size and the fade ends at zero alpha, both lasting 0.2.
    /// </summary>
    static GameObject Icon(string name, string sprite)
    {
        var icon = Sprite(name, null, 0, 0, sprite, active: false);
        var scale = icon.AddComponent<TweenScale>();
        scale.from = new Vector3(0.5f, 0.5f, 1);
        scale.duration = 0.2f;
        var color = icon.AddComponent<TweenColor>();
        color.to = new Color(1, 1, 1, 0);
        color.duration = 0.2f;
        return icon;
    }

    /// <summary>
    /// The make delegate creates objects active. Each one is then placed under the pool and
    /// deactivated before it joins ObjectList, so a pool of size n starts with n inactive children.
    /// </summary>
    static EZObjectPool Pool(string name, int size, System.Func<GameObject> make)
    {
        var pool = Make(name).AddComponent<EZObjectPool>();
        for (int i = 0; i < size; i++)
        {
            var obj = make();
            obj.transform.parent = pool.transform;
            obj.SetActive(false);
            pool.ObjectList.Add(obj);
        }
        return pool;
    }

    /// <summary>
    /// The title label's name replaces "Window" with "Title", so "LoadingWindow" gets
    /// "LoadingTitle". Every window starts inactive.
    /// </summary>
    static GameObject Window(string name, Transform ui, string title)
    {
        var window = Make(name, ui, active: false);
        Label(name.Replace("Window", "Title"), window.transform, 0, 4, title);
        return window;
    }

    // ---------------------------------------------------------------- changeCharacter

    static void BuildChangeCharacter()
    {
        MainCamera(0);
        var ui = Make("UI").transform;
        AddSoundManager("lobby_bgm", true);
        var loading = AddLoading(ui);
        var scroll = Make("ScrollView", ui).AddComponent<ScrollViewManager>();
        // Character items are spaced 3 apart on x under one list, whose UICenterOnChild is what
        // Session's center command moves.
        var list = Make("CharacterList", ui, 0, 1);
        scroll.uiCenterOnChild = list.AddComponent<UICenterOnChild>();
        scroll.characterSprites = Characters.Select((c, i) =>
        {
            var item = Make("Character" + i, list.transform, 3 * i, 0);
            var sprite = Make("CharacterSprite" + i, item.transform);
            // Each character sprite has a tween towards a 0.2 rise on y. It is built disabled.
            var bob = sprite.AddComponent<TweenPosition>();
            bob.to = new Vector3(0, 0.2f, 0);
            bob.enabled = false;
            var ui2 = sprite.AddComponent<UISprite>();
            ui2.spriteName = "character_" + i;
            return ui2;
        }).ToArray();
        scroll.chracterName = Label("CharacterName", ui, 0, -2, "");
        scroll.chracterType = Label("CharacterType", ui, 0, -3, "");
        var change = Make("CharacterChange").AddComponent<CharacterChangeEventHandler>();
        change.scrollViewManager = scroll;
        change.loading = loading;
        // The scroll manager keeps the select button. Clicking it runs selectCharacter on the
        // change handler.
        scroll.selectButton = Button("Select", ui, 0, -5, "select", On(change, "selectCharacter"));
        Button("Home", ui, -3.6f, 7.2f, "home", On(change, "goHome"));
        Button("RestoreCharacter", ui, 3.6f, 7.2f, "restore", On(change, "restoreCharacter"));
    }

    // ---------------------------------------------------------------- shared parts

    static Camera MainCamera(float y)
    {
        // Every scene's camera is tagged MainCamera and has an orthographic size of 8.
        var camera = Make("Main Camera", null, 0, y, tag: "MainCamera").AddComponent<Camera>();
        camera.orthographicSize = 8;
        return camera;
    }

    static SoundManager AddSoundManager(string bgm, bool playOnAwake)
    {
        var sound = Make("SoundManager").AddComponent<SoundManager>();
        // Music and effects each get an AudioSource on their own child object of the manager.
        sound.bgmAudioSource = Make("Bgm", sound.transform).AddComponent<AudioSource>();
        sound.effectAudioSource = Make("Effect", sound.transform).AddComponent<AudioSource>();
        sound.bgm = new AudioClip(bgm);
        sound.playOnAwake = playOnAwake;
        sound.effects = Effects.Select(e => new EffectAudio { name = e, clip = new AudioClip(e), volume = 1 }).ToArray();
        return sound;
    }

    static Loading AddLoading(Transform ui)
    {
        // The Loading component sits at the root, while its window sits under the UI.
        var loading = Make("Loading").AddComponent<Loading>();
        loading.window = Window("LoadingWindow", ui, "Loading...");
        return loading;
    }

    /// <summary>
    /// The tag is set first. The position is set after the parent, so x and y are relative to the
    /// parent, or are world coordinates when there is none. Activation comes last.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, bool active = true, string tag = null)
    {
        var obj = new GameObject(name);
        if (tag != null) obj.tag = tag;
        obj.transform.parent = parent;
        obj.transform.localPosition = new Vector3(x, y, 0);
        obj.SetActive(active);
        return obj;
    }

    static GameObject Box(GameObject obj, Vector2 size, int layer)
    {
        // Sets both the collider size and the layer, then returns the same object so calls can
        // nest around Make.
        obj.AddComponent<BoxCollider2D>().size = size;
        obj.layer = layer;
        return obj;
    }

    static GameObject Sprite(string name, Transform parent, float x, float y, string sprite, bool active = true)
    {
        var obj = Make(name, parent, x, y, active);
        // Each call creates a new Sprite from the name alone.
        obj.AddComponent<SpriteRenderer>().sprite = new Sprite(sprite);
        return obj;
    }

    static UILabel Label(string name, Transform parent, float x, float y, string text)
    {
        var label = Make(name, parent, x, y).AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    static UIButton Button(string name, Transform parent, float x, float y, string sprite, params EventDelegate[] onClick)
    {
        // The UISprite gets no sprite name. Only UIButton.normalSprite receives it, and the
        // onClick delegates keep their argument order.
        var obj = Make(name, parent, x, y);
        obj.AddComponent<UISprite>();
        var button = obj.AddComponent<UIButton>();
        button.normalSprite = sprite;
        button.onClick.AddRange(onClick);
        return button;
    }

    // A private field that the inspector sets ([SerializeField]).
    static void Serialized(object target, string field, object value)
    {
        // The field is looked up by name among non-public instance fields. If no such field
        // exists, GetField returns null and SetValue throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    static EventDelegate On(MonoBehaviour target, string method, params object[] arguments)
    {
        // Pairs the target with the method's name and any arguments, such as the pref name and
        // value in the tutorial's start button.
        return new EventDelegate(target, method, arguments);
    }
}
