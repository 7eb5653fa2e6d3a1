// Gift code, lucky wheel, leaderboards and friends, settings, story book and chat rooms, played through the game's own
// controllers on the scene parts that each test builds.
using System.Collections.Generic;
using System.Linq;
using GameServerStandIn;
using PathologicalGames;
using SocketIO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;
using static MainMenuScene;

public class SocialAndSettingsTests
{
    /// <summary>
    /// Builds a name from "Social" and the first eight hex digits of a new GUID ("N" format has no
    /// hyphens), so each call signs in with a new account name. Rivals and later asserts can then
    /// tell this player apart from players left by other tests.
    /// </summary>
    static void SignInWithAccount()
    {
        GameSession.SignInWithAccount("Social" + System.Guid.NewGuid().ToString("N").Substring(0, 8));
    }

    // Taps OK on every reward popup now showing, once its show animation is over.
    static void CloseRewards()
    {
        // The extra 0.1 second keeps the OK taps clear of the end of the animation, so each panel
        // is closed after it has fully shown.
        GameSession.Step(PopupManager.Instance.rewardShowAnimationTime + 0.1f);
        // Calls the handler directly on each panel found, with no tap through the event system.
        // Any panel that did not close would still show up in RewardTexts afterwards.
        foreach (RewardDetailPanelController panel in Object.FindObjectsOfType<RewardDetailPanelController>()) panel.OnButtonOKClicked();
    }

    static List<string> RewardTexts()
    {
        // Only panels active in the hierarchy count, so closed reward panels drop out. Callers use
        // Count > 0 to mean "a reward arrived" and element 0 as the amount of the first reward.
        return Object.FindObjectsOfType<RewardDetailPanelController>().Where(p => p.gameObject.activeInHierarchy).Select(p => p.txtRewardQuantity.text).ToList();
    }

    // ---- Gift code ----

    // The gift code screen's part of the scene: its manager holding the controller, with four code boxes.
    static UIGiftCodeController BuildGiftCodeScene()
    {
        // The root starts inactive so the managers and controllers are not woken before their
        // fields are wired. Activating the root at the end runs their start-up with every
        // reference already set.
        GameObject root = new GameObject("GiftCode", typeof(RectTransform), typeof(Canvas));
        root.SetActive(false);
        UIGiftCodeManager manager = root.AddComponent<UIGiftCodeManager>();
        UIGiftCodeController controller = GameSession.Child<UIGiftCodeController>(root, "UIGiftCode");
        controller.imageBackground = controller.gameObject.AddComponent<Image>();
        controller.panelContents = GameSession.Child<RectTransform>(controller.gameObject, "PanelContents");
        controller.buttonBack = GameSession.Child<Button>(controller.gameObject, "BtnBack");
        controller.inputController = GameSession.Child<UIGiftCodeControllerInput>(controller.panelContents.gameObject, "Input");
        controller.inputController.listInputItem = new List<UIGiftCodeControllerInputItem>();
        for (int i = 0; i < 4; i++)
        {
            UIGiftCodeControllerInputItem item = GameSession.Child<UIGiftCodeControllerInputItem>(controller.inputController.gameObject, "Code" + i);
            item.inputCode = item.gameObject.AddComponent<InputField>();
            controller.inputController.listInputItem.Add(item);
        }
        // The manager gets its controller before the root is activated. When ShowController is
        // later called through the static instance, the controller is already known.
        manager.controller = controller;
        root.SetActive(true);
        return controller;
    }

    /// <summary>
    /// Fills the boxes in order from the first. Boxes past the given parts keep their current text,
    /// and more than four parts would index past the list and throw.
    /// </summary>
    static void TypeCode(UIGiftCodeController controller, params string[] parts)
    {
        for (int i = 0; i < parts.Length; i++) controller.inputController.listInputItem[i].inputCode.text = parts[i];
    }

    [Fact]
    public void GiftCode_EnterAndSubmit()
    {
        SignInWithAccount();
        MainMenuScreenController menu = MainMenuScene.Build().screen;
        UIGiftCodeController controller = BuildGiftCodeScene();
        int gold = GameSession.Player.gold;

        // The half-second step lets the show animation finish before the test checks that the
        // controller is active.
        UIGiftCodeManager.instance.ShowController();
        GameSession.Step(0.5f);
        Assert.True(controller.gameObject.activeInHierarchy);

        // Submitting with no code typed is refused before asking the server.
        controller.OnClickButtonSubmit();
        Assert.Contains(Term("Setting/GiftCodeInvalid"), Popups());

        // The parts mix lower case, a hyphen and a space across three boxes, with the fourth left
        // empty. "we" + "l-c" + "o me" is expected to come back from GetCode as "WELCOME",
        // upper-cased with the hyphen and space gone.
        TypeCode(controller, "we", "l-c", "o me");
        Assert.Equal("WELCOME", controller.inputController.GetCode());
        controller.OnClickButtonSubmit();
        // Run is asserted true, so the test fails if no reward panel appears. The first reward
        // text must equal the gold amount the server gives for this code.
        Assert.True(GameSession.Run(() => RewardTexts().Count > 0));
        Assert.Equal(UserApi.GiftCodeGold.ToString(), RewardTexts()[0]);
        CloseRewards();
        // A successful submit is expected to clear every box once the reward is closed, so GetCode
        // returns an empty string.
        Assert.True(GameSession.Run(() => controller.inputController.GetCode() == ""));

        // The same gold total must hold in three places: on the server's player, in the client's
        // playerData and on the main menu's gold label.
        Assert.Equal(gold + UserApi.GiftCodeGold, GameSession.Player.gold);
        Assert.Equal(GameSession.Player.gold, DataManager.Instance.playerData.gold);
        Assert.Equal(GameSession.Player.gold.ToString(), menu.txtGold.text);

        // A code used once is refused with the server's message, and gives nothing more.
        GameSession.Step(3f);
        // Only the first box is typed here. The other three were cleared by the successful submit,
        // so GetCode again gives "WELCOME".
        TypeCode(controller, "WELCOME");
        controller.OnClickButtonSubmit();
        // The refusal popup must carry the message of the server's InvalidGiftCode error, not a
        // client term. This shows the request reached the server.
        Assert.True(GameSession.Run(() => Popups().Contains(new WSError(Errors.InvalidGiftCode).message)));
        Assert.Empty(RewardTexts());
        Assert.Equal(gold + UserApi.GiftCodeGold, GameSession.Player.gold);
    }

    // ---- Lucky wheel ----

