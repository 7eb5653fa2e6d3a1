/*
 * Holds game-wide mode values: build version and game mode are fixed by their getters, while
 * gamePlayMode is a plain static field that any code can set.
 */
using UnityEngine;

public static class GameSetting
{
    public static string TODO = "TODO";
    public enum GameMode
    {
        normal,
        test
    }

    public enum BuildVersion
    {
        easy, normal
    }

    public static GamePlayMode gamePlayMode;
    public enum GamePlayMode
    {
        Endless,
        Tutorial,
        InterChange,
        ElementalLand,
        SurvivalDodging,
    }

    public static BuildVersion buildVersion
    {
        get
        {
            return BuildVersion.normal;
        }
    }
    public static GameMode gameMode
    {
        get
        {
            // This always returns normal, so isTestMode is false and code branching on
            // GameMode.test takes its normal path.
            return GameMode.normal;
        }
    }

    public static bool isTestMode
    {
        get
        {
            if (gameMode == GameMode.test)
                return true;
            else
                return false;
        }
    }
}
