using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using GameServerStandIn;
using static MainMenuScene;

public class StartAndHomeTests
{
    // Starts the game again (the Login scene) once the last scene has finished loading.
    static string SignInAgain()
    {
        // The engine loop is reset only after the previous scene has finished loading, so no load
        // from the last step runs on into the fresh Login scene.
        Assert.True(GameSession.Run(() => !SceneLoader.isLoading));
        EngineLoop.Reset();
        return LoginScene.SignIn(GameSession.ServerUrl, GameSession.Run);
    }

    static string nextScene;

    static void WatchScenes()
    {
        // Cleared so that only a scene loaded after this call counts; tests wait on it becoming
        // non-null.
        nextScene = null;
        // The handler is static, so it is removed before it is added: a test that calls this
        // again, or several tests in a row, keep one subscription, and a scene is recorded once.
        // Removing a handler that was never added does nothing.
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        nextScene = scene.name;
    }

    // ---- 1. Start and sign in as a guest ----

    [Fact]
    public void StartAndSignInAsGuest()
    {
        Assert.Equal("Intro", GameSession.SignInAsNewGuest());
        Player player = GameSession.Player;
        Assert.NotNull(player);
        Assert.Equal(player.guestToken, GuestManager.accessToken);
        Assert.Equal(player.gold, DataManager.Instance.playerData.gold);
        Assert.Equal(player.diamond, DataManager.Instance.playerData.diamond);
        Assert.Equal(player.tutorialStage, (int)DataManager.Instance.stepByStepTutorialStage);
        Assert.False(DataManager.Instance.playerData.hasCreatedAccount);

        // The next start signs the same guest in by itself; a guest token the server does not know shows the login
        // error, forgets the token and shows the buttons (the sign-in taps only shown ones): "Play as guest" then finds
        // the guest made on this device.
        Assert.Equal("Intro", SignInAgain());
        Assert.Same(player, GameSession.Player);
        // A token the server does not know. The sign-in must fall back to the guest already made
        // on this device and end with the same player.
        GuestManager.accessToken = "unknown-guest";
        // As on a first start, no cash shop has been made (the one another test's MainMenu made is forgotten).
        typeof(CashShopManager).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        Assert.Equal("Intro", SignInAgain());
        Assert.Contains(new WSError(Errors.LoginFailed).message, Popups());
        Assert.Same(player, GameSession.Player);
        // The device's stored token is the real guest's again after the fallback, not the unknown
        // one.
        Assert.Equal(player.guestToken, GuestManager.accessToken);
    }

    // ---- 2. Create the account ----

    [Fact]
    public void CreateTheAccount()
    {
        Assert.Equal("Intro", GameSession.SignInAsNewGuest());
        StartAndHomeIntro intro = StartAndHomeIntro.Build();
        WatchScenes();
        PanelChooseQuadevia choosePanel = intro.chooseQuadevia.chooseQuadeviaPanel;
        Assert.True(GameSession.Run(() => choosePanel.gameObject.activeSelf));
        Assert.False(choosePanel.buttonSubmit.interactable);

        // Choose the first Quadevia: its name shows, and submitting goes on to the nickname.
        GameSession.Tap(intro.quadevias[0]);
        GameSession.Step(0.5f);
        Assert.Equal(Term("MountInfo/Quadevia_00_Info_Name"), intro.chooseQuadevia.chooseQuadeviaInformationController.chooseQuadeviaInformationPanel.textName.text);
        GameSession.Tap(choosePanel.buttonSubmit);
        PanelInputNickName namePanel = intro.inputNickName.inputNickNamePanel;
        Assert.True(GameSession.Run(() => namePanel.gameObject.activeSelf));
        GameSession.Step(0.5f);

        // An empty nickname and a filtered word are turned down with the code's own messages; nothing is sent.
        namePanel.inputFieldName.text = "   ";
        GameSession.Tap(namePanel.buttonSubmit);
        GameSession.Step(0.1f);
        Assert.Contains(Term("LoginIntroRegister/Input your name"), Popups());
        ClosePopups();
        namePanel.inputFieldName.text = "shit happens";
        GameSession.Tap(namePanel.buttonSubmit);
        GameSession.Step(0.1f);
        Assert.Contains(Term("LoginIntroRegister/InvalidName"), Popups());
        ClosePopups();
        // The player's name is still null on the server, which shows that neither refused name was
        // sent.
        Assert.Null(GameSession.Player.name);

        namePanel.inputFieldName.text = " Tamer ";
        GameSession.Tap(namePanel.buttonSubmit);
        // The trimmed name " Tamer " is accepted and saved as "Tamer", and the scene moves to
        // MainMenu.
        Assert.True(GameSession.Run(() => nextScene != null));
        Assert.Equal("MainMenu", nextScene);
        Player player = GameSession.Player;
        Assert.Equal("Tamer", player.name);
        Assert.Equal((int)IMountInfo.MountType.Quadevia_00, player.originalMount);
        Assert.Equal((int)IMountInfo.MountType.Quadevia_00, player.currentMount);
        Assert.Equal("Tamer", DataManager.Instance.playerData.name);
        Assert.True(DataManager.Instance.showedRegister);
        Assert.Equal(IMountInfo.MountType.Quadevia_00, DataManager.Instance.mountData.currentMountDetail.mountType);
        Assert.True(DataManager.Instance.mountData.currentMountDetail.hasSummoned);
    }