    // The lucky wheel's view that the MainMenu scene holds as a prefab: eight reward cells around the wheel.
    static LuckyWheelController BuildLuckyWheelPrefab()
    {
        // The root is never activated here, so this copy stays inactive and serves only as the
        // prefab the menu shows from. That lets OpenWheel pick the shown wheel by filtering on
        // activeInHierarchy.
        GameObject root = new GameObject("LuckyWheel", typeof(RectTransform));
        root.SetActive(false);
        LuckyWheelController wheel = root.AddComponent<LuckyWheelController>();
        wheel.imageBackground = root.AddComponent<Image>();
        wheel.panelContents = GameSession.Child<RectTransform>(root, "PanelContents");
        wheel.buttonBack = GameSession.Child<Button>(root, "BtnBack");
        GameObject panel = wheel.panelContents.gameObject;
        wheel.rewardCells = new List<RewardCellController>();
        for (int i = 0; i < 8; i++)
        {
            RewardCellController cell = GameSession.Child<RewardCellController>(panel, "Cell" + i);
            // Places cell i on a circle of radius 100 at i × 45 degrees. Cell 0 sits at (100, 0),
            // cell 2 at (0, 100) and cell 4 at (-100, 0), which gives each cell a distinct
            // position for the selection marker to match.
            cell.transform.localPosition = new Vector3(100f * Mathf.Cos(i * Mathf.PI / 4f), 100f * Mathf.Sin(i * Mathf.PI / 4f), 0f);
            cell.icon = GameSession.Child<Image>(cell.gameObject, "Icon");
            cell.iconFull = GameSession.Child<Image>(cell.gameObject, "IconFull");
            cell.txtQuantity = GameSession.Child<Text>(cell.gameObject, "TxtQuantity");
            cell.infoBox = cell.gameObject.AddComponent<ShowPopUpOnTouch>();
            wheel.rewardCells.Add(cell);
        }
        wheel.selectedReward = GameSession.Child<Image>(panel, "Selected");
        wheel.txtSpinDiamond = GameSession.Child<Text>(panel, "TxtSpinDiamond");
        wheel.btnVideoSpin = GameSession.Child<Button>(panel, "BtnVideoSpin");
        // The ready and countdown containers both sit under the video button, with the countdown
        // text inside the countdown container.
        wheel.videoSpinReadyContainer = GameSession.Child<RectTransform>(wheel.btnVideoSpin.gameObject, "Ready").gameObject;
        wheel.videoSpinCountDownContainer = GameSession.Child<RectTransform>(wheel.btnVideoSpin.gameObject, "Countdown").gameObject;
        wheel.txtVideoSpinCountdown = GameSession.Child<Text>(wheel.videoSpinCountDownContainer, "Text");
        wheel.toggleDontShowAgainToday = GameSession.Child<Toggle>(panel, "ToggleDontShowAgain");
        return wheel;
    }

    // Signs in with an account and shows the main menu's lucky wheel.
    static LuckyWheelController OpenWheel(out MainMenuScreenController menu)
    {
        SignInWithAccount();
        menu = MainMenuScene.Build().screen;
        menu.luckyWheelPrefab = BuildLuckyWheelPrefab();
        menu.ShowLuckyWheel();
        GameSession.Step(0.5f);
        // The prefab itself stays inactive, so the first active LuckyWheelController is the one
        // the menu showed. The result is null if no wheel became active.
        return Object.FindObjectsOfType<LuckyWheelController>().FirstOrDefault(w => w.gameObject.activeInHierarchy);
    }

    // Spins with the wheel's spin button and waits until the wheel has stopped and handed the reward.
    static void Spin(LuckyWheelController wheel)
    {
        // The same handler is used for the free spin and for paid diamond spins; the wheel decides
        // which one applies. The 60-second limit covers the spin animation before the reward is
        // handed over.
        wheel.OnButtonSpinDiamondClicked();
        Assert.True(GameSession.Run(() => RewardTexts().Count > 0, 60f));
        CloseRewards();
        // After the OK taps, no reward panel may remain active, so the next Spin starts from an
        // empty reward list.
        Assert.Empty(RewardTexts());
    }

    [Fact]
    public void LuckyWheel_FreeDiamondAndVideoSpins()
    {
        MainMenuScreenController menu;
        LuckyWheelController wheel = OpenWheel(out menu);
        // The button reads "Free" and cell 0 shows 100 before any spin. This means the player
        // starts with a free roll.
        Assert.Equal(Term("UI/Free"), wheel.txtSpinDiamond.text);
        Assert.Equal("100", wheel.rewardCells[0].txtQuantity.text);
        // No video ad is ever ready: the video spin stays off.
        Assert.False(wheel.btnVideoSpin.interactable);
        // The handler is called directly even though the button is not interactable. The server's
        // adsWatched count must stay 0, so no video spin went through.
        wheel.OnButtonSpinVideoClicked();
        Assert.Equal(0, GameSession.Player.adsWatched);

        int gold = GameSession.Player.gold, diamond = GameSession.Player.diamond;
        Spin(wheel);
        // The free spin uses up the free roll. It adds WheelGold without touching diamonds, and
        // the marker lands on cell 0's world position.
        Assert.Equal(0, GameSession.Player.freeRolls);
        Assert.Equal(gold + GameApi.WheelGold, GameSession.Player.gold);
        Assert.Equal(diamond, GameSession.Player.diamond);
        Assert.Equal(GameSession.Player.gold.ToString(), menu.txtGold.text);
        Assert.Equal(wheel.rewardCells[0].transform.position, wheel.selectedReward.transform.position);
        // Once the free roll is gone, the spin label shows a diamond price instead of "Free".
        Assert.Equal("10", wheel.txtSpinDiamond.text);

        Spin(wheel);
        // The second spin is paid: the server, playerData and the diamond label all drop by
        // WheelDiamond. playerData's gold now holds two wheel wins.
        Assert.Equal(diamond - GameApi.WheelDiamond, GameSession.Player.diamond);
        Assert.Equal(GameSession.Player.diamond, DataManager.Instance.playerData.diamond);
        Assert.Equal(GameSession.Player.diamond.ToString(), menu.txtDiamond.text);
        Assert.Equal(gold + 2 * GameApi.WheelGold, DataManager.Instance.playerData.gold);

        // The player has spent down to 5 diamonds: a diamond spin asks to buy diamonds instead.
        GameSession.Player.diamond = 5;
        DataManager.Instance.playerData.diamond = 5;
        // The popup is checked right after the click, with no stepping. This means the refusal
        // happens on the client before any request is sent.
        wheel.OnButtonSpinDiamondClicked();
        Assert.Contains(Term("Error/NotEnoughDiamond"), Popups());
        GameSession.Step(1f);
        // A second of stepping leaves the server's diamonds and gold unchanged, which confirms
        // that no spin reached the server.
        Assert.Equal(5, GameSession.Player.diamond);
        Assert.Equal(gold + 2 * GameApi.WheelGold, GameSession.Player.gold);
    }

    [Fact]
    public void LuckyWheel_RefusedDiamondSpinGivesTheDiamondsBack()
    {
        MainMenuScreenController menu;
        LuckyWheelController wheel = OpenWheel(out menu);
        // One spin first uses up the free roll, so the next click is a paid diamond spin.
        Spin(wheel);

        // The server knows the player spent diamonds elsewhere; the client still counts the old sum.
        int shown = DataManager.Instance.playerData.diamond;
        // The server now holds one diamond less than the price, while playerData still holds the
        // earlier amount.
        GameSession.Player.diamond = GameApi.WheelDiamond - 1;
        int gold = GameSession.Player.gold;
        wheel.OnButtonSpinDiamondClicked();
        // The client takes the price off playerData as soon as the button is clicked, before the
        // server answers.
        Assert.Equal(shown - GameApi.WheelDiamond, DataManager.Instance.playerData.diamond);
        // After the server's NotEnoughDiamond error arrives, the client puts the taken diamonds
        // back in playerData and the label. The server's count and gold stay unchanged.
        Assert.True(GameSession.Run(() => Popups().Contains(new WSError(Errors.NotEnoughDiamond).message)));
        Assert.Equal(shown, DataManager.Instance.playerData.diamond);
        Assert.Equal(shown.ToString(), menu.txtDiamond.text);
        Assert.Equal(GameApi.WheelDiamond - 1, GameSession.Player.diamond);
        Assert.Equal(gold, GameSession.Player.gold);
        // Five more seconds with no reward panel shows that the refused spin gave nothing.
        GameSession.Step(5f);
        Assert.Empty(RewardTexts());
    }

    // ---- Settings ----

