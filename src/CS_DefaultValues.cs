/*
 * Holds compile-time constants only: default player settings, per-game score and time values,
 * per-car speeds, and limits. It derives from MonoBehaviour, but the constants are read through
 * the class name without any instance.
 */
using UnityEngine;

public class CS_DefaultValues : MonoBehaviour
{
    public const string PLAYER_NAME = "Player 1";
    public const int PLAYER_MONEY = 0;
    public const int PLAYER_UNLOCK = 1;
    public const int PLAYER_GATECOUNT = 1;
    public const int PLAYER_SOUND = 50;
    public const int PLAYER_MUSIC = 50;
    public const int PLAYER_FULLSCREEN = 1;
    public const int PLAYER_ADVLIGHT = 1;
    public const int PLAYER_SHADOW = 1;
    public const int PLAYER_ASSETLV = 0;
    public const int PLAYER_TUTORIAL = 0;

    public const int NUM_DOLLY = 2;

    public const int SCORE_GAME_1 = 1000;
    public const int SCORE_GAME_2 = 100;
    public const int SCORE_GAME_3 = 100;
    public const int SCORE_GAME_4 = 100;
    public const int SCORE_GAME_5 = 100;
    public const int SCORE_GAME_6 = 100;
    public const int SCORE_GAME_7 = 100;

    public const int TIME_GAME_1 = 0;
    public const int TIME_GAME_2 = 15;
    public const int TIME_GAME_3 = 0;
    public const int TIME_GAME_4 = 0;
    public const int TIME_GAME_5 = 30;
    public const int TIME_GAME_6 = 30;
    public const int TIME_GAME_7 = 0;

    /// <summary>
    /// These are floats, unlike the integer score and time values above; cars 1 and 7 default
    /// slower than the rest.
    /// </summary>
    public const float SPEED_CAR_1 = 3f;
	public const float SPEED_CAR_2 = 4.5f;
	public const float SPEED_CAR_3 = 4.5f;
	public const float SPEED_CAR_4 = 4.5f;
    public const float SPEED_CAR_5 = 4.5f;
    public const float SPEED_CAR_6 = 4.5f;
    public const float SPEED_CAR_7 = 3f;

    public const int MAX_GEAR = 3;
    /// <summary>
    /// Matches the highest gate ID that CS_ControlCenter reserves, since it handles IDs 1 to 9.
    /// </summary>
    public const int MAX_GATE = 9;
    public const int MAX_MISSION = 26;
    public const int MAX_ENABLE_GATE = 4;
}
