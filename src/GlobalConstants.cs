/*
 * Shared string keys for tags, layers, sound effects and scene names, plus two values used across
 * the game.
 */
using UnityEngine;

public static class GlobalConstants{

    public const string CHARACTER = "Character";
    public const string RIGHT_BORDER = "RightBorder";
    public const string LEFT_BORDER = "LeftBorder";
    public const string BOTTOM_BORDER = "BottomBorder";
    public const string TOP_BORDER = "TopBorder";
    public const string BLOCK = "Block";
    public const string SPIKE = "Spike";
    public const string CHARACTER_OUT_OF_SCREEN = "CharDeathBorder";
    public const string LAYER_COLLISION = "Collision";
    public const string LAYER_COLLISION_TWO = "CollisionTwo";
    public const string LAYER_DEFAULT = "Default";
    public const string BLOCK_BREAKER = "BlockBreaker";
    public const string BLOCK_MANAGER = "BlockManager";
    public const string BLOCK_EMPTY = "BlockEmpty";

    /// <summary>
    /// Sound keys must equal an EffectAudio name in SoundManager.effects, or playEffect plays
    /// nothing.
    /// </summary>
    public const string SOUND_MATCH_POPONG = "matchPopong";
    public const string SOUND_NO_MATCH = "noMatch";
    public const string SOUND_DEAD = "dead";
    public const string SOUND_INTRO_RESULT = "resultIntro";
    public const string SOUND_NEXT_STAGE = "nextStage";
    public const string SOUND_REWARD = "reward";
    public const string SOUND_MOVE_DOWN = "moveDown";

    /// <summary>
    /// Scene names go to Application.LoadLevel and must match scenes in the build.
    /// </summary>
    public const string SCENE_START = "start";
    public const string SCENE_LOBBY = "lobby";
    public const string SCENE_IN_GAME = "InGame";
    public const string SCENE_CHARACTER_CHANGE = "changeCharacter";

    /// <summary>
    /// Same value as PrefManager.NULL.
    /// </summary>
    public const int INTEGER_NULL = -1;
    /// <summary>
    /// Static, so it keeps its value across scene loads until the app exits.
    /// </summary>
    public static bool isShowedCrossMarketing = false;
}