    static void TapOk()
    {
        // Taps OK on every message popup found. Tests use it both to dismiss notices and to
        // confirm popups whose OK moves to another scene.
        foreach (PopupMessageController popup in Object.FindObjectsOfType<PopupMessageController>()) GameSession.Tap(popup.btnOk);
    }

    // The MainMenu scene's cash shop and dialogue manager, which going back to the Login scene puts away.
    static void BuildCashShopAndDialogues()
    {
        // Like the other scene parts, both objects are wired while inactive and activated once all
        // fields are set.
        GameObject cash = new GameObject("CashShop", typeof(RectTransform), typeof(Canvas));
        cash.SetActive(false);
        CashShopManager shop = cash.AddComponent<CashShopManager>();
        shop.buyCoinPanel = GameSession.Child<BuyCoinController>(cash, "BuyCoin");
        shop.buyDiamondPanel = GameSession.Child<BuyDiamondController>(cash, "BuyDiamond");
        shop.buyWingPanel = GameSession.Child<BuyWingController>(cash, "BuyWing");
        shop.specialPackController = GameSession.Child<SpecialPackController>(cash, "SpecialPack");
        cash.SetActive(true);
        GameObject dialogues = new GameObject("Dialogues", typeof(RectTransform), typeof(Canvas));
        dialogues.SetActive(false);
        DialogueManager manager = dialogues.AddComponent<DialogueManager>();
        manager.image = dialogues.AddComponent<Image>();
        // The dialogue template lives under the cash shop object and is kept inactive. The same
        // template serves as both the left and the right dialogue prefab.
        manager.prefabDialogue = GameSession.Child<DialogueController>(cash, "DialogueTemplate");
        manager.prefabDialogue.gameObject.SetActive(false);
        manager.prefabDialogueRight = manager.prefabDialogue;
        dialogues.SetActive(true);
    }

    static Button SettingsButton(UISettingControllerHome settings, string name)
    {
        // These buttons come from the loaded settings prefab and are found by child name under
        // panelContents. A wrong name makes Find return null, and the GetComponent call then
        // throws.
        return settings.panelContents.Find(name).GetComponent<Button>();
    }

    // The MainMenu scene's settings manager, loading the home settings view.
    static UISettingControllerHome ShowHomeSettings()
    {
        GameObject root = new GameObject("SettingManager", typeof(RectTransform), typeof(Canvas));
        root.SetActive(false);
        UISettingManager manager = root.AddComponent<UISettingManager>();
        // StartShow loads the controller from this asset path as a UISettingController. The load
        // does not finish at once, so the caller waits for manager.controller to exist and be
        // active, then steps through the show animation.
        manager.pathController = new DelayedAsset { assetPath = "Prefabs/UI/Settings/UISettingHome", assetType = "UISettingController" };
        root.SetActive(true);
        UISettingManager.instance.StartShow();
        Assert.True(GameSession.Run(() => manager.controller != null && manager.controller.gameObject.activeSelf));
        GameSession.Step(0.5f);
        // The cast assumes the loaded prefab's controller is a UISettingControllerHome and throws
        // if it is not.
        return (UISettingControllerHome)manager.controller;
    }