    [Fact]
    public void TakenNicknameIsRefusedAndAnotherIsAccepted()
    {
        Assert.Equal("MainMenu", GameSession.SignInWithAccount("Taken"));
        Player first = GameSession.Player;
        Assert.True(GameSession.Run(() => !SceneLoader.isLoading));
        // Another player, on another device.
        Assert.Equal("Intro", GameSession.SignInAsNewGuest());
        Assert.NotSame(first, GameSession.Player);
        StartAndHomeIntro intro = StartAndHomeIntro.Build();
        WatchScenes();
        Assert.True(GameSession.Run(() => intro.chooseQuadevia.chooseQuadeviaPanel.gameObject.activeSelf));
        GameSession.Tap(intro.quadevias[1]);
        GameSession.Step(0.5f);
        GameSession.Tap(intro.chooseQuadevia.chooseQuadeviaPanel.buttonSubmit);
        PanelInputNickName namePanel = intro.inputNickName.inputNickNamePanel;
        Assert.True(GameSession.Run(() => namePanel.gameObject.activeSelf));

        // The server turns a taken name down: its message shows, the player stays on the nickname with no mount chosen.
        namePanel.inputFieldName.text = "Taken";
        GameSession.Tap(namePanel.buttonSubmit);
        Assert.True(GameSession.Run(() => Popups().Count > 0));
        Assert.Contains(new WSError(Errors.NameTaken).message, Popups());
        // No scene load after the refusal: the player is still in the register flow.
        Assert.Null(nextScene);
        Assert.Null(GameSession.Player.name);
        // The server's mount stays 0 after the refusal. Quadevia_01 is stored only together with
        // the name it accepts.
        Assert.Equal(0, GameSession.Player.originalMount);
        ClosePopups();

        namePanel.inputFieldName.text = "Untaken";
        GameSession.Tap(namePanel.buttonSubmit);
        Assert.True(GameSession.Run(() => nextScene != null));
        Assert.Equal("MainMenu", nextScene);
        Assert.Equal("Untaken", GameSession.Player.name);
        Assert.Equal((int)IMountInfo.MountType.Quadevia_01, GameSession.Player.originalMount);
        // The first player's name is untouched by the second player's attempts.
        Assert.Equal("Taken", first.name);
    }

    // ---- 3. Tutorials ----

    static WSError FinishTutorial(StepByStepTutorialStage stage)
    {
        bool done = false;
        WSError failure = null;
        // The callback marks completion either way. Only a failed call leaves an error, so null
        // means success.
        WebserviceHelper.Instance.FinishTutorial(stage, (success, error, response) => { done = true; failure = success ? null : error; });
        Assert.True(GameSession.Run(() => done));
        return failure;
    }

    static void TouchScreen()
    {
        // The touch begins and lasts one step, then is cleared and another step runs. The game
        // sees a single tap, never a held touch.
        Input.SetTouches(new UnityEngine.Touch { fingerId = 0, phase = TouchPhase.Began, position = new Vector2(200, 300) });
        GameSession.Step(0.1f);
        Input.SetTouches();
        GameSession.Step(0.1f);
    }

    // Taps through a tutorial as a player does: each dialogue line once it shows, each focused button, each reward once
    // shown; until done. Returns the dialogue lines shown.
    internal static List<string> PlayTutorial(ForcedTutorialController forced, Func<bool> done)
    {
        List<string> seen = new List<string>();
        bool pressed = false;
        Assert.True(GameSession.Run(() =>
        {
            // Checked before anything is pressed, so nothing is tapped once the goal is reached.
            if (done()) return true;
            // A press is held for exactly one loop pass and released on the next. Each line
            // therefore gets its own press and release; a button held down would not advance the
            // dialogue again.
            if (pressed)
            {
                Input.SetMouseButton(0, false);
                pressed = false;
                return false;
            }
            DialogueManager dialogues = DialogueManager.Instance;
            // A line counts only once its cursor shows, that is when it waits for a tap. A line
            // still showing without its cursor is left alone.
            DialogueController line = new[] { dialogues.panelDialogueTopLeft, dialogues.panelDialogueTopRight, dialogues.panelDialogueBottomLeft, dialogues.panelDialogueBottomRight }
                .FirstOrDefault(l => l.gameObject.activeSelf && l.objectCursor.activeSelf);
            if (line != null)
            {
                string text = line.textName.text + ": " + line.textMessage.text;
                // The same line stays on screen across several passes, so only a change from the
                // last recorded text is added. Two equal lines in a row would be counted once.
                if (seen.LastOrDefault() != text) seen.Add(text);
                Input.SetMouseButton(0, true);
                pressed = true;
            }
            else if (forced != null && forced.gameObject.activeSelf && forced.focusRect.gameObject.activeSelf)
            {
                GameSession.Tap(forced.focusButton);
            }
            // Reward panels are closed on every pass, so a reward shown at any step never blocks
            // the next one.
            foreach (RewardDetailPanelController reward in UnityEngine.Object.FindObjectsOfType<RewardDetailPanelController>()) reward.OnButtonOKClicked();
            return false;
        }, 600f), "the tutorial stopped");
        return seen;
    }

