using System.Linq;
using GameServerStandIn;
using MonsterTrainer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class EventTests
{
    // A view's root, inactive until its controller shows it, its own fields' objects one child each.
    static T View<T>(string name) where T : Component
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.SetActive(false);
        T c = go.AddComponent<T>();
        // Fill runs while the object is still inactive, so nothing on it has woken yet.
        PlayTests.Fill(c);
        return c;
    }

    static T Shown<T>() where T : Component
    {
        // Gives the first instance whose object is active in the hierarchy, or null if none is,
        // which makes it usable inside Run's conditions.
        return Object.FindObjectsOfType<T>().FirstOrDefault(v => v.gameObject.activeInHierarchy);
    }

    static T[] Rows<T>(Component view) where T : Component
    {
        // Only active rows whose parent is named "Content" count, so inactive templates are left
        // out; sorting by the negated anchored y puts the highest row first, so rows at y 0, -100
        // and -200 come out in that order.
        return view.GetComponentsInChildren<T>().Where(r => r.gameObject.activeSelf && r.transform.parent.name == "Content").OrderBy(r => -((RectTransform)r.transform).anchoredPosition.y).ToArray();
    }

    // ---- Endless mode: weekly prizes and the week's result ----

    // The endless screen's part that the prize buttons use: its boards (as the server answered them) and the prize views.
    static EndlessModeDetailController BuildEndlessPrizes()
    {
        // The two board panels and the energy effect are hidden before the screen wakes; the
        // button handlers are added by hand; the screen is activated last.
        EndlessModeDetailController detail = View<EndlessModeDetailController>("EndlessModeDetail");
        detail.leaderboardPanel = GameSession.Child<LeaderboardPanelController>(detail.panelContents.gameObject, "League");
        detail.leaderboardPanel.gameObject.SetActive(false);
        detail.leaderboardPanel.txtTimeLeft = GameSession.Child<Text>(detail.leaderboardPanel.gameObject, "TxtTimeLeft");
        detail.leaderboardPanel.clock = GameSession.Child<ClockController>(detail.leaderboardPanel.gameObject, "Clock");
        detail.leaderboardPanel.clock.needle = GameSession.Child<RectTransform>(detail.leaderboardPanel.clock.gameObject, "Needle");
        detail.friendLeaderboardPanel = GameSession.Child<FriendLeaderboardPanelController>(detail.panelContents.gameObject, "Friends");
        detail.friendLeaderboardPanel.gameObject.SetActive(false);
        detail.effectConsumeEnergy = GameSession.Child<Animator>(detail.gameObject, "EffectConsumeEnergy");
        detail.effectConsumeEnergy.gameObject.SetActive(false);
        detail.consumeEnergySound = Resources.Load<AudioClip>("Sounds/UI/ConsumeEnergy");
        detail.buttonPlay.onClick.AddListener(detail.OnButtonPlayClick);
        detail.btnLeaguePrize.onClick.AddListener(detail.OnButtonPrizeClicked);
        detail.btnFriendPrize.onClick.AddListener(detail.OnButtonFriendPrizeClicked);

        // The prize views that the prize buttons open are made from these prefabs.
        detail.endlessModeWeeklyGlobalPrizePrefab = Resources.Load<EndlessModeWeeklyGlobalPrizeController>("Prefabs/UI/EndlessMode/WeeklyGlobalPrize");
        detail.endlessModeWeeklyFriendPrizePrefab = Resources.Load<EndlessModeWeeklyFriendPrizeController>("Prefabs/UI/EndlessMode/WeeklyFriendPrize");
        detail.gameObject.SetActive(true);
        return detail;
    }

    static void LoadBoards(EndlessModeDetailController detail)
    {
        // Each callback stores the server's answer in its panel and marks success; Run must see
        // both loads succeed.
        bool league = false, friends = false;
        WebserviceHelper.Instance.LoadLeaderboard((success, error, response) => { detail.leaderboardPanel.leaderboard = response; league = success; });
        WebserviceHelper.Instance.LoadFriendLeaderboard((success, error, response) => { detail.friendLeaderboardPanel.leaderboard = response; friends = success; });
        Assert.True(GameSession.Run(() => league && friends));
    }

    [Fact]
    public void EndlessMode_WeeklyPrizesListedAndResultShown()
    {
        GameSession.SignInWithAccount();
        // A score this high puts the player first on the league board, as the prize assertions
        // below expect.
        GameSession.Player.highScore = int.MaxValue / 2;
        EndlessModeDetailController detail = BuildEndlessPrizes();
        LoadBoards(detail);

        // First in the league: the first of the three prizes is the player's.
        GameSession.Tap(detail.btnLeaguePrize);
        EndlessModeWeeklyGlobalPrizeController global = null;
        // Waits until a prize view is shown and its three rows are laid out, within 3 seconds.
        Assert.True(GameSession.Run(() => (global = Shown<EndlessModeWeeklyGlobalPrizeController>()) != null && Rows<EndlessModeWeeklyGlobalPrizeRowController>(global).Length == 3, 3f));
        // The endless screen hides while the prize view is up.
        Assert.False(detail.gameObject.activeSelf);
        EndlessModeWeeklyGlobalPrizeRowController[] rows = Rows<EndlessModeWeeklyGlobalPrizeRowController>(global);
        // Only the first row, the prize for first place, carries the current rank marker.
        Assert.Equal(new[] { true, false, false }, rows.Select(r => r.currentRank.activeSelf));
        Assert.Equal("Top 1", rows[0].txtTop.text);
        // The third row shows no top label.
        Assert.False(rows[2].topContainer.activeSelf);
        // Each row's first reward shows its quantity: 100, 1000 and 100.
        Assert.Equal(new[] { "100", "1000", "100" }, rows.Select(r => r.rewardCtrls[0].txtQuantity.text));
        Assert.Equal(GameInformation.instance.GetItemInfo(ItemInfo.ItemID.diamond).myName, rows[0].rewardCtrls[0].infoBox.title);

        // Back on the endless screen; among friends (none below the player) only the plain prize is won.
        Assert.True(GameSession.Run(() => global.buttonBack.interactable, 2f));
        GameSession.Tap(global.buttonBack);
        Assert.True(GameSession.Run(() => detail.gameObject.activeSelf && !global.gameObject.activeSelf, 3f));
        GameSession.Tap(detail.btnFriendPrize);
        EndlessModeWeeklyFriendPrizeController friend = null;
        Assert.True(GameSession.Run(() => (friend = Shown<EndlessModeWeeklyFriendPrizeController>()) != null && Rows<EndlessModeWeeklyFriendPrizeRowController>(friend).Length == 2, 3f));
        // Among friends only the second row, the plain prize, is marked as the player's.
        Assert.Equal(new[] { false, true }, Rows<EndlessModeWeeklyFriendPrizeRowController>(friend).Select(r => r.currentRank.activeSelf));

        // With no score this week there is no prize.
        int score = GameSession.Player.highScore;
        GameSession.Player.highScore = 0;
        // The screen is shown again and the boards reloaded, so the prize view reads the player's
        // zero score.
        detail.gameObject.SetActive(true);
        LoadBoards(detail);
        GameSession.Tap(detail.btnLeaguePrize);
        Assert.True(GameSession.Run(() => global.gameObject.activeInHierarchy && Rows<EndlessModeWeeklyGlobalPrizeRowController>(global).Length == 3, 3f));
        // A tenth of a second lets the view settle before its current prize is read.
        GameSession.Step(0.1f);
        Assert.Equal(GlobalPrize.None, global.currentPrize);

        // The week ends on the server: the next home screen shows the week's result, the top three, the player first
        // and the prize won, which comes by mail; the new week starts from zero.
        GameSession.Player.highScore = score;
        SocialApi.WeekEnd = System.DateTime.UtcNow;
        // The mail count before the result, so the new mail is the one at that index.
        int mails = GameSession.Player.mails.Count;
        MainMenuScene.Build(true);
        EndlessModeWeeklyResultController result = null;
        Assert.True(GameSession.Run(() => (result = Shown<EndlessModeWeeklyResultController>()) != null, 5f), "no weekly result");
        Assert.True(result.titleGlobal.activeSelf);
        Assert.False(result.titleFriend.activeSelf);
        Assert.Equal(GameSession.Player.name, result.top3Rows[0].txtName.text);
        Assert.Equal("1", result.myRow.txtRank.text);
        Assert.True(result.globalPrizeRow.gameObject.activeSelf);
        Assert.Equal("100", result.globalPrizeRow.rewardCtrls[0].txtQuantity.text);
        Assert.True(result.rewardTip.activeSelf);
        Assert.False(result.noRewardRow.activeSelf);
        // The prize arrives as exactly one mail of 100 diamonds.
        Assert.Equal(mails + 1, GameSession.Player.mails.Count);
        Assert.Equal((int)ItemInfo.ItemID.diamond, GameSession.Player.mails[mails].rewardItem);
        Assert.Equal(100, GameSession.Player.mails[mails].rewardQuantity);
        // The new week starts the player's score from zero.
        Assert.Equal(0, GameSession.Player.highScore);
        Assert.True(GameSession.Run(() => result.buttonBack.interactable, 2f));
        GameSession.Tap(result.buttonBack);
        Assert.True(GameSession.Run(() => !result.gameObject.activeSelf, 2f));
    }

    // ---- Dungeon events: the prize board and the revive ----

    // The event screen of the main menu (the scene's part): its board, the Play and Prize buttons and the prize view it opens.
    static EventLeaderboardController BuildEventScreen(out Button btnPrize)
    {
        // The screen stays inactive: Show brings it up later with an event's data.
        EventLeaderboardController c = View<EventLeaderboardController>("EventLeaderboard");
        c.clock = GameSession.Child<ClockController>(c.gameObject, "Clock");
        c.clock.needle = GameSession.Child<RectTransform>(c.clock.gameObject, "Needle");
        c.effectConsumeEnergy = GameSession.Child<Animator>(c.gameObject, "EffectConsumeEnergy");
        c.effectConsumeEnergy.gameObject.SetActive(false);
        c.consumeEnergySound = Resources.Load<AudioClip>("Sounds/UI/ConsumeEnergy");
        c.buttonPlay.onClick.AddListener(c.OnButtonPlayClick);
        // The prize button is handed back to the test to tap.
        btnPrize = GameSession.Child<Button>(c.panelContents.gameObject, "BtnPrize");
        btnPrize.onClick.AddListener(c.OnButtonPrizeClicked);
        EventLeaderboardTableController board = GameSession.Child<EventLeaderboardTableController>(c.panelContents.gameObject, "Board");
        ScrollRect scroll = GameSession.Child<ScrollRect>(board.gameObject, "ScrollView");
        scroll.content = GameSession.Child<RectTransform>(scroll.gameObject, "Content");
        // The board's scroll view gets its optimizer, linked to the same ScrollRect.
        board.scrollViewOptimizer = scroll.gameObject.AddComponent<ScrollViewOptimizer>();
        board.scrollViewOptimizer.scrollRect = scroll;
        board.txtNoInternet = GameSession.Child<Text>(board.gameObject, "TxtNoInternet");
        board.myLoadingView = GameSession.Child<RectTransform>(board.gameObject, "LoadingView").gameObject;
        c.leaderboardPanel = board;
        c.eventPrizePrefab = Resources.Load<EventPrizesController>("Prefabs/UI/Events/EventPrizes");
        return c;
    }

    // The home screen's request, as HomePanelController makes it: the running events come with it.
    internal static DungeonEventData LoadEvents(string eventId)
    {
        bool loaded = false;
        WebserviceHelper.Instance.GetHomeScreenData((success, error, response) =>
        {
            // The event list from the home screen's answer goes into DataManager, as the home
            // screen does with it.
            DataManager.Instance.InitEventData(response.listEventData);
            loaded = success;
        });
        Assert.True(GameSession.Run(() => loaded));
        // Gives null when no running event has that id.
        return DataManager.Instance.listDungeonEventData.Find(e => e.eventId == eventId);
    }

    // The GamePlay scene's revive part: the game manager (not started), the mount it revives and the revive panel.
    static PanelAskForReviveController BuildRevivePanel()
    {
        GamePlayManager gm = new GameObject("GamePlayManager").AddComponent<GamePlayManager>();
        // Disabled, so the manager never starts and runs no game; it only holds the player and
        // mount that the revive uses.
        gm.enabled = false;
        gm.playerManager = View<PlayerManager>("PlayerManager");
        gm.playerManager.mountController = View<IMountController>("Mount");
        PanelAskForReviveController panel = View<PanelAskForReviveController>("PanelAskForRevive");
        panel.totalTimeLeft = 10;
        panel.btn_ReviveByDiamond.onClick.AddListener(panel.OnButtonReviveByDiamondClicked);
        panel.btn_ReviveByVideoAds.onClick.AddListener(panel.OnButtonReviveByShowVideoAdsClicked);
        // The panel is activated here, yet the test finds it inactive right after, so waking hides
        // it until Show.
        panel.gameObject.SetActive(true);
        return panel;
    }

    static System.Collections.Generic.List<string> Toasts()
    {
        // The messages of every toast present at the moment.
        return Object.FindObjectsOfType<PopupToastController>().Select(t => t.txtMessage.text).ToList();
    }

    [Fact]
    public void DungeonEvent_PrizeBoardReviveAndResult()
    {
        GameSession.SignInWithAccount();
        // 25 diamonds: the first revive at 10 leaves 15, which is short of the second revive's 20.
        GameSession.Player.diamond = 25;
        // With every mail seen, the new event is the only red notice left for the home screen.
        GameSession.Player.mails.ForEach(m => m.hasSeen = true);
        EventState ev = EventApi.Start("Prize Rush", keys: 2);
        try
        {
            // The running event comes with the sign-in, and the home screen counts it among its red notices.
            GameSession.SignIn();
            Assert.Contains(DataManager.Instance.listDungeonEventData, e => e.eventId == ev.id);
            MainMenuScene home = MainMenuScene.Build(true);
            Assert.True(GameSession.Run(() => home.home.NumberOfRedNotice() == 1, 5f), "the new event is no red notice");
            // A score of 50 on the event's board puts the player first.
            ev.scores[GameSession.Player.userId] = 50;
            DungeonEventData data = LoadEvents(ev.id);
            Button btnPrize;
            EventLeaderboardController screen = BuildEventScreen(out btnPrize);
            screen.Show(data);
            // Waits until the board has loaded and the back button takes input.
            Assert.True(GameSession.Run(() => screen.leaderboardPanel.didLoadLeaderboard && screen.buttonBack.interactable));

            // First on the event's board: the server's first prize is the player's.
            GameSession.Tap(btnPrize);
            EventPrizesController prizes = null;
            Assert.True(GameSession.Run(() => (prizes = Shown<EventPrizesController>()) != null && Rows<EventPrizeRowController>(prizes).Length == 2, 3f));
            Assert.False(screen.gameObject.activeSelf);
            Assert.Equal("Prize Rush", prizes.txtTitle.text);
            // Prize index 0 is the first prize.
            Assert.Equal(0, prizes.currentPrize);
            EventPrizeRowController[] rows = Rows<EventPrizeRowController>(prizes);
            Assert.Equal(new[] { true, false }, rows.Select(r => r.currentRank.activeSelf));
            Assert.Equal("1", rows[0].txtTop.text);
            Assert.False(rows[1].topContainer.activeSelf);
            Assert.Equal(new[] { "100", "1000" }, rows.Select(r => r.rewardCtrls[0].txtQuantity.text));
            // The second row's reward is gold.
            Assert.Equal(GameInformation.instance.GetItemInfo(ItemInfo.ItemID.gold).myName, rows[1].rewardCtrls[0].infoBox.title);
            Assert.True(GameSession.Run(() => prizes.buttonBack.interactable, 2f));
            GameSession.Tap(prizes.buttonBack);
            Assert.True(GameSession.Run(() => screen.gameObject.activeSelf && !prizes.gameObject.activeSelf, 3f));

            // Play spends a key and opens the GamePlay scene; there the mount dies and the revive panel asks for the event's diamonds.
            GameSession.Tap(screen.buttonPlay);
            // Waits until the GamePlay scene is active and the loader has finished; the tap has
            // spent one of the two keys.
            Assert.True(GameSession.Run(() => SceneManager.GetActiveScene().name == "GamePlay" && !SceneLoader.isLoading, 5f));
            Assert.Equal(1, ev.Keys(GameSession.Player));
            PanelAskForReviveController panel = BuildRevivePanel();
            Assert.False(panel.gameObject.activeSelf);
            panel.Show();
            // Only the diamond revive is offered here: the video ads button is hidden.
            Assert.False(panel.btn_ReviveByVideoAds.gameObject.activeSelf);
            Assert.Equal("10", panel.text_DiamondsNeedToRevive.text);
            // The panel shows the cost and the player's own diamonds.
            Assert.Equal("25", panel.text_MyDiamonds.text);
            // The panel takes input once its canvas group blocks raycasts, so the tap waits for
            // that.
            Assert.True(GameSession.Run(() => panel.myCanvasGroup.blocksRaycasts, 2f));
            GameSession.Tap(panel.btn_ReviveByDiamond);
            Assert.True(GameSession.Run(() => !panel.gameObject.activeSelf, 5f));
            // 25 - 10 = 15, both on the server and in the local player data, and the server counts
            // one revive.
            Assert.Equal(15, GameSession.Player.diamond);
            Assert.Equal(1, ev.revives[GameSession.Player.userId]);
            Assert.Equal(15, DataManager.Instance.playerData.diamond);

            // The next revive costs 20: with 15 the game says so and asks the server nothing.
            panel.Show();
            Assert.Equal("20", panel.text_DiamondsNeedToRevive.text);
            Assert.True(GameSession.Run(() => panel.myCanvasGroup.blocksRaycasts, 2f));
            GameSession.Tap(panel.btn_ReviveByDiamond);
            // The toast carries the game's translated text for too few diamonds.
            Assert.Contains(I2.Loc.LocalizationManager.GetTermTranslation("GamePlay/ConsumableItem_NotEnoughDiamond"), Toasts());
            // Half a second more, then the revive count and the diamonds show that no request
            // reached the server.
            GameSession.Step(0.5f);
            Assert.Equal(1, ev.revives[GameSession.Player.userId]);
            Assert.Equal(15, GameSession.Player.diamond);

            // The event ends: the next home screen shows its result, the player first with the first prize, which comes
            // by mail.
            ev.expire = System.DateTime.UtcNow;
            int mails = GameSession.Player.mails.Count;
            MainMenuScene.Build(true);
            EventResultController result = null;
            Assert.True(GameSession.Run(() => (result = Shown<EventResultController>()) != null, 5f), "no event result");
            Assert.Equal("Prize Rush", result.txtName.text);
            Assert.Equal(GameSession.Player.name, result.top3Rows[0].txtName.text);
            Assert.Equal("1", result.myRow.txtRank.text);
            Assert.True(result.prizeRow.gameObject.activeSelf);
            Assert.Equal("100", result.prizeRow.rewardCtrls[0].txtQuantity.text);
            // The first prize arrives as one mail of 100 diamonds.
            Assert.Equal(mails + 1, GameSession.Player.mails.Count);
            Assert.Equal((int)ItemInfo.ItemID.diamond, GameSession.Player.mails[mails].rewardItem);
            Assert.Equal(100, GameSession.Player.mails[mails].rewardQuantity);
            Assert.True(GameSession.Run(() => result.buttonBack.interactable, 2f));
            GameSession.Tap(result.buttonBack);
            Assert.True(GameSession.Run(() => !result.gameObject.activeSelf, 2f));
        }
        finally
        {
            // Removed in finally so that a failed assertion does not leave the event running for
            // later tests.
            lock (EventApi.Running) EventApi.Running.Remove(ev);
        }
    }

    // ---- The interchange event ----

    static MountItemPanel ItemPanel(Component item)
    {
        // The item panel sits on the item's own object, with its fields filled and a star list of
        // its own.
        MountItemPanel panel = item.gameObject.AddComponent<MountItemPanel>();
        PlayTests.Fill(panel);
        panel.starListPanel = Stars(item.gameObject);
        return panel;
    }

    static InterchangeEventFormationMonsterPanel MonsterPanel(GameObject parent, string name)
    {
        InterchangeEventFormationMonsterPanel panel = GameSession.Child<InterchangeEventFormationMonsterPanel>(parent, name);
        PlayTests.Fill(panel);
        // The monster panel's stars come from a template under the panel.
        panel.startList = Stars(panel.gameObject);
        return panel;
    }

    static UIStarList Stars(GameObject parent)
    {
        UIStarList stars = GameSession.Child<UIStarList>(parent, "Stars");
        stars.prefabStarPanel = GameSession.Child<UIStarItem>(parent, "StarTemplate");
        // The template is hidden and the list starts empty, so the star list begins with no stars
        // shown.
        stars.prefabStarPanel.gameObject.SetActive(false);
        stars.listStarPanel = new System.Collections.Generic.List<UIStarItem>();
        return stars;
    }

    // The main menu's interchange panel (the scene's part): the formation, the list of the player's other mounts and the five chosen.
    static InterchangeEventPanelController BuildInterchangePanel()
    {
        // Builds the formation (the mount and two pet slots, Pet0 and Pet1), the mount list with a
        // row template and an item template, and the selection list with its template; the panel
        // is activated last.
        InterchangeEventPanelController c = View<InterchangeEventPanelController>("InterchangeEvent");
        GameObject go = c.gameObject;
        c.eventPanel = GameSession.Child<EventPanel>(go, "EventPanel");
        PlayTests.Fill(c.eventPanel);
        c.formationController = GameSession.Child<InterchangeEventFormationController>(go, "Formation");
        c.formationController.mountController = GameSession.Child<InterchangeEventFormationMountController>(c.formationController.gameObject, "Mount");
        c.formationController.mountController.monsterPanel = MonsterPanel(c.formationController.mountController.gameObject, "Panel");
        c.formationController.listPetController = Enumerable.Range(0, 2).Select(i =>
        {
            InterchangeEventFormationPetController pet = GameSession.Child<InterchangeEventFormationPetController>(c.formationController.gameObject, "Pet" + i);
            pet.monsterPanel = MonsterPanel(pet.gameObject, "Panel");
            return pet;
        }).ToList();

        c.mountListController = GameSession.Child<InterchangeEventMountListController>(go, "MountList");
        c.mountListController.mountListPanel = GameSession.Child<MountListPanel>(c.mountListController.gameObject, "Panel");
        c.mountListController.mountListPanel.scrollRect = GameSession.Child<ScrollRect>(c.mountListController.mountListPanel.gameObject, "ScrollView");
        c.mountListController.mountListPanel.scrollRect.content = GameSession.Child<RectTransform>(c.mountListController.mountListPanel.scrollRect.gameObject, "Content");
        c.mountListController.listRowController = new System.Collections.Generic.List<InterchangeEventMountRowController>();
        InterchangeEventMountRowController row = View<InterchangeEventMountRowController>("RowTemplate");
        // The templates are made inactive by View and parented under the panel's root.
        row.transform.SetParent(go.transform, false);
        row.listItemController = new System.Collections.Generic.List<InterchangeEventMountItemController>();
        row.prefabItemController = View<InterchangeEventMountItemController>("ItemTemplate");
        row.prefabItemController.transform.SetParent(go.transform, false);
        row.prefabItemController.itemPanel = ItemPanel(row.prefabItemController);
        c.mountListController.prefabRowController = row;

        c.mountSelectionController = GameSession.Child<InterchangeEventMountSelectionListController>(go, "Selection");
        c.mountSelectionController.selectionListPanel = GameSession.Child<MountSelectionListPanel>(c.mountSelectionController.gameObject, "Panel");
        c.mountSelectionController.listMountDetail = new System.Collections.Generic.List<MountDetail>();
        c.mountSelectionController.listItemController = new System.Collections.Generic.List<InterchangeEventMountSelectionItemController>();
        c.mountSelectionController.prefabItemController = View<InterchangeEventMountSelectionItemController>("SelectionTemplate");
        c.mountSelectionController.prefabItemController.transform.SetParent(go.transform, false);
        c.mountSelectionController.prefabItemController.itemPanel = ItemPanel(c.mountSelectionController.prefabItemController);
        go.SetActive(true);
        return c;
    }

    static System.Collections.Generic.List<string> Messages()
    {
        return Object.FindObjectsOfType<PopupMessageController>().Select(m => m.txtMessage.text).ToList();
    }

    [Fact]
    public void InterchangeEvent_FormationShownAndGameStarted()
    {
        GameSession.SignInWithAccount();
        EventState ev = EventApi.Start("Swap Rush", keys: 1, type: (int)IEventData.Type.DungeonEvent_01);
        try
        {
            DungeonEventData data = LoadEvents(ev.id);
            // The event's type gives the data its own class.
            Assert.IsType<DungeonEvent_01_Data>(data);
            InterchangeEventPanelController panel = BuildInterchangePanel();
            // The event panel is hidden until Play opens the interchange.
            Assert.False(panel.eventPanel.gameObject.activeSelf);
            Button btnPrize;
            EventLeaderboardController screen = BuildEventScreen(out btnPrize);
            screen.Show(data);
            Assert.True(GameSession.Run(() => screen.leaderboardPanel.didLoadLeaderboard && screen.buttonBack.interactable));

            // Play opens the interchange panel: the player's team, and the other mounts to bring (a new player has none).
            GameSession.Tap(screen.buttonPlay);
            // Waits until the mount list has its details and the event screen has closed.
            Assert.True(GameSession.Run(() => panel.mountListController.listMountDetail != null && !screen.gameObject.activeSelf, 3f));
            MountDetail mount = DataManager.Instance.mountData.currentMountDetail;
            // The formation shows the player's current mount, the same object DataManager holds.
            Assert.Same(mount, panel.formationController.mountController.mountDetail);
            // The level text ends with a space and the mount's level.
            Assert.EndsWith(" " + mount.level, panel.formationController.mountController.monsterPanel.textLevel.text);
            // Five selection slots are built even though the player has no other mounts.
            Assert.Equal(5, panel.mountSelectionController.listItemController.Count);
            Assert.Empty(panel.mountListController.listMountDetail);
            Assert.Equal(2, panel.mountListController.rowAmount);
            // Opening the panel spends no key yet.
            Assert.Equal(1, ev.Keys(GameSession.Player));

            // The event closed on the server meanwhile: its answer is shown and no key is spent.
            lock (EventApi.Running) EventApi.Running.Remove(ev);
            Assert.True(GameSession.Run(() => panel.eventPanel.buttonSubmit.interactable, 2f));
            GameSession.Tap(panel.eventPanel.buttonSubmit);
            Assert.True(GameSession.Run(() => Messages().Count > 0, 5f));
            // The message shown is the server's error text for a closed event.
            Assert.Contains(new WSError(Errors.EventClosed).message, Messages());
            // The message popups are destroyed so they do not stay in the scene once the event is
            // running again.
            Object.FindObjectsOfType<PopupMessageController>().ToList().ForEach(m => Object.Destroy(m.gameObject));
            // Put back, so the next submit finds the event running.
            lock (EventApi.Running) EventApi.Running.Add(ev);

            // Submitted: the key is spent and the interchange game runs: a wave comes and is shot down, and the game over
            // posts the score to the event.
            PlayTests.PlayScene scene = PlayTests.LoadPlay(() => GameSession.Tap(panel.eventPanel.buttonSubmit));
            Assert.Equal(GameSetting.GamePlayMode.InterChange, GameSetting.gamePlayMode);
            Assert.Equal(0, ev.Keys(GameSession.Player));
            // The game's id is the one the server recorded for this player's game in the event.
            Assert.Equal(ev.games[GameSession.Player.userId], DataManager.Instance.gameId);
            Assert.Same(data, DataManager.Instance.currentDungeonEventData);
            Assert.True(GameSession.Run(() => scene.Mount.canTouch));
            // A touch at (200, 300) begins the play, as the player's finger would.
            Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Began, position = new Vector2(200, 300) });
            Assert.True(GameSession.Run(() => scene.Monsters().Count > 0, 10f), "no wave came");
            Assert.True(GameSession.Run(() => scene.Collected.numEnemiesKilled > 0, 10f), "no monster was shot down");
            Assert.True(scene.Collected.score > 0);
            GameSession.Tap(scene.btnPause);
            GameSession.Tap(scene.btnQuit);
            Assert.True(GameSession.Run(() => scene.eventGameOver.gameObject.activeSelf, 10f), "no game over screen");
            // The event's score is the collected score cut to an int.
            Assert.Equal((int)scene.Collected.score, ev.scores[GameSession.Player.userId]);
        }
        finally
        {
            lock (EventApi.Running) EventApi.Running.Remove(ev);
        }
    }

    // ---- The in-game events ----

    [Fact]
    public void EventInGame_WordHuntLetterDroppedByTheBossAndPostedWithTheScore()
    {
        GameSession.SignInWithAccount();
        EventState words = EventApi.Start("Word Hunt", type: (int)IEventData.Type.EventInGame_04);
        // The data gives the word and its drop rates; the boss drops a letter at 100%.
        words.data = new { wordEvent = "Quad Hunt", percentDropRateFromMagicChest = 10, percentDropRateFromBoss = 100 };
        // Not started yet: the game leaves it out until it starts.
        EventState exp = EventApi.Start("Pet Exp", type: (int)IEventData.Type.EventInGame_03);
        exp.data = new { percentPetExpBonus = 50 };
        // This event starts tomorrow, so it is not running yet.
        exp.start = System.DateTime.UtcNow.AddDays(1);
        try
        {
            LoadEvents(words.id);
            // Both in-game events are listed, the one not started included, and neither counts as
            // a dungeon event.
            Assert.Equal(2, DataManager.Instance.listEventInGameData.Count);
            Assert.DoesNotContain(DataManager.Instance.listDungeonEventData, e => e.eventId == words.id || e.eventId == exp.id);

            // Play on the endless screen: the running in-game events go with the game, whose event manager takes them.
            EndlessModeDetailController detail = BuildEndlessPrizes();
            LoadBoards(detail);
            PlayTests.PlayScene scene = PlayTests.LoadPlay(() =>
            {
                WaveTests.BringChestAndBoss();
                GameSession.Tap(detail.buttonPlay);
            });
            EventInGameData data = DataManager.Instance.eventInGameData;
            Assert.Equal("Quad Hunt", data.wordEvent);
            // The pet bonus of the event that has not started is not applied: it stays 0.
            Assert.Equal(0f, data.percentPetExpBonus);
            EventInGameManager manager = scene.manager.eventManager;
            Assert.Same(data, manager.myData);
            Assert.True(manager.haveEventCollectWord);
            Assert.False(manager.haveEventSummonSpecialMonster);

            // The boss shot down drops one of the word's letters, which the mount collects.
            Assert.True(GameSession.Run(() => scene.Mount.canTouch));
            Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Began, position = new Vector2(200, 300) });
            Boss04Controller boss = null;
            Assert.True(GameSession.Run(() => (boss = WaveTests.Active<Boss04Controller>("Boss04")) != null, 20f), "no boss came");
            // The finger keeps the mount under the target as a player does.
            Vector2 finger = new Vector2(200, 300);
            // Each frame the finger moves by the gap between the target and the mount times 125,
            // limited to 10 pixels: a target 0.04 units to the right moves it 5 pixels, one 0.2
            // units away 10; Run goes on for up to 30 seconds until done says so.
            System.Func<Transform, System.Func<bool>, bool> steer = (target, done) => GameSession.Run(() =>
            {
                finger.x += Mathf.Clamp((target.position.x - scene.Mount.transform.position.x) * 125, -10, 10);
                Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Moved, position = finger });
                return done();
            }, 30f);
            Assert.True(steer(boss.transform, () => scene.Collected.numBossesKilled == 1), "the boss was not shot down");
            ItemWordEventController letter = null;
            Assert.True(GameSession.Run(() => (letter = WaveTests.Active<ItemWordEventController>("ItemWordEvent")) != null, 2f), "the boss dropped no letter");
            Assert.True(steer(letter.transform, () => !string.IsNullOrEmpty(scene.Collected.wordEventCollected)), "no letter was collected");
            string letters = scene.Collected.wordEventCollected;
            // Each collected letter comes from the word written without its space, in capitals.
            Assert.All(letters, c => Assert.Contains(c, "QUADHUNT"));

            // The game over posts the letters with the score, to the word hunt only.
            GameSession.Tap(scene.btnPause);
            GameSession.Tap(scene.btnQuit);
            Assert.True(GameSession.Run(() => scene.gameOver.gameObject.activeSelf, 10f), "no game over screen");
            // The letters go to the word hunt's entry for the player; the event that has not
            // started gets none.
            Assert.Equal(letters, words.words[GameSession.Player.userId]);
            Assert.Empty(exp.words);
        }
        finally
        {
            // Both events are removed under one lock, whether or not the test passed.
            lock (EventApi.Running)
            {
                EventApi.Running.Remove(words);
                EventApi.Running.Remove(exp);
            }
        }
    }
}
