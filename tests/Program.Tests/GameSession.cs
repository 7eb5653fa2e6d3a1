// The host's part for the tests: the game server's stand-in, the Login scene as the example builds it, a signed-in
// player, and the frame loop stepped until what a test waits for has happened.
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class GameSession
{
    public static string ServerUrl { get; private set; }
    /// <summary>
    /// This counts the default nicknames handed out in this run, so they never repeat: the first is
    /// Tester1, the next Tester2.
    /// </summary>
    static int accounts;

    // The server stand-in's record of the signed-in player.
    public static GameServerStandIn.Player Player { get { return GameServer.Players.ByAccessToken(WebserviceHelper.Instance.accessToken); } }

    // A fresh engine and PlayerPrefs folder, then the Login scene signs in a new guest; returns the next scene's name.
    public static string SignInAsNewGuest()
    {
        string folder = Path.Combine(Path.GetTempPath(), "MonsterTrainerTests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
        return SignIn();
    }

    // A new guest who has created the account (the nickname, unique by default, and the first Quadevia, as RegisterController sends them)
    // and signs in again with it; tutorialDone stands for an account that has finished the tutorials.
    public static string SignInWithAccount(string nickname = null, bool tutorialDone = true)
    {
        nickname = nickname ?? "Tester" + ++accounts;
        Assert.Equal("Intro", SignInAsNewGuest());
        bool named = false;
        // The callback sets named only on success. A failure leaves it false, so Run uses its full
        // time and the assert below fails.
        WebserviceHelper.Instance.ChooseName(nickname, IMountInfo.MountType.Quadevia_00, (success, error, response) => named = success);
        Assert.True(Run(() => named), "ChooseName failed");
        if (tutorialDone) Player.tutorialStage = (int)StepByStepTutorialStage.None;
        return SignIn();
    }

    // Signs the same player in again (a restart of the game: the engine reset, PlayerPrefs kept).
    public static string SignIn()
    {
        // A scene that a test left loading finishes first: the loader's flag outlives the engine's reset.
        Run(() => !SceneLoader.isLoading);
        EngineLoop.Reset();
        Input.SetTouches();
        if (ServerUrl == null) ServerUrl = GameServer.Start(0);
        return LoginScene.SignIn(ServerUrl, Run);
    }

    // Steps frames until done (HTTP answers arrive between frames), for at most the given seconds of game time.
    public static bool Run(Func<bool> done, float seconds = 30f)
    {
        // The frame limit is seconds / step, truncated. With a step of 0.02, the default 30 s is
        // 1500 frames.
        return EngineLoop.RunUntil(() =>
        {
            // The pause gives HTTP answers time to arrive. Without it, the frames could run out
            // before a reply comes.
            Thread.Sleep(1);
            return done();
        }, (int)(seconds / EngineLoop.step));
    }

    // Runs a part of a test and answers what the game logged meanwhile (written on to the console as well).
    public static string Logged(Action part)
    {
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(log);
        try
        {
            part();
        }
        finally
        {
            // The console is restored even when part throws. The text is then echoed so the log
            // still shows it.
            Console.SetOut(console);
            Console.Write(log.ToString());
        }
        return log.ToString();
    }

    public static void Step(float seconds)
    {
        // done is never true, so this always runs the full time.
        Run(() => false, seconds);
    }

    public static T Child<T>(GameObject parent, string name) where T : Component
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent.transform, false);
        // GetComponent comes first because the object already has a RectTransform, and a second
        // transform cannot be added.
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    public static void Tap(Button button)
    {
        // The click goes straight to the button with no raycast, so its position and anything
        // covering it do not matter.
        button.OnPointerClick(new PointerEventData(EventSystem.current));
    }
}
