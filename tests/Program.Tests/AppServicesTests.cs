// Jobs 23-26: the new day and notifications, the local save, dialogues in play and the word filter.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using MonsterTrainer;
using Xunit;

public class AppServicesTests
{
    // A root object whose components wake up together once their fields are set, as a scene's objects do.
    static GameObject Root(string name)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.SetActive(false);
        return go;
    }

    // The game's data and the managers that the game's first scene starts with.
    static void Managers()
    {
        // Renamed because Instantiate names the copy with a "(Clone)" suffix; this gives it the
        // prefab's plain name.
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>("GameInformation")).name = "GameInformation";
        GameObject managers = Root("Managers");
        managers.AddComponent<AudioManager>();
        // Activation comes last, so AudioManager wakes only after it is on the object.
        managers.SetActive(true);
    }

    // A tap anywhere on the screen: the "Fire1" button held for one frame.
    static void TapScreen()
    {
        // Two frames are needed: one in which the button is seen held, and one in which it is let
        // go, so the next tap starts from a released button.
        Input.SetMouseButton(0, true);
        EngineLoop.Step();
        Input.SetMouseButton(0, false);
        EngineLoop.Step();
    }

    // The game started again: what DataManager holds comes back from the saved file.
    static void RestartDataManager()
    {
        // The private static field is reached by reflection; the tests then rely on the next
        // DataManager.Instance building a new instance, which reads the saved file.
        typeof(DataManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    // Where DataManager keeps the saved game.
    static string SaveFile()
    {
        // The path is read from a private static field, so the tests use the same file that
        // DataManager writes and reads.
        return (string)typeof(DataManager).GetField("filePath", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
    }

    // ---- 23. New day and notifications ----

    static List<string> ScheduledNotificationTitles()
    {
        // Only ids that the plugin's table still holds give a title, and titles come in the order
        // of androidLocalNotificationIds, so the assertions below also check the order.
        var titles = new List<string>();
        foreach (int id in DataManager.Instance.androidLocalNotificationIds)
        {
            Prime31.AndroidNotificationConfiguration config;
            if (Prime31.EtceteraAndroid.scheduledNotifications.TryGetValue(id, out config)) titles.Add(config.title);
        }
        return titles;
    }

    [Fact]
    public void NewServerDayResetsDailyValuesAndPauseSchedulesNotifications()
    {
        // SignInWithAccount returns the name of the scene it reaches; "MainMenu" means the sign-in
        // went through.
        Assert.Equal("MainMenu", GameSession.SignInWithAccount("DayTester"));
        ApplicationManager app = ApplicationManager.instance;
        DataManager data = DataManager.Instance;

        // The home screen's answer carries the server's date: the day the player last played was yesterday.
        WSHomeScreenResponse home = null;
        WebserviceHelper.Instance.GetHomeScreenData((success, error, response) => home = response);
        // The callback stores the answer; the assertion fails if Run never sees it arrive.
        Assert.True(GameSession.Run(() => home != null));
        // Only the day is kept, so today is the server's midnight and the day checks below compare
        // whole dates.
        DateTime today = DateTime.Parse(home.date).Date;
        // These values stand for a player who last played yesterday and used some of the daily
        // allowances; SetServerDate sees a new day and resets each of them.
        data.lastLogedInDate = today.AddDays(-1);
        data.playerData.usedFreeReviveCount = 1;
        data.luckyWheelData.numberOfAdsWatched = 2;
        data.luckyWheelData.numberOfFreeRoll = 0;
        app.SetServerDate(DateTime.Parse(home.date));
        Assert.Equal(today, data.lastLogedInDate);
        Assert.Equal(0, data.playerData.usedFreeReviveCount);
        Assert.Equal(0, data.luckyWheelData.numberOfAdsWatched);
        // The free rolls are not reset to zero but refilled to the per-day count from the game's
        // data.
        Assert.Equal(GameInformation.instance.luckyWheelInfo.numberOfFreeRollPerDay, data.luckyWheelData.numberOfFreeRoll);

        // A moment before the server's midnight nothing resets; the countdown brings the new day.
        data.playerData.usedFreeReviveCount = 1;
        bool newDay = false;
        // The handler is kept in a variable so it can be removed again in the finally block; the
        // event is static, so a handler left on it would outlive this test.
        Action onNewDay = () => newDay = true;
        ApplicationManager.onNewDayArrived += onNewDay;
        try
        {
            // 100 ms before the next midnight: still today, so nothing resets yet, and the
            // countdown must reach midnight within Run's 10 seconds.
            app.SetServerDate(today.AddDays(1).AddMilliseconds(-100));
            Assert.Equal(1, data.playerData.usedFreeReviveCount);
            Assert.True(GameSession.Run(() => newDay, 10f));
        }
        finally
        {
            ApplicationManager.onNewDayArrived -= onNewDay;
        }
        // The new day moves the last login date forward by exactly one day and resets the revives
        // again.
        Assert.Equal(today.AddDays(1), data.lastLogedInDate);
        Assert.Equal(0, data.playerData.usedFreeReviveCount);

        // Leaving the app with full wings schedules only the new week's notification and saves the game.
        data.playerData.ResetStaminaInfo();
        EngineLoop.ApplicationPause(true);
        // With full wings there is nothing to wait for, so only the weekly notification is
        // scheduled.
        Assert.Equal(new[] { "New week" }, ScheduledNotificationTitles());
        // Raising the server's diamonds while paused gives the resume something to fetch: the
        // local value catches up only if the app really asks the server again.
        GameSession.Player.diamond += 7;
        EngineLoop.ApplicationPause(false);
        // Resuming cancels the scheduled notifications and empties the id list.
        Assert.Empty(data.androidLocalNotificationIds);
        // Coming back refreshes the player's resources from the server.
        Assert.True(GameSession.Run(() => data.playerData.diamond == GameSession.Player.diamond));

        // With few wings left, the player is also told when they are full again; coming back cancels them all.
        int maxStamina = data.playerData.maxStamina;
        // Spending the whole current stamina leaves none, so a refill notification is due.
        data.playerData.ConsumeStamina(data.playerData.staminaInfo.stamina);
        // A gold value set just before the pause lets the restart at the end show that the pause
        // wrote the save.
        data.playerData.gold = 4321;
        EngineLoop.ApplicationPause(true);
        // Copied before the resume empties the list, so the cancellation can be checked
        // afterwards.
        List<int> ids = new List<int>(data.androidLocalNotificationIds);
        Assert.Equal(new[] { "Wings full", "New week" }, ScheduledNotificationTitles());
        // ids[0] is the "Wings full" notification, as the order checked above shows.
        long wingsFullIn = Prime31.EtceteraAndroid.scheduledNotifications[ids[0]].secondsFromNow;
        // A refill from zero takes maxStamina times timeFor1Stamina seconds; the lower bound
        // leaves 5 seconds for time already gone by. For instance, 5 wings at 300 s each would
        // allow 1495 to 1500.
        Assert.InRange(wingsFullIn, maxStamina * PlayerData.timeFor1Stamina - 5, maxStamina * PlayerData.timeFor1Stamina);
        EngineLoop.ApplicationPause(false);
        Assert.Empty(data.androidLocalNotificationIds);
        // Cancelling removes each id from the plugin's table too, not only from the game's list.
        Assert.DoesNotContain(ids, id => Prime31.EtceteraAndroid.scheduledNotifications.ContainsKey(id));

        // What was saved on leaving loads back when the game starts again.
        RestartDataManager();
        Assert.Equal("DayTester", DataManager.Instance.playerData.name);
        Assert.Equal(4321, DataManager.Instance.playerData.gold);
        Assert.Equal(today.AddDays(1), DataManager.Instance.lastLogedInDate);
        Assert.NotEmpty(DataManager.Instance.mountData.listMountDetail);
        // data still points at the instance from before the restart, so the counts compare the
        // mounts before and after the reload.
        Assert.Equal(data.mountData.listMountDetail.Count, DataManager.Instance.mountData.listMountDetail.Count);
    }

    [Fact]
    public void LeavingTheAppDuringPlaySchedulesNothingAndDoesNotSave()
    {
        Assert.Equal("MainMenu", GameSession.SignInWithAccount("PlayTester"));
        // An explicit save first, so the file's bytes are a known snapshot to compare with.
        DataManager.Save();
        byte[] saved = System.IO.File.ReadAllBytes(SaveFile());
        SceneManager.LoadScene("GamePlay");
        // One frame lets the scene load take effect before the pause.
        EngineLoop.Step();
        // A change that would show up in the file if the pause saved the game.
        DataManager.Instance.playerData.gold += 100;

        EngineLoop.ApplicationPause(true);
        Assert.Empty(DataManager.Instance.androidLocalNotificationIds);
        // The file is byte for byte the same, so nothing was written while in game play.
        Assert.Equal(saved, System.IO.File.ReadAllBytes(SaveFile()));

        EngineLoop.ApplicationPause(false);
        Assert.True(ApplicationManager.isFocusGame());
    }

    // ---- 24. Local save ----

    [Fact]
    public void SavedGameAndAudioSettingsLoadBack()
    {
        // Starts from an empty engine, so only the managers built below exist.
        EngineLoop.Reset();
        Managers();
        DataManager.Instance.playerData.name = "Saver";
        DataManager.Instance.playerData.gold = 1234;
        DataManager.Instance.sensitivity = 2.5f;
        DataManager.Instance.positionOfButtonSkillInGame = DataManager.PositionOfButtonSkillInGame.MiddleRight;
        DataManager.Save();

        // Changed after the save, so 1234 can only come back from the file.
        DataManager.Instance.playerData.gold = 1;
        RestartDataManager();
        Assert.Equal("Saver", DataManager.Instance.playerData.name);
        Assert.Equal(1234, DataManager.Instance.playerData.gold);
        Assert.Equal(2.5f, DataManager.Instance.sensitivity);
        Assert.Equal(DataManager.PositionOfButtonSkillInGame.MiddleRight, DataManager.Instance.positionOfButtonSkillInGame);

        // A save file that cannot be read gives a fresh game with the default settings.
        System.IO.File.WriteAllText(SaveFile(), "not a saved game");
        RestartDataManager();
        Assert.Null(DataManager.Instance.playerData.name);
        Assert.Equal(0, DataManager.Instance.playerData.gold);
        // 1.5 and BottomLeft are the defaults a fresh DataManager starts with.
        Assert.Equal(1.5f, DataManager.Instance.sensitivity);
        Assert.Equal(DataManager.PositionOfButtonSkillInGame.BottomLeft, DataManager.Instance.positionOfButtonSkillInGame);

        AudioManager.instance.musicVolume = 0.25f;
        AudioManager.instance.soundVolume = 0.5f;
        // A full engine reset and fresh managers: the volumes must come back from somewhere the
        // reset does not clear.
        EngineLoop.Reset();
        Managers();
        Assert.Equal(0.25f, AudioManager.instance.musicVolume);
        Assert.Equal(0.5f, AudioManager.instance.soundVolume);
    }

    // ---- 25. Dialogues ----

    // A dialogue panel shows a whole line once its cursor shows.
    static bool LineShown(DialogueController panel)
    {
        // The cursor shows once the line is fully written, so both the panel and its cursor must
        // be active.
        return panel.gameObject.activeSelf && panel.objectCursor.activeSelf;
    }

    static DialogueManager DialogueScene()
    {
        // Managers first, so DataManager holds the player's name that the dialogue lines use.
        Managers();
        GameObject canvas = Root("DialogueCanvas");
        canvas.AddComponent<Canvas>();
        DialogueManager manager = canvas.AddComponent<DialogueManager>();
        manager.prefabDialogue = MainMenuScene.DialoguePanel("DialogueLeft");
        manager.prefabDialogueRight = MainMenuScene.DialoguePanel("DialogueRight");
        manager.image = GameSession.Child<Image>(canvas, "Overlay");
        // The canvas wakes only now, after the prefabs and the overlay image are assigned.
        canvas.SetActive(true);
        return manager;
    }

    [Fact]
    public void StoryDialogueShowsItsLinesInOrderAndEnds()
    {
        EngineLoop.Reset();
        DialogueManager manager = DialogueScene();
        DataManager.Instance.playerData.name = "Tester";
        DataDialogueList story = Resources.Load<DataDialogueList>("Data/Dialogues/StoryDialogue01");

        GameObject wave = Root("DialogDisplayer");
        DialogDisplayerController displayer = wave.AddComponent<DialogDisplayerController>();
        displayer.Install(1, 0, story);
        bool finished = false;
        displayer.OnFinished = w => finished = true;
        // OnFinished is set before Run, so the end of the dialogue cannot be missed.
        displayer.Run();

        var seen = new List<string>();
        foreach (Dialogue line in story.listDialogue)
        {
            // Each line appears on the panel of its avatar's side: left lines on the bottom left
            // panel, right lines on the bottom right.
            DialogueController panel = line.avatarPosition == Dialogue.AvatarPosition.Left ? manager.panelDialogueBottomLeft : manager.panelDialogueBottomRight;
            Assert.True(GameSession.Run(() => LineShown(panel), 10f));
            // The overlay image stays on while any line shows.
            Assert.True(manager.image.enabled);
            seen.Add(panel.textName.text + ": " + panel.textMessage.text);
            // The dialogue is not finished until the last line is tapped away.
            Assert.False(finished);
            TapScreen();
        }
        Assert.True(GameSession.Run(() => finished, 2f));

        // The player's name "Tester" appears both as a speaker and inside the professor's line.
        Assert.Equal(new[] {
            "Professor: Welcome, Tester! Your Quadevia is waiting.",
            "Tester: I am ready to fly.",
            "Professor: Then show me what you can do!" }, seen);
        Assert.False(manager.panelDialogueBottomLeft.gameObject.activeSelf);
        Assert.False(manager.panelDialogueBottomRight.gameObject.activeSelf);
        Assert.False(DialogueManager.isShow);
        // The displayer's own object is switched off when the dialogue ends.
        Assert.False(wave.activeSelf);
    }

    [Fact]
    public void DialogueRangeShowsOnlyItsLinesAndStopsTimeWhileShown()
    {
        EngineLoop.Reset();
        DialogueManager manager = DialogueScene();
        DataManager.Instance.playerData.name = "Tester";
        DataDialogueList story = Resources.Load<DataDialogueList>("Data/Dialogues/StoryDialogue01");

        // From the second line to past the last one: the range is clamped to the list.
        Coroutine shown = DialogueManager.ShowDialogueList(story, true, 1, 9);
        bool done = false;
        // WaitFor wraps the returned coroutine, so done turns true only after the whole dialogue
        // has run.
        manager.StartCoroutine(WaitFor(shown, () => done = true));
        Assert.True(GameSession.Run(() => LineShown(manager.panelDialogueBottomRight), 10f));
        Assert.Equal("I am ready to fly.", manager.panelDialogueBottomRight.textMessage.text);
        Assert.False(manager.panelDialogueBottomLeft.gameObject.activeSelf);
        // Time stops while a dialogue is shown, and is set back to 1 once it ends.
        Assert.Equal(0f, Time.timeScale);
        TapScreen();

        Assert.True(GameSession.Run(() => LineShown(manager.panelDialogueBottomLeft), 10f));
        Assert.Equal("Then show me what you can do!", manager.panelDialogueBottomLeft.textMessage.text);
        Assert.False(manager.panelDialogueBottomRight.gameObject.activeSelf);
        TapScreen();
        Assert.True(GameSession.Run(() => done, 2f));
        Assert.Equal(1f, Time.timeScale);
        Assert.False(DialogueManager.isShow);
    }

    static System.Collections.IEnumerator WaitFor(Coroutine routine, Action then)
    {
        // Yielding a Coroutine resumes this routine only when that coroutine has finished.
        yield return routine;
        then();
    }

    // ---- 26. Word filter ----

    [Fact]
    public void WordFilterStarsBannedWordsAndPassesCleanText()
    {
        EngineLoop.Reset();
        GameObject canvas = Root("TestWordFilter");
        // The canvas is inactive, so the controller wakes only after its fields are set and the
        // button is wired below.
        TestWordFilterController controller = canvas.AddComponent<TestWordFilterController>();
        controller.wordFilterInfo = Resources.Load<WordFilterInfo>("Data/WordFilterInfo");
        controller.inputField = GameSession.Child<InputField>(canvas, "InputField");
        controller.txtResult = GameSession.Child<Text>(canvas, "TxtResult");
        controller.txtCountTime = GameSession.Child<Text>(canvas, "TxtCountTime");
        Button button = GameSession.Child<Button>(canvas, "BtnTest");
        // The click handler is added by hand, as nothing else wires the button.
        button.onClick.AddListener(controller.OnButtonTestClicked);
        canvas.SetActive(true);

        controller.inputField.text = "you are ngu and di me may see www.cheat.com";
        GameSession.Tap(button);
        // Each banned word becomes as many stars as it has characters, the space inside a two-word
        // phrase included: 3 letters give "***", the five-character phrase gives "*****", and the
        // thirteen-character web name thirteen stars.
        Assert.Equal("you are *** and ***** may see *************", controller.txtResult.text);
        // The controller also reports how long the filtering took.
        Assert.NotEqual(string.Empty, controller.txtCountTime.text);

        controller.inputField.text = "Shit happens";
        GameSession.Tap(button);
        // The banned word is found even when capitalised, and the rest of the text is kept.
        Assert.Equal("**** happens", controller.txtResult.text);

        controller.inputField.text = "hello friend";
        GameSession.Tap(button);
        // Text with no banned word comes back unchanged.
        Assert.Equal("hello friend", controller.txtResult.text);

        // A banned nickname is refused with the game's own message; a clean one becomes the player's name.
        Managers();
        GameObject register = Root("Register");
        InputNickNameController nickname = register.AddComponent<InputNickNameController>();
        PanelInputNickName panel = GameSession.Child<PanelInputNickName>(register, "PanelInputNickName");
        panel.inputFieldName = GameSession.Child<InputField>(panel.gameObject, "InputFieldName");
        nickname.inputNickNamePanel = panel;
        bool named = false;
        nickname.callbackOnFinished = () => named = true;
        register.SetActive(true);
        // Cleared, so the refused submit can be seen to leave no name behind.
        DataManager.Instance.playerData.name = null;

        panel.inputFieldName.text = "Admin";
        panel.OnClickButtonSubmit();
        PopupToastController toast = PopupManager.Instance.GetComponentInChildren<PopupToastController>();
        // The refusal shows as a toast of the popup manager, with the game's text.
        Assert.Equal("This name is not valid.", toast.txtMessage.text);
        Assert.False(named);
        Assert.Null(DataManager.Instance.playerData.name);

        // The spaces around the name are trimmed before it is stored.
        panel.inputFieldName.text = " Nguyen ";
        panel.OnClickButtonSubmit();
        Assert.True(named);
        Assert.Equal("Nguyen", DataManager.Instance.playerData.name);
    }
}