    [Fact]
    public void Settings_SoundSkillsSensitivityCreditsFacebookAndDeleteAccount()
    {
        SignInWithAccount();
        Player player = GameSession.Player;
        BuildCashShopAndDialogues();
        UISettingControllerHome settings = ShowHomeSettings();
        // The home view shows the signed-in player's id. Its Facebook button offers to link,
        // because this account has no Facebook id.
        Assert.Equal("Id: " + player.userId, settings.txtId.text);
        Assert.Equal(Term("Setting/Setting_Link"), settings.buttonFacebook.textValue.text);

        UIConfiguration view = settings.configurationController.configurationView;
        // The music label shows the volume times 10. Setting the slider to 4 gives a volume of 0.4
        // and the text "4", so each slider step is a tenth of the volume.
        Assert.Equal((AudioManager.instance.musicVolume * 10).ToString(), view.sliderMusicVolume.textValue.text);
        view.sliderMusicVolume.slider.value = 4;
        Assert.Equal(0.4f, AudioManager.instance.musicVolume, 3);
        Assert.True(GameSession.Run(() => view.sliderMusicVolume.textValue.text == "4"));
        // Switching the sound toggle off turns off sound effects in the AudioManager.
        view.sliderSfxVolume.OnClickToggleButton(false);
        Assert.False(AudioManager.instance.isEnableSound);
        // One sensitivity step is 0.1: the slider value 20 gives a sensitivity of 2 and the text
        // "2.0".
        view.sliderTouchSensitivity.slider.value = 20;
        Assert.Equal(2f, DataManager.Instance.sensitivity, 3);
        Assert.Equal("2.0", view.sliderTouchSensitivity.textValue.text);
        // Toggle 2 maps to BottomRight. Turning it on turns toggle 0 off, so only one position is
        // on at a time.
        view.toggleGroupSkillButtonPosition.toggles[2].isOn = true;
        Assert.Equal(DataManager.PositionOfButtonSkillInGame.BottomRight, DataManager.Instance.positionOfButtonSkillInGame);
        Assert.False(view.toggleGroupSkillButtonPosition.toggles[0].isOn);
        UISettingSkillActivationController activation = settings.GetComponentInChildren<UISettingSkillActivationController>();
        // The second-finger toggle is driven through a pointer click, not by setting isOn. The
        // click must set both DataManager's double-finger flag and the toggle's own state.
        activation.toggleSecondFingger.OnPointerClick(new PointerEventData(EventSystem.current));
        Assert.True(DataManager.Instance.canUseDoubleFinger);
        Assert.True(activation.toggleSecondFingger.isOn);

        // The credits view opens from its named button, and the view's back button closes it
        // again.
        GameSession.Tap(SettingsButton(settings, "BtnCredits"));
        Assert.True(settings.creditsController.gameObject.activeSelf);
        GameSession.Tap(settings.buttonBack);
        Assert.False(settings.creditsController.gameObject.activeSelf);

        // Linking Facebook: the log-in answers cancelled, nothing changes.
        GameSession.Tap(settings.buttonFacebook);
        GameSession.Step(1f);
        // After the cancelled answer, the loading screen must be gone and the player's fbId must
        // still be null.
        Assert.False(LoadingCanvas.Instance.IsShowing());
        Assert.Null(player.fbId);
        Assert.Equal(Term("Setting/Setting_Link"), settings.buttonFacebook.textValue.text);

        // The cancelled log-in forgot the sign-in: the next start shows the buttons and "Play as guest" finds the player.
        // Then the player logs in on Facebook's page (the test's own call, before the answer comes): linking merges the
        // account and moves to the Login scene; the next start signs the linked player in through Facebook.
        Assert.Equal("MainMenu", GameSession.SignIn());
        // The new sign-in returns to the same server Player object, so the cancelled link did not
        // create another account.
        Assert.Same(player, GameSession.Player);
        BuildCashShopAndDialogues();
        settings = ShowHomeSettings();
        // The same string is used as the token and as the user id of the Facebook token. After
        // linking, the server player's fbId equals it.
        string fbToken = "fb" + player.userId;
        // The finally block logs Facebook out even when an assert fails, so no later test starts
        // with a token already set.
        try
        {
            GameSession.Tap(settings.buttonFacebook);
            Facebook.Unity.AccessToken.CurrentAccessToken = new Facebook.Unity.AccessToken(fbToken, fbToken, System.DateTime.Now.AddDays(1), null);
            Assert.True(GameSession.Run(() => Popups().Contains(Term("Setting/YouWillMove"))));
            Assert.Equal(fbToken, player.fbId);
            TapOk();
            // OK on the move notice moves the game to the Login scene. The next sign-in finds the
            // same player, now through the linked account.
            Assert.True(GameSession.Run(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Login"));
            Assert.Equal("MainMenu", GameSession.SignIn());
            Assert.Same(player, GameSession.Player);
            BuildCashShopAndDialogues();
            settings = ShowHomeSettings();
            // A linked account's button now offers to log out instead of to link.
            Assert.Equal(Term("Setting/Setting_LogOut"), settings.buttonFacebook.textValue.text);
        }
        finally
        {
            Facebook.Unity.FB.LogOut();
        }

        GameSession.Tap(SettingsButton(settings, "BtnDeleteAccount"));
        UIDeleteAccountController delete = settings.deleteAccountController;
        // Run waits until the delete view has opened and the home panel has been hidden.
        Assert.True(GameSession.Run(() => delete.gameObject.activeSelf && !settings.panelContents.gameObject.activeSelf));
        // The account is only deleted when "Delete" is typed.
        delete.deleteAccountView.inputCommand.text = "Remove";
        GameSession.Tap(delete.transform.Find("PanelContents/BtnSubmit").GetComponent<Button>());
        // A wrong word gets a warning popup at once. TapOk and a short step then clear it before
        // the next attempt.
        Assert.Contains(Term("Setting/TypeDeleteWarning"), Popups());
        TapOk();
        GameSession.Step(0.5f);

        // The lower-case "delete" is accepted where "Remove" was not, so the check does not depend
        // on case.
        delete.deleteAccountView.inputCommand.text = "delete";
        GameSession.Tap(delete.transform.Find("PanelContents/BtnSubmit").GetComponent<Button>());
        // The first OK confirms the "cannot recover" warning. Only then does the server drop the
        // player and the move notice appear.
        Assert.Contains(Term("Setting/DeleteAccountCantRecover"), Popups());
        TapOk();
        Assert.True(GameSession.Run(() => Popups().Contains(Term("Setting/YouWillMove"))));
        // The deleted user id no longer matches any player on the server.
        Assert.Null(GameServer.Players.Find(p => p.userId == player.userId));
        TapOk();
        Assert.True(GameSession.Run(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Login"));
        // After the move to Login, the web service helper's access token is cleared.
        Assert.Null(WebserviceHelper.Instance.accessToken);
    }

    [Fact]
    public void Settings_LanguageChangesOnlyWhenAnotherIsChosen()
    {
        SignInWithAccount();
        BuildCashShopAndDialogues();
        UISettingControllerHome settings = ShowHomeSettings();
        // The finally block sets the language back to "en-US" so the tests after this one start in
        // English.
        try
        {
            GameSession.Tap(SettingsButton(settings, "BtnLanguages"));
            UILanguageController language = settings.languageController;
            // Run waits until the language view has replaced the home panel. English is on because
            // the current code is "en-US".
            Assert.True(GameSession.Run(() => language.gameObject.activeSelf && !settings.panelContents.gameObject.activeSelf));
            Assert.True(language.toggleEnglish.isOn);

            // Submitting the language in use only goes back.
            GameSession.Tap(language.transform.Find("PanelContents/BtnSubmit").GetComponent<Button>());
            Assert.True(GameSession.Run(() => !language.gameObject.activeSelf && settings.panelContents.gameObject.activeSelf));
            // No popup appears and the language code stays "en-US".
            Assert.Empty(Popups());
            Assert.Equal("en-US", I2.Loc.LocalizationManager.CurrentLanguageCode);

            GameSession.Tap(SettingsButton(settings, "BtnLanguages"));
            Assert.True(GameSession.Run(() => language.gameObject.activeSelf));
            // Turning Japanese on turns English off, so only one language is chosen.
            language.toggleJapanese.isOn = true;
            Assert.False(language.toggleEnglish.isOn);
            GameSession.Tap(language.transform.Find("PanelContents/BtnSubmit").GetComponent<Button>());
            // Choosing another language first shows a restart notice. The code is still "en-US"
            // until OK is tapped; then it becomes "ja" and the game goes to Login.
            Assert.Contains(Term("Setting/RestartNotice"), Popups());
            Assert.Equal("en-US", I2.Loc.LocalizationManager.CurrentLanguageCode);
            TapOk();
            Assert.Equal("ja", I2.Loc.LocalizationManager.CurrentLanguageCode);
            Assert.True(GameSession.Run(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Login"));
        }
        finally
        {
            I2.Loc.LocalizationManager.CurrentLanguageCode = "en-US";
        }
    }

    // The GamePlay scene's pause panel settings: sliders for music, sound and touch sensitivity.
    [Fact]
    public void Settings_InGamePanelShowsAndSetsVolumesAndSensitivity()
    {
        SignInWithAccount();
        GameObject root = new GameObject("PanelSetting", typeof(RectTransform));
        root.SetActive(false);
        PanelSettingInGameController panel = root.AddComponent<PanelSettingInGameController>();
        panel.myCanvasGroup = root.AddComponent<CanvasGroup>();
        // Builds a labelled slider from 0 to 30. Its label is expected to show the slider value
        // times valuePerUnit in the given pattern: 3 × 1 with "{0}" gives "3", and 8 × 0.1 with
        // "{0:0.0}" gives "0.8".
        UILabelSlider Slider(string name, float perUnit, string pattern)
        {
            UILabelSlider s = GameSession.Child<UILabelSlider>(root, name);
            s.slider = GameSession.Child<Slider>(s.gameObject, "Slider");
            s.slider.maxValue = 30;
            s.textValue = GameSession.Child<Text>(s.gameObject, "Text");
            s.valuePerUnit = perUnit;
            s.pattern = pattern;
            return s;
        }
        panel.sliderMusicVolume = Slider("Music", 1, "{0}");
        panel.sliderSfxVolume = Slider("Sound", 1, "{0}");
        panel.sliderTouchSensitivity = Slider("Sensitivity", 0.1f, "{0:0.0}");
        // Activating the root after every slider is wired lets the panel start up with all of them
        // in place. The 0.1-second step lets its first frame run.
        root.SetActive(true);
        GameSession.Step(0.1f);

        // The panel starts hidden with alpha 0. Its labels still show the current sound volume
        // times 10 and the sensitivity with one decimal.
        Assert.Equal(0f, panel.myCanvasGroup.alpha);
        Assert.Equal((AudioManager.instance.soundVolume * 10).ToString(), panel.sliderSfxVolume.textValue.text);
        Assert.Equal(DataManager.Instance.sensitivity.ToString("0.0"), panel.sliderTouchSensitivity.textValue.text);
        panel.Show();
        Assert.Equal(1f, panel.myCanvasGroup.alpha);
        // The value 3 on the sound slider sets the sound volume to 0.3. The label catches up to
        // "3" on a later frame, so the check waits.
        panel.sliderSfxVolume.slider.value = 3;
        Assert.Equal(0.3f, AudioManager.instance.soundVolume, 3);
        Assert.True(GameSession.Run(() => panel.sliderSfxVolume.textValue.text == "3"));
        // Switching the music toggle off turns music off in the AudioManager.
        panel.sliderMusicVolume.OnClickToggleButton(false);
        Assert.False(AudioManager.instance.isEnableMusic);
        panel.sliderTouchSensitivity.slider.value = 8;
        Assert.Equal(0.8f, DataManager.Instance.sensitivity, 3);
        Assert.Equal("0.8", panel.sliderTouchSensitivity.textValue.text);
        // Hide stops the panel from catching raycasts, so taps pass through to the game behind it.
        panel.Hide();
        Assert.False(panel.myCanvasGroup.blocksRaycasts);
    }

    // ---- Story book ----

    // The player's account at the given level, signed in again so the game loads it.
    static void SignInAtLevel(int level)
    {
        SignInWithAccount();
        // The level is set on the server's player. The client only sees it after EngineLoop.Reset
        // and a fresh sign-in through the Login scene, which the last assert checks through
        // playerData.
        GameSession.Player.level = level;
        EngineLoop.Reset();
        Assert.Equal("MainMenu", LoginScene.SignIn(GameSession.ServerUrl, GameSession.Run));
        Assert.Equal(level, DataManager.Instance.playerData.level);
    }

    // The story book's view that the MainMenu scene holds as a prefab: three pages of four pieces in a paging view.
    static StoryBookController BuildStoryBookPrefab()
    {
        GameObject root = new GameObject("StoryBook", typeof(RectTransform));
        root.SetActive(false);
        StoryBookController book = root.AddComponent<StoryBookController>();
        book.imageBackground = root.AddComponent<Image>();
        book.panelContents = GameSession.Child<RectTransform>(root, "PanelContents");
        book.buttonBack = GameSession.Child<Button>(root, "BtnBack");
        book.txtPageIndex = GameSession.Child<Text>(book.panelContents.gameObject, "TxtPageIndex");
        ScrollRect scroll = GameSession.Child<ScrollRect>(book.panelContents.gameObject, "Pages");
        ((RectTransform)scroll.transform).sizeDelta = new Vector2(800f, 600f);
        scroll.content = GameSession.Child<RectTransform>(scroll.gameObject, "Content");
        book.horizontalScrollSnap = scroll.gameObject.AddComponent<HorizontalScrollSnap>();
        book.scrollRectOcclusion = scroll.gameObject.AddComponent<UI_ScrollRectOcclusion>();
        book.pages = new List<StoryPageController>();
        // Three pages of four pieces give twelve pieces in all, laid out page by page.
        for (int i = 0; i < 3; i++)
        {
            StoryPageController page = GameSession.Child<StoryPageController>(scroll.content.gameObject, "Page" + i);
            page.txtContent = GameSession.Child<Text>(page.gameObject, "TxtContent");
            page.unlockParticle = GameSession.Child<ParticleSystem>(page.gameObject, "UnlockParticle");
            page.pieceCtrls = new List<StoryPieceController>();
            for (int k = 0; k < 4; k++)
            {
                StoryPieceController piece = GameSession.Child<StoryPieceController>(page.gameObject, "Piece" + k);
                piece.image = GameSession.Child<Image>(piece.gameObject, "Image");
                page.pieceCtrls.Add(piece);
            }
            book.pages.Add(page);
        }
        return book;
    }

    static bool[] Pieces(StoryPageController page)
    {
        // A piece counts as unlocked when its image object is active.
        return page.pieceCtrls.Select(p => p.image.gameObject.activeSelf).ToArray();
    }

    [Fact]
    public void StoryBook_ShowsTheUnlockedPages()
    {
        // Level 7: five pieces are unlocked, the first page whole and two pieces of the second.
        SignInAtLevel(7);
        MainMenuScreenController menu = MainMenuScene.Build().screen;
        menu.storyBookPrefab = BuildStoryBookPrefab();
        StoryBookController book = menu.storyBook;
        book.Show(false);
        GameSession.Step(1f);

        // The book opens on the furthest page holding an unlocked piece. Here that is page 2 of 3,
        // so the content is moved to -800.
        Assert.Equal(Term("Mission/Page") + " 2/3", book.txtPageIndex.text);
        Assert.Equal(new[] { true, true, true, true }, Pieces(book.pages[0]));
        // A page's text shows only when all four of its pieces are unlocked: the full first page
        // shows its story text, the half-filled second page does not.
        Assert.True(book.pages[0].txtContent.gameObject.activeSelf);
        Assert.Equal(Term("Story/Page_01"), book.pages[0].txtContent.text);
        Assert.Equal(new[] { true, true, false, false }, Pieces(book.pages[1]));
        Assert.False(book.pages[1].txtContent.gameObject.activeSelf);
        Assert.Equal(new[] { false, false, false, false }, Pieces(book.pages[2]));
        RectTransform content = book.horizontalScrollSnap.GetComponent<ScrollRect>().content;
        Assert.Equal(-800f, content.localPosition.x, 1);

        // The third page is still locked: the book says so and stays.
        book.horizontalScrollSnap.GoToScreen(2);
        // The refusal popup appears at once. After a second the content is still at -800, so the
        // snap to the locked page did not happen.
        Assert.Contains(Term("Mission/PageNotUnlock"), Popups());
        GameSession.Step(1f);
        Assert.Equal(-800f, content.localPosition.x, 1);
        book.horizontalScrollSnap.GoToScreen(0);
        // Going back to the first page is allowed. The snap animates, so Run waits until x is
        // within 0.01 of 0.
        Assert.True(GameSession.Run(() => Mathf.Abs(content.localPosition.x) < 0.01f));

        bool closed = false;
        book.onClosed = () => closed = true;
        book.OnButtonCloseClicked();
        // Closing runs the onClosed callback and leaves the book inactive.
        Assert.True(GameSession.Run(() => closed));
        Assert.False(book.gameObject.activeSelf);
    }

    [Fact]
    public void StoryBook_NewestPieceFadesInOnlyWithTheUnlockEffect()
    {
        SignInAtLevel(6);
        MainMenuScreenController menu = MainMenuScene.Build().screen;
        menu.storyBookPrefab = BuildStoryBookPrefab();
        StoryBookController book = menu.storyBook;
        book.Show(false);
        GameSession.Step(1f);
        // At level 6 the newest unlocked piece is the first of the second page. A plain
        // Show(false) shows it already on, with no particles.
        StoryPageController page = book.pages[1];
        Assert.Equal(new[] { true, false, false, false }, Pieces(page));
        Assert.False(page.unlockParticle.gameObject.activeSelf);
        book.OnButtonCloseClicked();
        GameSession.Step(1f);

        // Shown again after a level-up, the newest piece (the first of page two) fades in with the particles.
        book.Show(true);
        GameSession.Step(0.3f);
        Assert.True(page.pieceCtrls[0].image.color.a < 0.5f);
        Assert.True(GameSession.Run(() => page.unlockParticle.gameObject.activeSelf));
        Assert.True(GameSession.Run(() => page.pieceCtrls[0].image.color.a == 1f));
        Assert.Equal(1f, page.pieceCtrls[0].image.color.a);
        Assert.Equal(Term("Mission/Page") + " 2/3", book.txtPageIndex.text);
    }

    // ---- Leaderboards and friends ----

    // A row of the boards' scroll views (a prefab the scene's panels hold).
    static LeaderboardRowController BuildRowTemplate(GameObject parent)
    {
        // The template is built under the given parent and ends inactive. It only serves as the
        // prefab from which rows are copied.
        LeaderboardRowController row = GameSession.Child<LeaderboardRowController>(parent, "RowTemplate");
        GameObject go = row.gameObject;
        row.normalRow = GameSession.Child<RectTransform>(go, "NormalRow").gameObject;
        row.addMoreFriendRow = GameSession.Child<RectTransform>(go, "AddMoreFriendRow").gameObject;
        row.myBackground = GameSession.Child<Image>(row.normalRow, "MyBackground").gameObject;
        row.txtRank = GameSession.Child<Text>(row.normalRow, "TxtRank");
        row.txtName = GameSession.Child<Text>(row.normalRow, "TxtName");
        row.txtPoint = GameSession.Child<Text>(row.normalRow, "TxtPoint");
        row.imgAvatar = GameSession.Child<RawImage>(row.normalRow, "ImgAvatar");
        // The 2×2 texture is the avatar the row falls back to.
        row.defaultAvatar = new Texture2D(2, 2);
        row.top1 = GameSession.Child<Image>(row.normalRow, "Top1").gameObject;
        row.top2 = GameSession.Child<Image>(row.normalRow, "Top2").gameObject;
        row.top3 = GameSession.Child<Image>(row.normalRow, "Top3").gameObject;
        row.txtRanchanged = GameSession.Child<Text>(row.normalRow, "TxtRankChanged");
        row.imgRankUp = GameSession.Child<Image>(row.normalRow, "ImgRankUp");
        row.imgRankDown = GameSession.Child<Image>(row.normalRow, "ImgRankDown");
        row.btnSendEnergy = GameSession.Child<Button>(row.normalRow, "BtnSendEnergy");
        row.rightArrow = GameSession.Child<Image>(row.btnSendEnergy.gameObject, "RightArrow").gameObject;
        go.SetActive(false);
        return row;
    }

    // The endless mode screen's league board (the scene's part).
    static LeaderboardPanelController BuildLeagueBoard()
    {
        GameObject root = new GameObject("Boards", typeof(RectTransform), typeof(Canvas));
        root.SetActive(false);
        LeaderboardPanelController league = GameSession.Child<LeaderboardPanelController>(root, "League");
        league.rowPrefab = BuildRowTemplate(root);
        // PlayTests.BuildBoardScroll builds the scroll view from the row prefab and reports item
        // changes to the league's OnScrollRectItemChange. Its scroll content is where the rows go.
        league.scrollViewOptimizer = PlayTests.BuildBoardScroll(league.gameObject, league.rowPrefab, league.OnScrollRectItemChange);
        league.rowContainer = league.scrollViewOptimizer.scrollRect.content;
        league.clock = GameSession.Child<ClockController>(league.gameObject, "Clock");
        league.clock.needle = GameSession.Child<RectTransform>(league.clock.gameObject, "Needle");
        league.txtTimeLeft = GameSession.Child<Text>(league.gameObject, "TxtTimeLeft");
        league.txtNoInternet = GameSession.Child<Text>(league.gameObject, "TxtNoInternet");
        league.myLoadingView = GameSession.Child<RectTransform>(league.gameObject, "LoadingView").gameObject;
        league.myLoadingIndicator = GameSession.Child<RectTransform>(league.myLoadingView, "Indicator").gameObject;
        root.SetActive(true);
        return league;
    }

    // A player's info view (a prefab the endless mode screen holds).
    static ViewPlayerInfoController BuildPlayerInfoPrefab()
    {
        GameObject root = new GameObject("ViewPlayerInfo", typeof(RectTransform));
        root.SetActive(false);
        ViewPlayerInfoController info = root.AddComponent<ViewPlayerInfoController>();
        info.imageBackground = root.AddComponent<Image>();
        info.panelContents = GameSession.Child<RectTransform>(root, "PanelContents");
        info.buttonBack = GameSession.Child<Button>(root, "BtnBack");
        GameObject panel = info.panelContents.gameObject;
        info.vipUiInfo = ScriptableObject.CreateInstance<VipUiInfo>();
        // One sprite slot per VIP level in the game information. The slots stay empty, so the VIP
        // image gets no sprite.
        info.vipUiInfo.vipLevelSprites = new Sprite[GameInformation.instance.vipInfo.levels.Count];
        info.imgAvatar = GameSession.Child<RawImage>(panel, "ImgAvatar");
        info.defaultAvatar = new Texture2D(2, 2);
        info.imgVipLevel = GameSession.Child<Image>(panel, "ImgVipLevel");
        info.txtName = GameSession.Child<Text>(panel, "TxtName");
        info.txtLevel = GameSession.Child<Text>(panel, "TxtLevel");
        info.txtScore = GameSession.Child<Text>(panel, "TxtScore");
        info.imgQuadevia = GameSession.Child<Image>(panel, "ImgQuadevia");
        // Five star objects under the Quadevia image, matched by index to the star count.
        info.starsQuadevia = Enumerable.Range(0, 5).Select(i => GameSession.Child<Image>(info.imgQuadevia.gameObject, "Star" + i).gameObject).ToArray();
        info.txtLevelQuadevia = GameSession.Child<Text>(panel, "TxtLevelQuadevia");
        ViewPlayerInfoEquipmentController Equipment(string name)
        {
            ViewPlayerInfoEquipmentController e = GameSession.Child<ViewPlayerInfoEquipmentController>(panel, name);
            e.imageIcon = GameSession.Child<Image>(e.gameObject, "Icon");
            e.defaultIcon = GameSession.Child<Image>(e.gameObject, "DefaultIcon");
            // Equipment and pets get no star objects at all.
            e.stars = new GameObject[0];
            return e;
        }
        ViewPlayerInfoPetController Pet(string name)
        {
            ViewPlayerInfoPetController p = GameSession.Child<ViewPlayerInfoPetController>(panel, name);
            p.imageIcon = GameSession.Child<Image>(p.gameObject, "Icon");
            p.txtLevel = GameSession.Child<Text>(p.gameObject, "TxtLevel");
            p.stars = new GameObject[0];
            return p;
        }
        info.weaponCtrl = Equipment("Weapon");
        info.hatCtrl = Equipment("Hat");
        info.jewelCtrl = Equipment("Jewel");
        info.leftPetCtrl = Pet("LeftPet");
        info.rightPetCtrl = Pet("RightPet");
        return info;
    }

    static LeaderboardRowController BoardRow(Component board, string name)
    {
        // Matches rows by their shown name. GetComponentsInChildren skips inactive objects by
        // default, so hidden rows are not found, and the result is null when no row shows that
        // name.
        return board.GetComponentsInChildren<LeaderboardRowController>().FirstOrDefault(r => r.txtName.text == name);
    }

    // Another player on the server, with a name and a weekly best score.
    static Player Rival(int highScore, int level)
    {
        Player rival = GameServer.Players.Create();
        // The GUID suffix gives each rival a unique name, so BoardRow finds exactly its row.
        rival.name = "Rival" + System.Guid.NewGuid().ToString("N").Substring(0, 8);
        rival.highScore = highScore;
        rival.level = level;
        return rival;
    }

    [Fact]
    public void Leaderboards_BoardsPlayerInfoStaminaAndInvite()
    {
        SignInWithAccount();
        Player me = GameSession.Player;
        // A score of 700 against the rival's 9,000,000 puts the rival above this player, whose
        // rank must then be greater than 1.
        me.highScore = 700;
        Player rival = Rival(9000000, 12);
        LeaderboardPanelController league = BuildLeagueBoard();
        ViewPlayerInfoController info = Object.Instantiate(BuildPlayerInfoPrefab());
        league.onRowClicked = item => info.Show(item);

        league.LoadData();
        // LoadData fetches from the server, and didLoadLeaderboard marks the answer. The display
        // flag and both coroutines are then started by the test itself, not by the screen.
        Assert.True(GameSession.Run(() => league.didLoadLeaderboard));
        league.canDisplayLeaderboard = true;
        league.StartCoroutine(league.RefreshUI());
        league.StartCoroutine(league.CountdownTimeLeft());
        GameSession.Step(0.5f);

        LeaderboardRowController top = BoardRow(league, rival.name), mine = BoardRow(league, me.name);
        Assert.Equal("1", top.txtRank.text);
        Assert.True(top.top1.activeSelf);
        Assert.False(top.myBackground.activeSelf);
        // The rank is the player's zero-based index in the loaded list plus one: index 3 would
        // read "4".
        int myRank = league.leaderboard.leaderboard.FindIndex(x => x.playerId == me.userId) + 1;
        Assert.True(myRank > 1);
        Assert.Equal(myRank.ToString(), mine.txtRank.text);
        // The point text is formatted with Constant.convertMoneyToLocalLocale. The player's own
        // row gets the highlight background and no send-energy button.
        Assert.Equal(Constant.convertMoneyToLocalLocale(700), mine.txtPoint.text);
        Assert.True(mine.myBackground.activeSelf);
        Assert.False(mine.btnSendEnergy.gameObject.activeSelf);
        Assert.True(league.clock.gameObject.activeSelf);
        Assert.NotEqual("", league.txtTimeLeft.text);

        // A rival's info: name, level and score; no Quadevia chosen yet.
        top.OnClick();
        Assert.True(GameSession.Run(() => info.gameObject.activeSelf));
        Assert.Equal(rival.name, info.txtName.text);
        Assert.Equal("12", info.txtLevel.text);
        // The info view shows the score as plain digits, without the locale formatting used on the
        // board.
        Assert.Equal("9000000", info.txtScore.text);
        Assert.False(info.imgQuadevia.enabled);
        info.OnButtonBackClicked();
        Assert.True(GameSession.Run(() => !info.gameObject.activeSelf));

        // The player's own info shows the first Quadevia.
        mine.OnClick();
        Assert.True(GameSession.Run(() => info.gameObject.activeSelf));
        Assert.True(info.imgQuadevia.enabled);
        // A player with the first Quadevia shows one star, and the level text is the level term
        // followed by " 1".
        Assert.True(info.starsQuadevia[0].activeSelf);
        Assert.False(info.starsQuadevia[1].activeSelf);
        Assert.Equal(Term("Leaderboard/Leaderboard_Level2") + " 1", info.txtLevelQuadevia.text);

        // Sending stamina and inviting go through Facebook, whose answer is cancelled: nothing is sent.
        int stamina = rival.Stamina, socialPoint = me.socialPoint;
        rival.fbId = "fb" + rival.userId;
        // A separate row copied from the prefab into the row container, active so its objects can
        // be checked.
        LeaderboardRowController friendRow = Object.Instantiate(league.rowPrefab, league.rowContainer, false);
        friendRow.gameObject.SetActive(true);
        // The rival's entry comes from the loaded board. Giving it a Facebook id lets it be shown
        // as a friend row.
        MonsterTrainer.WSLeaderBoardItem friend = league.leaderboard.leaderboard.Find(x => x.playerId == rival.userId);
        friend.fbId = rival.fbId;
        // A friend who cannot take stamina now gets no send button.
        friendRow.SetData(LeaderboardRowController.RowType.Friend, friend);
        Assert.False(friendRow.btnSendEnergy.interactable);
        Assert.False(friendRow.rightArrow.activeSelf);
        // With canReceiveStamina set, the same entry gets an interactable send button.
        friend.canReceiveStamina = true;
        friendRow.SetData(LeaderboardRowController.RowType.Friend, friend);
        Assert.True(friendRow.btnSendEnergy.interactable);
        friendRow.OnSendEnergyClick();
        GameSession.Step(1f);
        // The cancelled Facebook answer leaves the button interactable, the rival's stamina
        // unchanged and this player's social points unchanged.
        Assert.True(friendRow.btnSendEnergy.interactable);
        Assert.Equal(stamina, rival.Stamina);
        Assert.Equal(socialPoint, me.socialPoint);
        // The add-more-friends row type takes no entry data and shows the invite row. The
        // cancelled invite leaves no loading screen and no popup.
        friendRow.SetData(LeaderboardRowController.RowType.AddMoreFriend, null);
        Assert.True(friendRow.addMoreFriendRow.activeSelf);
        friendRow.OnAddMoreFriendClick();
        GameSession.Step(1f);
        Assert.False(LoadingCanvas.Instance.IsShowing());
        Assert.Empty(Popups());
    }

    // The endless mode screen's friend board (the scene's part), with its social egg.
    static FriendLeaderboardPanelController BuildFriendBoard()
    {
        GameObject root = new GameObject("FriendBoards", typeof(RectTransform), typeof(Canvas));
        root.SetActive(false);
        FriendLeaderboardPanelController friends = GameSession.Child<FriendLeaderboardPanelController>(root, "Friends");
        GameObject go = friends.gameObject;
        friends.rowPrefab = BuildRowTemplate(root);
        friends.panelLeaderboard = GameSession.Child<RectTransform>(go, "PanelLeaderboard").gameObject;
        friends.scrollViewOptimizer = PlayTests.BuildBoardScroll(friends.panelLeaderboard, friends.rowPrefab, friends.OnScrollRectItemChange);
        friends.rowContainer = friends.scrollViewOptimizer.scrollRect.content;
        friends.panelLoginWithFB = GameSession.Child<RectTransform>(go, "PanelLoginWithFB").gameObject;
        friends.panelLoginWithFBXCT = GameSession.Child<RectTransform>(go, "PanelLoginWithFBXCT").gameObject;
        friends.txtNoInternet = GameSession.Child<Text>(go, "TxtNoInternet");
        friends.myLoadingView = GameSession.Child<RectTransform>(go, "LoadingView").gameObject;
        friends.progressBar = GameSession.Child<ProgressBarController>(go, "SocialEggBar");
        friends.progressBar.slider = GameSession.Child<Slider>(friends.progressBar.gameObject, "Slider");
        friends.progressBar.txtProgress = GameSession.Child<Text>(friends.progressBar.gameObject, "TxtProgress");
        friends.progressBarReachFullEffect = GameSession.Child<RectTransform>(go, "FullEffect").gameObject;
        friends.socialEggContainer = GameSession.Child<RectTransform>(go, "SocialEgg").gameObject;
        friends.socialEgg = GameSession.Child<Image>(friends.socialEggContainer, "Egg");
        friends.socialEggReadyEffect = GameSession.Child<Animator>(friends.socialEggContainer, "ReadyEffect");
        // The exp piece sits under the root and stays inactive until it is used.
        friends.expPiece = GameSession.Child<Image>(root, "ExpPiece").gameObject;
        friends.expPiece.SetActive(false);
        root.SetActive(true);
        return friends;
    }

    [Fact]
    public void Leaderboards_GuestFriendBoardAsksForFacebookAndTheCancelledLogInChangesNothing()
    {
        SignInWithAccount();
        Player me = GameSession.Player;
        FriendLeaderboardPanelController friends = BuildFriendBoard();
        GameSession.Step(1f);
        // The social egg fills with social points: none yet.
        Assert.Equal(GameInformation.instance.endlessModeInfo.socialEggPrice.price, friends.progressBar.slider.maxValue);
        Assert.True(friends.socialEggReadyEffect.GetCurrentAnimatorStateInfo(0).IsName("Idle"));

        // RefreshUI is started by the test itself. For a guest it shows the Facebook log-in panel
        // instead of the board.
        friends.StartCoroutine(friends.RefreshUI());
        GameSession.Step(0.2f);
        Assert.True(friends.panelLoginWithFB.activeSelf);
        Assert.False(friends.panelLeaderboard.activeSelf);

        friends.OnLoginWithFBClicked();
        GameSession.Step(2f);
        // A cancelled log-in keeps the player a guest with no Facebook id. The web service helper
        // keeps the same access token, and the log-in panel stays shown.
        Assert.False(LoadingCanvas.Instance.IsShowing());
        Assert.True(DataManager.Instance.playerData.isGuest);
        Assert.Null(me.fbId);
        Assert.Equal(me.accessToken, WebserviceHelper.Instance.accessToken);
        Assert.True(friends.panelLoginWithFB.activeSelf);
    }

    // ---- Chat rooms ----

    class ChatScene
    {
        public ChatChangeRoomController controller;
        public SocketIOComponent socket;
        public RectTransform content;

        public List<ChatChangeRoomRowController> Rows()
        {
            // Only active rows are returned, so the inactive row template outside the content is
            // never counted.
            return content.GetComponentsInChildren<ChatChangeRoomRowController>().ToList();
        }

        public ChatChangeRoomRowController Row(int roomId)
        {
            // Returns null while no row for the room has been filled yet.
            return Rows().FirstOrDefault(r => r.roomId == roomId);
        }
    }

    // The chat screen's part of the scene: the room list (a scroll view whose rows the controller fills) and the
    // socket to the chat server.
    static ChatScene BuildChatScene()
    {
        ChatScene scene = new ChatScene();
        GameObject canvas = new GameObject("ChatCanvas", typeof(RectTransform), typeof(Canvas));
        // The socket sits under the canvas, not under the controller, so it stays active when the
        // controller's object is hidden.
        scene.socket = GameSession.Child<SocketIOComponent>(canvas, "Socket");
        scene.controller = GameSession.Child<ChatChangeRoomController>(canvas, "ChatChangeRoom");
        GameObject root = scene.controller.gameObject;
        scene.controller.imageBackground = root.AddComponent<Image>();
        scene.controller.panelContents = GameSession.Child<RectTransform>(root, "PanelContents");
        scene.controller.buttonBack = GameSession.Child<Button>(root, "BtnBack");
        ScrollRect scroll = GameSession.Child<ScrollRect>(scene.controller.panelContents.gameObject, "ScrollView");
        ((RectTransform)scroll.transform).sizeDelta = new Vector2(600f, 1000f);
        scene.content = GameSession.Child<RectTransform>(scroll.gameObject, "Content");
        scroll.content = scene.content;

        // The template lives outside the scroll content and is inactive. It only serves as the
        // optimizer's item prefab.
        ChatChangeRoomRowController row = GameSession.Child<ChatChangeRoomRowController>(canvas, "RowTemplate");
        row.txtRoomName = GameSession.Child<Text>(row.gameObject, "TxtRoomName");
        row.txtUserCount = GameSession.Child<Text>(row.gameObject, "TxtUserCount");
        row.imgMyBackground = GameSession.Child<Image>(row.gameObject, "ImgMyBackground");
        row.gameObject.SetActive(false);

        ScrollViewOptimizer optimizer = scroll.gameObject.AddComponent<ScrollViewOptimizer>();
        optimizer.scrollRect = scroll;
        optimizer.itemPrefab = (RectTransform)row.transform;
        // The optimizer calls OnScrollRectItemChange for each row it places, which is how the
        // controller fills the rows.
        optimizer.onItemChange.AddListener(scene.controller.OnScrollRectItemChange);
        scene.controller.scrollViewOptimizer = optimizer;
        // The controller's object is hidden until Show is called.
        root.SetActive(false);
        return scene;
    }

    // Another player's chat client, sitting in the given room.
    static SocketIOComponent OtherChatter(int room)
    {
        // A client with its own socket that asks the chat server to move it into the room, sending
        // the room id as a JSON number.
        SocketIOComponent other = new GameObject("OtherChatter").AddComponent<SocketIOComponent>();
        other.Emit("change room", new JSONObject((float)room));
        return other;
    }

    [Fact]
    public void ChatRooms_ListRoomsAndChangeRoom()
    {
        GameSession.SignInAsNewGuest();
        ChatScene scene = BuildChatScene();
        // One other chatter in room 3 gives that row a count of 1.
        OtherChatter(3);

        // The player is shown as being in room 1 on the given socket. Run waits until room 3's row
        // exists and its count text has been filled.
        scene.controller.Show(1, scene.socket);
        Assert.True(GameSession.Run(() => scene.Row(3) != null && scene.Row(3).txtUserCount.text != ""));
        ChatChangeRoomRowController row1 = scene.Row(1), row3 = scene.Row(3);
        Assert.Equal(string.Format(Term("UI/ChatRoomName"), 3), row3.txtRoomName.text);
        // The count text is the user count and the server's room limit, formatted with the room
        // count term.
        Assert.Equal(string.Format(Term("UI/ChatRoomUserCount"), 1, ChatServer.Instance.maxUserPerRoom), row3.txtUserCount.text);
        // Only the room the player is in gets the highlight background.
        Assert.True(row1.imgMyBackground.gameObject.activeSelf);
        Assert.False(row3.imgMyBackground.gameObject.activeSelf);

        // Tapping the room the player is in only says so.
        row1.OnClick();
        Assert.Contains(string.Format(Term("UI/ChatAtTheSameRoom"), 1), Popups());

        // Changing to room 3 closes the screen. The chat server then counts this player and the
        // other chatter there.
        row3.OnClick();
        Assert.True(GameSession.Run(() => !scene.controller.gameObject.activeSelf));
        Assert.Equal(2, ChatServer.Instance.UserCount(3));
    }

    [Fact]
    public void ChatRooms_FullRoomIsRefusedByTheListAndByTheServer()
    {
        GameSession.SignInAsNewGuest();
        // The original limit is saved and put back in the finally block, so the smaller limit of 2
        // does not leak into other tests.
        int max = ChatServer.Instance.maxUserPerRoom;
        ChatServer.Instance.maxUserPerRoom = 2;
        try
        {
            ChatScene scene = BuildChatScene();
            // Two chatters fill room 4 to the limit of 2 before the list is fetched.
            OtherChatter(4);
            OtherChatter(4);
            scene.controller.Show(1, scene.socket);
            // Waiting for room 5's row means the whole list has arrived with room 4 already full.
            Assert.True(GameSession.Run(() => scene.Row(5) != null));

            // The list shows room 4 full: the client refuses it without asking.
            scene.Row(4).OnClick();
            // The popup appears at once and the player is still the only user in room 1, so the
            // client refused without sending a change.
            Assert.Contains(Term("Error/3000"), Popups());
            Assert.Equal(1, ChatServer.Instance.UserCount(1));

            // Room 5 filled up after the list came: the chat server refuses and the screen stays.
            OtherChatter(5);
            OtherChatter(5);
            // Earlier popups are dismissed first, so the Error/3000 popup found later must come
            // from the server's refusal.
            Object.FindObjectsOfType<PopupMessageController>().ToList().ForEach(p => p.OnButtonOkClicked());
            GameSession.Step(0.5f);
            scene.Row(5).OnClick();
            Assert.True(GameSession.Run(() => Popups().Contains(Term("Error/3000"))));
            Assert.True(scene.controller.gameObject.activeSelf);
            // The screen stays open and the player stays in room 1, since the server did not move
            // them.
            Assert.Equal(1, ChatServer.Instance.UserCount(1));
        }
        finally
        {
            // Restores the saved room limit even when an assert above has failed.
            ChatServer.Instance.maxUserPerRoom = max;
        }
    }
}