    [Fact]
    public void TutorialsFinish()
    {
        // A new account begins the home tutorial (_01) on the MainMenu.
        Assert.Equal("MainMenu", GameSession.SignInWithAccount("Tutee", false));
        Assert.Equal(StepByStepTutorialStage._01, DataManager.Instance.stepByStepTutorialStage);

        // The home tutorial (_01) runs on the MainMenu: the player taps through its dialogues and each focused button
        // until the battle's play button, where it sends FinishTutorial(_01) and the game moves on to the tutorial's game.
        StartAndHomeTutorial scene = StartAndHomeTutorial.Build();
        StartAndHomeTutorialGame game = null;
        // Builds the tutorial game's objects as soon as its scene loads, before the game's own
        // start runs. The scenario lists, in order, the steps the test walks through.
        UnityEngine.Events.UnityAction<Scene, LoadSceneMode> build = (s, mode) =>
        {
            if (s.name == "GamePlay_Tutorial") game = StartAndHomeTutorialGame.Build(TutorialInGameController.NameScene.TurnOnTheLight,
                TutorialInGameController.NameScene.PlayerAppear, TutorialInGameController.NameScene.Dialogue_1,
                TutorialInGameController.NameScene.ShowHandGuideAndStartMove, TutorialInGameController.NameScene.Dialogue_3,
                TutorialInGameController.NameScene.ShowColliderOfMount, TutorialInGameController.NameScene.PlayNormal);
        };
        SceneManager.sceneLoaded += build;
        WatchScenes();
        List<string> lines;
        try
        {
            lines = PlayTutorial(scene.forced, () => nextScene != null);
        }
        finally
        {
            // Unsubscribed in finally so that a failing assertion does not leave the handler
            // active for later tests.
            SceneManager.sceneLoaded -= build;
        }
        Assert.Equal("GamePlay_Tutorial", nextScene);
        // Four dialogues of three lines, the player's name in them; the Quadevia fed to level 2, the shop's pet on the
        // left, the two missions' exp collected and the battle mission current, done by the game's start.
        Assert.Equal(12, lines.Count);
        Assert.Equal("Professor: Welcome, Tutee! Your Quadevia is waiting.", lines[0]);
        Assert.Equal(2, DataManager.Instance.mountData.currentMountDetail.level);
        Assert.Equal(IPetInfo.PetType.Pet_01, DataManager.Instance.petData.currentPetOnLeftDetail.petType);
        Assert.Equal(20, DataManager.Instance.playerData.exp);
        Assert.Equal(13, DataManager.Instance.missionData.currentMission.missionId);
        Player player = GameSession.Player;
        Assert.Equal((int)StepByStepTutorialStage.GamePlay, player.tutorialStage);
        Assert.Equal(StepByStepTutorialStage.GamePlay, DataManager.Instance.stepByStepTutorialStage);
        Assert.Equal(GameSetting.GamePlayMode.Tutorial, GameSetting.gamePlayMode);
        Assert.Equal(player.gameId, DataManager.Instance.gameId);
        // One game's stamina was taken when the tutorial's game began.
        Assert.Equal(NewPlayer.Stamina - GameApi.StaminaPerGame, player.Stamina);

        // The tutorial's game: the light comes on, the Quadevia appears, a dialogue, the hand guide until the player
        // touches, a dialogue, the time stopped on the Quadevia's focus until the player touches again, then normal play;
        // the player pauses and quits, and TutorialInGameManager's FinishTutorial sends GamePlay: the client and the
        // server go on to _18 and the tutorial's silver egg is added.
        Assert.NotNull(game);
        Assert.True(GameSession.Run(() => game.manager.canShowScene));
        // Dialogue_1's three lines come before the mount can be touched; until the touch the game
        // is not yet playing.
        Assert.Equal(3, PlayTutorial(null, () => game.manager.playerManager.mountController.canTouch).Count);
        Assert.Equal(GamePlayManager.State.none, game.manager.currentState);
        TouchScreen();
        Assert.Equal(3, PlayTutorial(null, () => game.tutorial.focusColliderOfMount.activeSelf).Count);
        // Time is stopped while the focus on the mount shows; the second touch lets play go on.
        Assert.Equal(0f, TimeScaleManager.timeScale);
        TouchScreen();
        Assert.False(game.tutorial.focusColliderOfMount.activeSelf);
        Assert.True(GameSession.Run(() => game.btnPause.gameObject.activeInHierarchy && game.manager.btnPause.myCanvasGroup.alpha == 1f, 10f), "normal play did not begin");
        Assert.Equal(GamePlayManager.State.play, game.manager.currentState);
        Assert.Equal(IMountController.State.fly, game.manager.playerManager.mountController.currentState);
        Assert.True(DataManager.Instance.missionData.currentMission.IsCompleted());
        // The tutorial's game lets the mount die like a normal one.
        Assert.False(game.manager.keepCharactorAlive);
        GameSession.Tap(game.btnPause);
        GameSession.Tap(game.btnQuit);
        Assert.True(GameSession.Run(() => player.tutorialStage == (int)StepByStepTutorialStage._18, 10f), "the tutorial's game did not finish");
        Assert.True(GameSession.Run(() => DataManager.Instance.stepByStepTutorialStage == StepByStepTutorialStage._18));
        Assert.Equal(ItemInfo.ItemID.silverEgg, DataManager.Instance.inventoryData.eggStoreData.slot1.egg);
        Assert.True(GameSession.Run(() => game.gameOver.gameObject.activeSelf, 10f), "no game over screen");
        Assert.False(LoadingCanvas.Instance.IsShowing());
        Assert.False(game.manager.collectObject.gameObject.activeSelf);

        // The next sign-in brings both back (no free spin: the lucky wheel is not part of this scene).
        player.freeRolls = 0;
        Assert.Equal("MainMenu", SignInAgain());
        Assert.Equal(StepByStepTutorialStage._18, DataManager.Instance.stepByStepTutorialStage);
        Assert.Equal(ItemInfo.ItemID.silverEgg, DataManager.Instance.inventoryData.eggStoreData.slot1.egg);
        Assert.Equal(EggStatus.NewEgg, DataManager.Instance.inventoryData.eggStoreData.slot1.status);

        // The second home tutorial (_18) runs on the MainMenu, nothing failing on the way: the egg's detail speeds it up
        // into a pet for the right, the shop's equipment egg gives a jewel that the Quadevia's equipment view puts on;
        // its FinishTutorial sends _18, and the server's answer names the pet and the jewel it gave.
        scene = StartAndHomeTutorial.Build();
        // The log is captured so that an exception thrown and logged during the tutorial fails the
        // test even when the tutorial itself ends.
        string log = GameSession.Logged(() =>
            lines = PlayTutorial(scene.forced, () => player.tutorialStage == (int)StepByStepTutorialStage.None && !StepByStepTutorialController.isPlaying));
        Assert.DoesNotContain("Exception", log);
        Assert.Equal(9, lines.Count);
        Assert.Equal(StepByStepTutorialStage.None, DataManager.Instance.stepByStepTutorialStage);
        PetState right = player.Pet(player.petOnRightId);
        Assert.Equal((int)IPetInfo.PetType.Pet_00, right.petType);
        Assert.Equal(right.id, DataManager.Instance.petData.currentPetOnRightDetail.id);
        Assert.Equal(player.petOnLeftId, DataManager.Instance.petData.currentPetOnLeftDetail.id);
        EquipmentState jewel = player.Equipment(player.Mount(player.currentMount).jewelId);
        Assert.Equal((int)ItemInfo.ItemID.Equipment_Jewelry_00, jewel.infoId);
        Assert.Equal(jewel.id, DataManager.Instance.mountData.currentMountDetail.jewelryData.id);
        // The egg used by the tutorial is gone on the server.
        Assert.Equal(GameServerStandIn.EggStatus.Invalid, player.eggs[0].status);

        // The next sign-in finds the tutorials over, with the pets and the jewel where the tutorial put them.
        Assert.Equal("MainMenu", SignInAgain());
        Assert.Equal(StepByStepTutorialStage.None, DataManager.Instance.stepByStepTutorialStage);
        Assert.Equal(IPetInfo.PetType.Pet_00, DataManager.Instance.petData.currentPetOnRightDetail.petType);
        Assert.Equal(IPetInfo.PetType.Pet_01, DataManager.Instance.petData.currentPetOnLeftDetail.petType);
        Assert.Equal(ItemInfo.ItemID.Equipment_Jewelry_00, DataManager.Instance.mountData.currentMountDetail.jewelryData.infoId);
        Assert.Equal(EggStatus.Empty, DataManager.Instance.inventoryData.eggStoreData.slot1.status);

        // Once they are over there is nothing left to finish.
        Assert.NotNull(FinishTutorial(StepByStepTutorialStage.None));
        Assert.Equal((int)StepByStepTutorialStage.None, player.tutorialStage);
    }

