// The host's part of the game: starts the game server's stand-in on loopback, points the game at it, opens the Login
// scene and steps the frame loop until the scene that the game moves on to has loaded; then prints the signed-in player.
using System;
using System.IO;
using System.Threading;
using UnityEngine;

static class Program
{
    static int Main()
    {
        string dataFile = GameServer.DataFileFromEnvironment() ?? Path.Combine(Application.persistentDataPath, "GameServer.json");
        string url = GameServer.Start(GameServer.PortFromEnvironment(), dataFile);
        Console.WriteLine("Game server: " + url);

        string nextScene = LoginScene.SignIn(url, Run);

        EngineLoop.ApplicationQuit();
        EngineLoop.Step();
        GameServer.Stop();
        if (nextScene == null)
        {
            Console.WriteLine("The game did not leave the Login scene.");
            return 1;
        }
        PlayerData player = DataManager.Instance.playerData;
        Console.WriteLine("Scene: " + nextScene);
        Console.WriteLine("Player: " + (string.IsNullOrEmpty(player.name) ? "(no name yet)" : player.name) + " (" + player.userId + ")");
        Console.WriteLine("Gold: " + player.gold + ", diamonds: " + player.diamond + ", stamina: " + player.staminaInfo.stamina);
        return 0;
    }

    // Steps the frame loop in real time (the game server answers between frames) until done, or for the given seconds.
    static bool Run(Func<bool> done, float seconds)
    {
        return EngineLoop.RunUntil(() =>
        {
            Thread.Sleep((int)(EngineLoop.step * 1000f));
            return done();
        }, (int)(seconds / EngineLoop.step));
    }
}
