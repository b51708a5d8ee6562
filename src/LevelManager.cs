/*
 * Static tuning values shared by every scene. Because they survive scene loads,
 * StoreEventHandler.Start sets currentLevel and blockMoveSpeed back to their starting values.
 */
using UnityEngine;

public class LevelManager
{
    public static float blockGenSpeed = 0.5f;
    public static float blockMovingSpeed = 2f;
    public static int numOfMaxSpike = 1;
    public static int numOfEmptyLine = 1;
    public static float lifeDecreaseAmount = 0.0014f;
    public static float lifeIncreaseAmount = 0.04f;
    public static long scoreIncreaseAmount = 11;
    public static int currentLevel = 1;
    public static int maxLevel = 18;
    public static float seaMoveAmount = 0.3f;
    public static float blockMoveSpeed = 0.6f;
    public static float blockMoveSpeedIncreaseAmount = 0.01f;
}