    // A player who left during the tutorial's game signs in straight into it again (a new game: a stamina point); when the
    // session has ended meanwhile (signed in elsewhere) finishing it is refused with the server's message, and the stage
    // and the egg stay as they were on both sides.
    [Fact]
    public void TutorialGameResumesOnSignInAndAnEndedSessionIsRefused()
    {
        Assert.Equal("MainMenu", GameSession.SignInWithAccount("Resumer", false));
        Player player = GameSession.Player;
        // The server's record is put back into the tutorial's game, as for a player who left
        // during it.
        player.tutorialStage = (int)StepByStepTutorialStage.GamePlay;
        Assert.True(GameSession.Run(() => !SceneLoader.isLoading));
        // With no stamina left the game is refused: the server's message shows and the sign-in buttons come back.
        player.Stamina = 0;
        EngineLoop.Reset();
        Assert.Null(LoginScene.SignIn(GameSession.ServerUrl, GameSession.Run));
        Assert.Contains(new WSError(Errors.NotEnoughStamina).message, Popups());
        // A scale of 1 on the buttons panel means the sign-in buttons are shown again.
        Assert.Equal(1f, UnityEngine.Object.FindObjectOfType<LoginPanel>().panelButtons.localScale.y);
        ClosePopups();
        // Stamina is restored for the resume that follows.
        player.Stamina = NewPlayer.Stamina;
        StartAndHomeTutorialGame game = null;
        UnityEngine.Events.UnityAction<Scene, LoadSceneMode> build = (s, mode) =>
        {
            if (s.name == "GamePlay_Tutorial") game = StartAndHomeTutorialGame.Build(TutorialInGameController.NameScene.TurnOnTheLight,
                TutorialInGameController.NameScene.PlayerAppear, TutorialInGameController.NameScene.Dialogue_1, TutorialInGameController.NameScene.PlayNormal);
        };
        SceneManager.sceneLoaded += build;
        try
        {
            EngineLoop.Reset();
            Assert.Equal("GamePlay_Tutorial", LoginScene.SignIn(GameSession.ServerUrl, GameSession.Run));
        }
        finally
        {
            SceneManager.sceneLoaded -= build;
        }
        Assert.Equal(StepByStepTutorialStage.GamePlay, DataManager.Instance.stepByStepTutorialStage);
        Assert.Equal(GameSetting.GamePlayMode.Tutorial, GameSetting.gamePlayMode);
        Assert.Equal(player.gameId, DataManager.Instance.gameId);
        // Resuming starts a new game, which costs stamina once.
        Assert.Equal(NewPlayer.Stamina - GameApi.StaminaPerGame, player.Stamina);
        Assert.True(GameSession.Run(() => game != null && game.manager.canShowScene));
        List<string> lines = PlayTutorial(null, () => game.btnPause.gameObject.activeInHierarchy && game.manager.btnPause.myCanvasGroup.alpha == 1f);
        Assert.Equal("Professor: Welcome, Resumer! Your Quadevia is waiting.", lines[0]);

        // Ends the session on the server, as a sign-in on another device would, before the
        // tutorial is finished.
        GameServer.Players.EndSession(player);
        GameSession.Tap(game.btnPause);
        GameSession.Tap(game.btnQuit);
        Assert.True(GameSession.Run(() => Popups().Count > 0, 10f), "no message");
        Assert.Contains(new WSError(Errors.BadToken).message, Popups());
        // After the refusal the stage and the egg are unchanged on the server and on the client,
        // and no game over is shown.
        Assert.Equal((int)StepByStepTutorialStage.GamePlay, player.tutorialStage);
        Assert.Equal(GameServerStandIn.EggStatus.Invalid, player.eggs[0].status);
        Assert.Equal(StepByStepTutorialStage.GamePlay, DataManager.Instance.stepByStepTutorialStage);
        Assert.False(game.gameOver.gameObject.activeSelf);
        Assert.False(LoadingCanvas.Instance.IsShowing());
    }

    // ---- 4. Home screen ----

    [Fact]
    public void HomeScreen()
    {
        Assert.Equal("MainMenu", GameSession.SignInWithAccount("Homer"));
        Player player = GameSession.Player;
        player.gold = 1234;
        player.diamond = 56;
        player.vipLevel = 1;
        player.vipPoint = 30;
        player.Stamina = 15;
        player.freeRolls = 0;
        // A hatched egg waits to be opened, but every pet slot is taken.
        player.eggs[0].status = (int)EggStatus.Hatched;
        player.eggs[0].egg = (int)ItemInfo.ItemID.silverEgg;
        // Fills every pet slot, so opening the hatched egg must be refused.
        for (int i = 0; i < player.petSlots; i++) player.pets.Add(new PetState { id = Players.NewToken(), petType = 1 });
        // The announcement is added under a lock on the list itself.
        lock (GameApi.Announcements) GameApi.Announcements.Add(new Announcement { _id = Guid.NewGuid().ToString("N"), message = "Double gold this weekend", repeat = 1 });
        Assert.Equal("MainMenu", SignInAgain());
        MainMenuScene scene = MainMenuScene.Build(true);
        MainMenuScreenController screen = scene.screen;
        Assert.True(GameSession.Run(() => screen.txtName.text == "Homer"));
        GameSession.Step(1f);

        Assert.Equal("1234", screen.txtGold.text);
        Assert.Equal("56", screen.txtDiamond.text);
        // 15 of a maximum of 20, so the countdown to the next point shows.
        Assert.Equal("15/20", screen.txtEnergy.text);
        Assert.True(screen.txtEnergyCountdown.gameObject.activeSelf);
        // The countdown is just under a full point's interval; the pattern allows for the second
        // stepped and the loading before it.
        Assert.Matches("^4:5[0-9]$", screen.txtEnergyCountdown.text);
        Assert.Same(screen.vipUiInfo.vipLevelSprites[1], screen.imgVip.sprite);
        Assert.Equal("1", screen.levelBar.txtLevel.text);
        Assert.True(scene.home.gameObject.activeSelf);
        Assert.Equal(new[] { "Double gold this weekend" }, scene.announcements.listAnnouncementController.Select(a => a.textMessage.text));

        // The stamina's server clock is a second from the next point: the countdown reaches it and the point comes back.
        typeof(Player).GetField("staminaSince", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(player, DateTime.UtcNow.AddSeconds(1 - NewPlayer.SecondsPerStamina));
        Assert.Equal("MainMenu", SignInAgain());
        scene = MainMenuScene.Build(true);
        screen = scene.screen;
        Assert.True(GameSession.Run(() => screen.txtName.text == "Homer"));
        Assert.Equal("15/20", screen.txtEnergy.text);
        // The countdown shows 0:00 or 0:01 depending on how long the loading took.
        Assert.Matches("^0:0[01]$", screen.txtEnergyCountdown.text);
        // Waits up to 300 for the point to be added on screen.
        Assert.True(GameSession.Run(() => screen.txtEnergy.text == "16/20", 300f));
        // After the point, a new interval starts, so the countdown shows a full interval or just
        // under it.
        Assert.Matches("^(4:5[0-9]|5:00)$", screen.txtEnergyCountdown.text);
        Assert.Equal(16, player.Stamina);

        // The welcome mail is new: a red badge on the mail button and on the home tab.
        Assert.True(screen.noticeBadgeManager.IsShowingBadgeForPanel(scene.home.btnMails.transform as RectTransform));
        NoticeBadgeController mailBadge = scene.home.btnMails.GetComponentInChildren<NoticeBadgeController>();
        Assert.Equal(mailBadge.sprRedNotice, mailBadge.imgBackground.sprite);
        // Index 1 of the tab badges is the home tab.
        Assert.True(screen.noticeBadgeManager.IsShowingBadgeForPanel(screen.tabBarPanelController.badgeContainers[1]));

        // The VIP panel shows the level and the points towards the next one.
        GameSession.Tap(scene.btnVip);
        GameSession.Step(1f);
        VipPanelController vip = screen._vipPanel;
        Assert.True(vip.gameObject.activeSelf);
        Assert.Equal("1", vip.txtVipLevel.text);
        // The text shows the points held over the points needed for the next level.
        Assert.Equal(string.Format("30/{0}", GameInformation.instance.vipInfo.GetVipInfoForLevel(2).vipPoint), vip.txtVipPoint.text);
        // The view's back button calls OnButtonCloseClicked (a prefab's listener, which a clone here does not carry).
        vip.buttonBack.onClick.AddListener(vip.OnButtonCloseClicked);
        GameSession.Tap(vip.buttonBack);
        GameSession.Step(1f);
        Assert.False(vip.gameObject.activeSelf);

        // Opening the hatched egg with every pet slot taken is turned down with the code's own message.
        GameSession.Tap(scene.home.eggs[0].btnOpen);
        GameSession.Step(0.2f);
        Assert.Contains(Term("Error/FullPetSlot"), Popups());
        // The refused egg stays hatched on the server.
        Assert.Equal((int)EggStatus.Hatched, player.eggs[0].status);
        ClosePopups();

        // The pets button opens the pet list.
        GameSession.Tap(scene.home.btnPet);
        Assert.True(GameSession.Run(() => scene.petList.controller != null && scene.petList.controller.gameObject.activeInHierarchy));
    }

    [Fact]
    public void HomeScreenTakesTheServersResourcesAndVipLevelUp()
    {
        Assert.Equal("MainMenu", GameSession.SignInWithAccount("Vip"));
        Player player = GameSession.Player;
        player.freeRolls = 0;
        Assert.Equal("MainMenu", SignInAgain());
        Assert.Equal(0, DataManager.Instance.playerData.vipData.vipLevel);

        // Between the sign-in and the home screen's data the server's resources changed (a purchase elsewhere): the
        // home data brings the new diamonds, gold and VIP level, and the level-up marks the VIP frame.
        player.diamond = 999;
        player.gold = 4321;
        player.vipLevel = 2;
        player.vipPoint = 150;
        // All mails are marked as read, so the one new mail counted is the level-up's gift.
        player.mails.ForEach(m => m.hasSeen = true);
        MainMenuScene scene = MainMenuScene.Build(true);
        MainMenuScreenController screen = scene.screen;
        Assert.True(GameSession.Run(() => screen.txtDiamond.text == "999"));
        Assert.Equal("4321", screen.txtGold.text);
        Assert.Equal(2, DataManager.Instance.playerData.vipData.vipLevel);
        Assert.Same(screen.vipUiInfo.vipLevelSprites[2], screen.imgVip.sprite);
        // The badge on the VIP frame marks the level rise from 0 to 2 seen in the home data.
        Assert.True(screen.noticeBadgeManager.IsShowingBadgeForPanel(screen.vipFrame));
        // The level-up's gift comes by mail: the mail button shows a new mail though the box was read.
        Assert.True(screen.noticeBadgeManager.IsShowingBadgeForPanel(scene.home.btnMails.transform as RectTransform));
        Assert.Equal(1, scene.home.homeScreenResponse.newMailCount);

        // Seeing the VIP panel clears the mark.
        GameSession.Tap(scene.btnVip);
        GameSession.Step(1f);
        Assert.Equal("2", screen._vipPanel.txtVipLevel.text);
        Assert.Equal(string.Format("150/{0}", GameInformation.instance.vipInfo.GetVipInfoForLevel(3).vipPoint), screen._vipPanel.txtVipPoint.text);
        // Closed directly; the back button in this build has no listener.
        screen._vipPanel.OnButtonCloseClicked();
        GameSession.Step(1f);
        Assert.False(screen.noticeBadgeManager.IsShowingBadgeForPanel(screen.vipFrame));
    }
}

public class StartAndHomeIntro
{
    public RegisterController register;
    public ChooseQuadeviaController chooseQuadevia;
    public List<Button> quadevias = new List<Button>();
    public InputNickNameController inputNickName;

    // The Intro scene's part: the register scenario (choose the Quadevia, input the nickname, go on) with its panels.
    public static StartAndHomeIntro Build()
    {
        StartAndHomeIntro scene = new StartAndHomeIntro();
        GameObject root = new GameObject("IntroCanvas", typeof(RectTransform), typeof(Canvas));
        // The root is built inactive so the components' Awake and OnEnable run only once every
        // field is wired, when it is activated at the end.
        root.SetActive(false);

        ChooseQuadeviaController choose = GameSession.Child<ChooseQuadeviaController>(root, "ChooseQuadevia");
        choose.chooseQuadeviaPanel = GameSession.Child<PanelChooseQuadevia>(choose.gameObject, "Panel");
        choose.chooseQuadeviaPanel.myCanvasGroup = choose.chooseQuadeviaPanel.gameObject.AddComponent<CanvasGroup>();
        choose.chooseQuadeviaPanel.buttonSubmit = GameSession.Child<Button>(choose.chooseQuadeviaPanel.gameObject, "BtnSubmit");
        choose.chooseQuadeviaPanel.buttonSubmit.onClick.AddListener(choose.OnClickButtonSubmit);
        choose.chooseQuadeviaSelectionController = GameSession.Child<ChooseQuadeviaSelectionController>(choose.chooseQuadeviaPanel.gameObject, "Selection");
        choose.chooseQuadeviaSelectionController.listItemController = new List<ChooseQuadeviaSelectionItemController>();
        // The buttons are added in this order, so quadevias[0] is Quadevia_00 and quadevias[1] is
        // Quadevia_01, as the tests use them.
        foreach (IMountInfo.MountType type in new[] { IMountInfo.MountType.Quadevia_00, IMountInfo.MountType.Quadevia_01, IMountInfo.MountType.Quadevia_02 })
        {
            ChooseQuadeviaSelectionItemController item = GameSession.Child<ChooseQuadeviaSelectionItemController>(choose.chooseQuadeviaSelectionController.gameObject, type.ToString());
            item.mountType = type;
            item.chooseQuadeviaSelectionItemPanel = item.gameObject.AddComponent<PanelChooseQuadeviaSelectionItem>();
            item.chooseQuadeviaSelectionItemPanel.imageAvatar = GameSession.Child<Image>(item.gameObject, "Avatar");
            item.chooseQuadeviaSelectionItemPanel.imageShadow = GameSession.Child<Image>(item.gameObject, "Shadow");
            Button button = item.gameObject.AddComponent<Button>();
            button.onClick.AddListener(item.chooseQuadeviaSelectionItemPanel.OnClickSelect);
            choose.chooseQuadeviaSelectionController.listItemController.Add(item);
            scene.quadevias.Add(button);
        }
        choose.chooseQuadeviaInformationController = GameSession.Child<ChooseQuadeviaInformationController>(choose.chooseQuadeviaPanel.gameObject, "Information");
        choose.chooseQuadeviaInformationController.chooseQuadeviaInformationPanel = choose.chooseQuadeviaInformationController.gameObject.AddComponent<PanelChooseQuadeviaInformation>();
        choose.chooseQuadeviaInformationController.chooseQuadeviaInformationPanel.textName = GameSession.Child<Text>(choose.chooseQuadeviaInformationController.gameObject, "Name");
        choose.chooseQuadeviaInformationController.chooseQuadeviaInformationPanel.textInformation = GameSession.Child<Text>(choose.chooseQuadeviaInformationController.gameObject, "Information");

        InputNickNameController input = GameSession.Child<InputNickNameController>(root, "InputNickName");
        PanelInputNickName panel = GameSession.Child<PanelInputNickName>(input.gameObject, "Panel");
        panel.canvasGroup = panel.gameObject.AddComponent<CanvasGroup>();
        panel.imageBackground = GameSession.Child<Image>(panel.gameObject, "Background");
        panel.panelContent = GameSession.Child<RectTransform>(panel.gameObject, "Content");
        panel.inputFieldName = GameSession.Child<InputField>(panel.panelContent.gameObject, "InputName");
        panel.buttonSubmit = GameSession.Child<Button>(panel.panelContent.gameObject, "BtnSubmit");
        panel.buttonSubmit.onClick.AddListener(panel.OnClickButtonSubmit);
        panel.buttonCancel = GameSession.Child<Button>(panel.panelContent.gameObject, "BtnCancel");
        panel.buttonCancel.onClick.AddListener(panel.OnClickButtonCancel);
        input.inputNickNamePanel = panel;

        RegisterController register = root.AddComponent<RegisterController>();
        // The register steps run in this order: choose, nickname, then the tutorial.
        register.scenarioInfo = new List<RegisterController.NameScene>
        {
            RegisterController.NameScene.ChooseQuadevia, RegisterController.NameScene.InputNickName, RegisterController.NameScene.GotoTutorial
        };
        register.panelChooseQuadevia = choose;
        register.panelInputNickName = input;

        scene.register = register;
        scene.chooseQuadevia = choose;
        scene.inputNickName = input;
        root.SetActive(true);
        return scene;
    }
}

// The MainMenu scene's part for the home tutorial: the home screen's part with the shop's tabs, the mission, battle and
// Quadevia views, the dialogues, the forced-click focus and the tutorial controller itself.
public class StartAndHomeTutorial
{
    public MainMenuScene menu;
    public StepByStepTutorialController tutorial;
    public ForcedTutorialController forced;
    public DialogueManager dialogues;

    public static StartAndHomeTutorial Build()
    {
        StartAndHomeTutorial scene = new StartAndHomeTutorial();
        GameObject root = new GameObject("TutorialCanvas", typeof(RectTransform), typeof(Canvas));
        // Inactive while wired, for the same reason as the intro's root.
        root.SetActive(false);

        // The callback adds the shop's tabs, the endless mode detail and the home panel's fields
        // to the menu before it is used.
        scene.menu = MainMenuScene.Build(true, menu =>
        {
            ShopPanelController shop = (ShopPanelController)menu.screen.tabBarPanelController.tabItems[0];
            MainMenuScene.ShopTabs(shop);
            menu.home.endlessModeDetailControllerPrefab = Fill(GameSession.Child<EndlessModeDetailController>(MainMenuScene.Assets, "EndlessModeDetail"));
            menu.home.endlessModeDetailControllerPrefab.consumeEnergySound = Resources.Load<AudioClip>("Sounds/ConsumeEnergy");
            Fill(menu.home);
        });
        HomePanelController home = scene.menu.home;
        ShopPanelController shopPanel = (ShopPanelController)scene.menu.screen.tabBarPanelController.tabItems[0];

        UIMountDetailManager mountDetail = GameSession.Child<UIMountDetailManager>(root, "MountDetail");
        mountDetail.pathController = new DelayedAsset { assetPath = "Prefabs/UI/UIMountDetail", assetType = "UIMountDetailController" };

        GameObject dialogueCanvas = GameSession.Child<Canvas>(root, "DialogueCanvas").gameObject;
        scene.dialogues = dialogueCanvas.AddComponent<DialogueManager>();
        scene.dialogues.prefabDialogue = DialoguePanel("DialogueLeft");
        scene.dialogues.prefabDialogueRight = DialoguePanel("DialogueRight");
        scene.dialogues.image = GameSession.Child<Image>(dialogueCanvas, "Overlay");

        ForcedTutorialController forced = GameSession.Child<ForcedTutorialController>(root, "ForcedClick");
        forced.maskLayer = GameSession.Child<Image>(forced.gameObject, "Mask").gameObject;
        forced.focusRect = GameSession.Child<RectTransform>(forced.gameObject, "Focus");
        forced.focusButton = forced.focusRect.gameObject.AddComponent<Button>();
        forced.handGuide = GameSession.Child<Image>(forced.gameObject, "Hand").gameObject;
        // Hidden until the tutorial focuses a button. PlayTutorial taps only while it and its
        // focus are active.
        forced.gameObject.SetActive(false);
        scene.forced = forced;

        StepByStepTutorialController tutorial = GameSession.Child<StepByStepTutorialController>(root, "StepByStepTutorial");
        tutorial.blockInteractionMask = GameSession.Child<Image>(root, "BlockInteraction").gameObject;
        tutorial.forcedClickController = forced;
        tutorial.homePanel = home;
        tutorial.shopPanel = shopPanel;
        tutorial.tabPanel = scene.menu.screen.tabBarPanelController;
        tutorial.btnSkip = GameSession.Child<Button>(root, "BtnSkip").gameObject;
        // Seven dialogue lists, all the same asset.
        tutorial.Dialogs = Enumerable.Range(0, 7).Select(i => Resources.Load<DataDialogueList>("Data/Dialogues/StoryDialogue01")).ToArray();
        scene.tutorial = tutorial;

        root.SetActive(true);
        return scene;
    }
}

// The GamePlay_Tutorial scene's part: the GamePlay scene's objects under a TutorialInGameManager, with the tutorial
// controller's own and the scenario the host gives it.
public class StartAndHomeTutorialGame
{
    public TutorialInGameManager manager;
    public TutorialInGameController tutorial;
    public Button btnPause, btnQuit;
    public ControlUIGameOver_EndLessMode gameOver;

    static T Child<T>(GameObject parent, string name) where T : Component
    {
        return GameSession.Child<T>(parent, name);
    }

    public static StartAndHomeTutorialGame Build(params TutorialInGameController.NameScene[] scenario)
    {
        PlayTests.PlayScene play = PlayTests.BuildPlayScene<TutorialInGameManager>("GamePlay_Tutorial");
        GameObject root = play.root, canvas = play.canvas;
        TutorialInGameManager gm = (TutorialInGameManager)play.manager;
        gm.tutorialModeInfo = Resources.Load<GamePlayModeInfo>("Data/GamePlay/TutorialModeInfo");
        StartAndHomeTutorialGame scene = new StartAndHomeTutorialGame { manager = gm, btnPause = play.btnPause, btnQuit = play.btnQuit, gameOver = play.gameOver };

        // The scene's dialogue manager: a game resumed from the Login scene uses it; one kept from the MainMenu replaces it.
        GameObject dialogueCanvas = Child<Canvas>(root, "DialogueCanvas").gameObject;
        DialogueManager dialogues = dialogueCanvas.AddComponent<DialogueManager>();
        dialogues.prefabDialogue = DialoguePanel("DialogueLeft");
        dialogues.prefabDialogueRight = DialoguePanel("DialogueRight");
        dialogues.image = Child<Image>(dialogueCanvas, "Overlay");

        TutorialInGameController tutorial = Child<TutorialInGameController>(root, "TutorialController");
        tutorial.manager = gm;
        tutorial.scenarioInfo = new List<TutorialInGameController.NameScene>(scenario);
        tutorial.imgShadowCanvas = Child<Image>(canvas, "ShadowCanvas");
        tutorial.imgShadowBackground = Child<SpriteRenderer>(root, "ShadowBackground");
        tutorial.focusColliderOfMount = Child<RectTransform>(root, "FocusMount").gameObject;
        tutorial.focusTouchBuyConsumableItem = Child<RectTransform>(canvas, "FocusBuy").gameObject;
        tutorial.focusTouchUseSpecialSkill = Child<RectTransform>(canvas, "FocusSkill").gameObject;
        // These start hidden. The tutorial shows the mount's focus, which the tests wait for, and
        // time stops while it is shown.
        foreach (GameObject hidden in new[] { tutorial.imgShadowBackground.gameObject, tutorial.focusColliderOfMount, tutorial.focusTouchBuyConsumableItem, tutorial.focusTouchUseSpecialSkill }) hidden.SetActive(false);
        // Every dialogue uses the same asset, so each dialogue step has three lines, as the tests
        // count.
        tutorial.dialogue_1 = tutorial.dialogue_2 = tutorial.dialogue_3 = tutorial.dialogue_4 = tutorial.dialogue_5 = tutorial.dialogue_6 = tutorial.dialogueReviveMount =
            Resources.Load<DataDialogueList>("Data/Dialogues/StoryDialogue01");
        gm.tutorialController = scene.tutorial = tutorial;

        root.SetActive(true);
        return scene;
    }
}
