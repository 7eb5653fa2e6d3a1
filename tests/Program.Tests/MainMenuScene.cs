// The MainMenu scene's part that the tests build (the host's), and the helpers for scene parts: fields filled as an
// editor-made scene holds them, templates, tabs, dialogue panels, and the popups' messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuScene
{
    public GameObject root;
    public MainMenuScreenController screen;
    public HomePanelController home;
    public Button btnVip;
    public UIPetListManager petList;
    public UIPetDetail_Manager petDetail;
    public AnnouncementListController announcements;

    // The MainMenu scene's part: the top bar (cash, stamina, VIP), the tab bar with the shop, home and treasure hunt tabs,
    // the UI and badge pools, and the managers that load the pet views and show the mission progress. With homeScreen the
    // screen runs its own start (the home screen's work) with the avatar, level bar, announcements and VIP panel, the home
    // tab's buttons, farm and eggs, and the cash shop; without it the screen stays off and its tabs hidden.
    public static MainMenuScene Build(bool homeScreen = false, Action<MainMenuScene> addParts = null)
    {
        // Build keeps the root inactive while it wires the parts, so no Awake, OnEnable or Start
        // of any part runs before its fields are set; the root is only activated at the end, after
        // addParts.
        MainMenuScene scene = new MainMenuScene();
        GameObject root = scene.root = new GameObject("MainMenuCanvas", typeof(RectTransform), typeof(Canvas));
        root.SetActive(false);

        // Both pools get their names here, before the root is activated, so the name is already
        // set when the pool's own code first runs.
        GameSession.Child<PathologicalGames.SpawnPool>(root, "UIPool").poolName = "UI";
        GameSession.Child<PathologicalGames.SpawnPool>(root, "NoticeBadgePool").poolName = "NoticeBadge";
        // One badge prefab from Resources serves as both the small and the normal badge; if the
        // resource is absent, badge is null and the first badge.transform below throws.
        NoticeBadgeController badge = Resources.Load<NoticeBadgeController>("Prefabs/UI/NoticeBadge");

        MainMenuScreenController screen = scene.screen = GameSession.Child<MainMenuScreenController>(root, "MainMenu");
        // Unity does not call Start on a disabled component, so without homeScreen the screen's
        // start never runs, even after the root is activated.
        screen.enabled = homeScreen;
        screen.txtGold = GameSession.Child<Text>(screen.gameObject, "TxtGold");
        screen.txtDiamond = GameSession.Child<Text>(screen.gameObject, "TxtDiamond");
        screen.txtEnergy = GameSession.Child<Text>(screen.gameObject, "TxtEnergy");
        screen.txtEnergyCountdown = GameSession.Child<Text>(screen.gameObject, "TxtEnergyCountdown");
        screen.imgVip = GameSession.Child<Image>(screen.gameObject, "ImgVip");
        screen.vipFrame = GameSession.Child<RectTransform>(screen.gameObject, "VipFrame");
        screen.btnBuyDiamond = GameSession.Child<RectTransform>(screen.gameObject, "BtnBuyDiamond");
        screen.vipUiInfo = ScriptableObject.CreateInstance<VipUiInfo>();
        // Sixteen sprites are loaded, Vip0 to Vip15, so index i is the sprite for VIP level i; a
        // missing resource leaves a null entry at that index.
        screen.vipUiInfo.vipLevelSprites = Enumerable.Range(0, 16).Select(i => Resources.Load<Sprite>("UI/Vip" + i)).ToArray();
        screen.noticeBadgeManager = GameSession.Child<NoticeBadgeManager>(screen.gameObject, "NoticeBadges");
        screen.noticeBadgeManager.prefabSmall = badge.transform;
        screen.noticeBadgeManager.prefabNormal = badge.transform;

        // The tab bar's three arrays are parallel: index 0 is the shop, 1 the home tab and 2 the
        // treasure hunt, in tabItems, tabButtons and badgeContainers alike.
        TabbarPanelController tabs = GameSession.Child<TabbarPanelController>(screen.gameObject, "Tabbar");
        GameObject tabItems = GameSession.Child<RectTransform>(tabs.gameObject, "TabItems").gameObject;
        ShopPanelController shop = GameSession.Child<ShopPanelController>(tabItems, "Shop");
        // An empty list, not null, so code that walks the shop's controllers finds nothing to do;
        // ShopTabs replaces it with the three filled tab controllers.
        shop.controllers = new List<ShopTabController>();
        TreasureHuntPanelController treasureHunt = GameSession.Child<TreasureHuntPanelController>(tabItems, "TreasureHunt");
        scene.home = GameSession.Child<HomePanelController>(tabItems, "Home");
        tabs.tabItems = new PanelController[] { shop, scene.home, treasureHunt };
        tabs.tabButtons = new[] { "TabShop", "TabHome", "TabTreasure" }.Select(n => (RectTransform)GameSession.Child<Button>(tabs.gameObject, n).transform).ToArray();
        tabs.badgeContainers = new[] { "BadgeShop", "BadgeHome", "BadgeTreasure" }.Select(n => GameSession.Child<RectTransform>(tabs.gameObject, n)).ToArray();
        screen.tabBarPanelController = tabs;
        // With homeScreen only the home tab stays active among the tab items; without it the whole
        // TabItems object is inactive, so none of the three panels starts.
        if (homeScreen)
        {
            shop.gameObject.SetActive(false);
            treasureHunt.gameObject.SetActive(false);
            BuildHome(scene);
            // The cash shop sits under the root rather than the screen, so it exists only in the
            // homeScreen build.
            GameSession.Child<CashShopManager>(root, "CashShop");
        }
        else tabItems.SetActive(false);

        scene.petList = GameSession.Child<UIPetListManager>(root, "PetList");
        // The pet list and detail views are not built here; each manager gets the Resources path
        // and the controller type name of the view it loads later.
        scene.petList.pathController = new DelayedAsset { assetPath = "Prefabs/UI/Pets/UIPetList", assetType = "UIPetListController" };
        scene.petDetail = GameSession.Child<UIPetDetail_Manager>(root, "PetDetail");
        scene.petDetail.pathController = new DelayedAsset { assetPath = "Prefabs/UI/Pets/UIPetDetail", assetType = "UIPetDetail_Controller" };

        OrderedMissionProgressManager missionProgress = GameSession.Child<OrderedMissionProgressManager>(root, "MissionProgress");
        missionProgress.myCanvasGroup = missionProgress.gameObject.AddComponent<CanvasGroup>();
        missionProgress.anim = missionProgress.gameObject.AddComponent<Animator>();
        missionProgress.txtName = GameSession.Child<Text>(missionProgress.gameObject, "TxtName");
        missionProgress.txtProgress = GameSession.Child<Text>(missionProgress.gameObject, "TxtProgress");
        missionProgress.sliderProgress = GameSession.Child<Slider>(missionProgress.gameObject, "Progress");

        // addParts runs while the root is still inactive, so a test's extra parts are wired in
        // before any component of the scene starts.
        if (addParts != null) addParts(scene);
        root.SetActive(true);
        return scene;
    }

    // The home screen's parts: the avatar, name, level bar, announcements and VIP panel of the top bar, and the home tab's
    // buttons, farm and eggs.
    static void BuildHome(MainMenuScene scene)
    {
        // BuildHome relies on Build having made the screen's children first: the VIP button at the
        // next lines is placed under vipFrame, which Build creates.
        MainMenuScreenController screen = scene.screen;
        screen.imgAvatar = GameSession.Child<RawImage>(screen.gameObject, "Avatar");
        screen.txtName = GameSession.Child<Text>(screen.gameObject, "TxtName");
        scene.btnVip = HomeButton(screen.vipFrame.gameObject, "BtnVip", screen.OnButtonVipClicked);
        screen.levelBar = GameSession.Child<LevelBarController>(screen.gameObject, "LevelBar");
        screen.levelBar.txtLevel = GameSession.Child<Text>(screen.levelBar.gameObject, "TxtLevel");
        screen.levelBar.imgExpBar = GameSession.Child<Image>(screen.levelBar.gameObject, "ImgExp");
        screen.btnStoryAnim = GameSession.Child<Animator>(screen.gameObject, "BtnStory");

        AnnouncementListController announcements = GameSession.Child<AnnouncementListController>(screen.gameObject, "Announcements");
        announcements.layoutGroup = GameSession.Child<HorizontalLayoutGroup>(announcements.gameObject, "Content");
        announcements.listAnnouncementController = new List<AnnouncementController>();
        // The announcement template is an inactive object outside the scene; its message text is a
        // Text_Extend added to that same object, so every copy the game makes carries its own
        // text.
        announcements.prefabController = Template<AnnouncementController>("Announcement");
        announcements.prefabController.textMessage = announcements.prefabController.gameObject.AddComponent<Text_Extend>();
        scene.announcements = announcements;

        // The VIP panel is built as a template, not under the root, so it appears only when the
        // screen instantiates vipPanelPrefab.
        VipPanelController vip = Template<VipPanelController>("VipPanel");
        vip.imageBackground = GameSession.Child<Image>(vip.gameObject, "Background");
        vip.panelContents = GameSession.Child<RectTransform>(vip.gameObject, "Contents");
        vip.buttonBack = GameSession.Child<Button>(vip.panelContents.gameObject, "BtnBack");
        vip.txtVipLevel = GameSession.Child<Text>(vip.panelContents.gameObject, "TxtVipLevel");
        vip.txtVipPoint = GameSession.Child<Text>(vip.panelContents.gameObject, "TxtVipPoint");
        vip.imgVipProgress = GameSession.Child<Image>(vip.panelContents.gameObject, "ImgVipProgress");
        screen.vipPanelPrefab = vip;

        HomePanelController home = scene.home;
        // Both result prefabs come from Resources; if a path is missing the field stays null and
        // only the code that shows that result is affected.
        home.endlessModeWeeklyResultPrefab = Resources.Load<EndlessModeWeeklyResultController>("Prefabs/UI/EndlessMode/WeeklyResult");
        home.eventResultPrefab = Resources.Load<EventResultController>("Prefabs/UI/Events/EventResult");
        home.endlessModeDetailControllerPrefab = Template<EndlessModeDetailController>("EndlessModeDetail");
        home.btnMount = HomeButton(home.gameObject, "BtnMount", home.OnButtonOkimonsClicked);
        home.btnPet = HomeButton(home.gameObject, "BtnPet", home.OnButtonPetsClicked);
        home.btnEquipment = HomeButton(home.gameObject, "BtnEquipment", home.OnButtonEquipmentsClicked);
        home.btnMissions = HomeButton(home.gameObject, "BtnMissions", home.OnButtonMissionsClicked);
        home.btnMails = HomeButton(home.gameObject, "BtnMails", home.OnButtonMailsClicked);
        home.btnSetting = HomeButton(home.gameObject, "BtnSetting", home.OnButtonSettingsClicked);
        home.btnBattle = HomeButton(home.gameObject, "BtnBattle", home.OnButtonBattleClicked);
        home.btnEvent = HomeButton(home.gameObject, "BtnEvent", home.OnButtonEventClicked);
        home.txtEndlessEnergyCost = GameSession.Child<Text>(home.gameObject, "TxtEndlessEnergyCost");

        MonsterFarmController farm = GameSession.Child<MonsterFarmController>(home.gameObject, "MonsterFarm");
        MonsterFarmControllerMonster monster = Template<MonsterFarmControllerMonster>("FarmMonster");
        monster.imageMonster = GameSession.Child<Image>(monster.gameObject, "Monster");
        monster.imageShadow = GameSession.Child<Image>(monster.gameObject, "Shadow");
        farm.prefabMonster = monster;
        farm.data = new MonsterFarmController.Data();
        // Three holders: index 0 becomes the mount's holder, 1 and 2 the two pets' holders, each
        // with its own holder and stone panels and a new Callbacks object.
        MonsterFarmControllerHolder[] holders = new MonsterFarmControllerHolder[3];
        for (int i = 0; i < holders.Length; i++)
        {
            holders[i] = GameSession.Child<MonsterFarmControllerHolder>(farm.gameObject, "Holder" + i);
            holders[i].panelHolder = GameSession.Child<RectTransform>(holders[i].gameObject, "Holder");
            holders[i].panelStone = GameSession.Child<RectTransform>(holders[i].gameObject, "Stone");
            holders[i].callbacks = new MonsterFarmControllerHolder.Callbacks();
        }
        farm.panelMountHolder = holders[0];
        farm.panelPet1Holder = holders[1];
        farm.panelPet2Holder = holders[2];
        home.monsterFarmController = farm;

        home.eggs = new List<EggController>();
        // Four eggs, Egg0 to Egg3, each with its open button wired to the egg's own handler, as an
        // editor-made scene holds them.
        for (int i = 0; i < 4; i++)
        {
            EggController egg = GameSession.Child<EggController>(home.gameObject, "Egg" + i);
            egg.anim = egg.gameObject.AddComponent<Animator>();
            egg.content = GameSession.Child<RectTransform>(egg.gameObject, "Content").gameObject;
            egg.imgEgg = GameSession.Child<Image>(egg.content, "ImgEgg");
            egg.chestPiece01 = GameSession.Child<Image>(egg.content, "ChestPiece").gameObject;
            egg.btnOpen = GameSession.Child<Button>(egg.content, "BtnOpen");
            egg.btnOpen.onClick.AddListener(egg.OnButtonOpenClick);
            egg.btnOpenBody = egg.btnOpen.gameObject.AddComponent<Image>();
            egg.txtCountdown = GameSession.Child<Text>(egg.content, "TxtCountdown");
            egg.txtDuration = GameSession.Child<Text>(egg.content, "TxtDuration");
            home.eggs.Add(egg);
        }
    }

    // The shop tab's soulstone, pet and equipment tabs with their toggles and backgrounds, the rest filled.
    public static void ShopTabs(ShopPanelController shop)
    {
        // The three toggles share one ToggleGroup, so turning one on turns the others off;
        // toggles, bgs and controllers are parallel in the order soulstone, pet, equipment.
        ToggleGroup shopTabs = shop.gameObject.AddComponent<ToggleGroup>();
        shop.toggles = new[] { "ToggleSoulstone", "TogglePet", "ToggleEquipment" }.Select(n => Tab(shop.gameObject, n, shopTabs, shop.OnToggleValueChanged)).ToArray();
        shop.bgs = new[] { "BgSoulstone", "BgPet", "BgEquipment" }.Select(n => GameSession.Child<RectTransform>(shop.gameObject, n).gameObject).ToArray();
        ShopEggTabController petTab = GameSession.Child<ShopEggTabController>(shop.gameObject, "PetShop");
        ShopEggTabController equipmentTab = GameSession.Child<ShopEggTabController>(shop.gameObject, "EquipmentShop");
        // The pet tab keeps the default egg shop type; only the equipment tab is switched to the
        // equipment shop.
        equipmentTab.eggShopType = ShopEggTabController.EggShopType.EquipmentShop;
        shop.controllers = new List<ShopTabController> { Fill(GameSession.Child<ShopSoulstoneTabController>(shop.gameObject, "SoulstoneShop")), Fill(petTab), Fill(equipmentTab) };
        // The shop itself is filled last; its toggles, bgs and controllers are already set, so
        // Fill leaves them and fills only what is still empty.
        Fill(shop);
    }

    /// <summary>
    /// Created on first use by Assets and shared by every template built under it.
    /// </summary>
    static GameObject holder;

    // Templates (prefabs) stay out of the scene under an inactive holder until the game instantiates them.
    public static GameObject Assets
    {
        get
        {
            // Unity's overloaded == also counts a destroyed holder as null, so a holder destroyed
            // between tests is made again.
            if (holder == null)
            {
                holder = new GameObject("Assets");
                holder.SetActive(false);
            }
            return holder;
        }
    }

    // An inactive object holding a T, as a prefab the game instantiates.
    public static T Template<T>(string name) where T : Component
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        // The object is made inactive before the component is added, so the component's Awake does
        // not run on the template itself, only on the copies the game makes.
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    public static Button HomeButton(GameObject parent, string name, UnityEngine.Events.UnityAction onClick)
    {
        Button button = GameSession.Child<Button>(parent, name);
        // A null action gives a button with no listener.
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    public static Toggle Tab(GameObject parent, string name, ToggleGroup group, UnityEngine.Events.UnityAction<bool> onChanged)
    {
        Toggle toggle = GameSession.Child<Toggle>(parent, name);
        toggle.group = group;
        toggle.onValueChanged.AddListener(onChanged);
        return toggle;
    }

    public static DialogueController DialoguePanel(string name)
    {
        // The panel is built under the inactive Assets holder, so it stays out of the scene and
        // serves as a prefab.
        DialogueController panel = GameSession.Child<DialogueController>(Assets, name);
        panel.imageAvatar = GameSession.Child<Image>(panel.gameObject, "Avatar");
        panel.textName = GameSession.Child<Text>(panel.gameObject, "TextName");
        panel.textMessage = GameSession.Child<Text>(panel.gameObject, "TextMessage");
        panel.objectCursor = GameSession.Child<Image>(panel.gameObject, "Cursor").gameObject;
        panel.imageCover = GameSession.Child<Image>(panel.gameObject, "Cover");
        return panel;
    }

    // Sets the component's serialized fields that are still empty, as an editor-made scene or prefab holds them:
    // objects and components get a new object each (a prefab's a template under Assets; the game's own components filled
    // in turn, depth levels down), lists and arrays are empty, [Serializable] classes new.
    public static T Fill<T>(T c, int depth = 3) where T : Component
    {
        Assembly game = typeof(MainMenuScreenController).Assembly;
        // The walk goes from the component's own type up through its base types and stops at the
        // first type outside the game's assembly, so Unity's own base classes are never filled;
        // DeclaredOnly reads each level's fields once.
        for (Type t = c.GetType(); t != null && t.Assembly == game; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Unity's rule for what it serializes: public fields, or private ones marked
                // SerializeField.
                if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                // Fields marked NonSerialized and readonly fields are left alone.
                if (f.IsNotSerialized || f.IsInitOnly) continue;
                object value = f.GetValue(c);
                Type ft = f.FieldType;
                // Unity objects are tested with Unity's != so a destroyed object counts as empty;
                // any other non-null value is kept, which also skips every value-type field, since
                // a boxed struct is never null.
                if (value is UnityEngine.Object o ? o != null : value != null) continue;
                // A field whose name contains "prefab" in any case, such as vipPanelPrefab or
                // prefabMonster, gets its object under Assets, so it stays inactive like a
                // template.
                GameObject owner = f.Name.ToLower().Contains("prefab") ? Assets : c.gameObject;
                if (ft == typeof(GameObject))
                {
                    f.SetValue(c, GameSession.Child<RectTransform>(owner, f.Name).gameObject);
                }
                else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract)
                {
                    GameObject go = GameSession.Child<RectTransform>(owner, f.Name).gameObject;
                    // Transform-typed fields take the object's own transform, which Child already
                    // made a RectTransform, since a second Transform cannot be added; abstract
                    // types are excluded above because AddComponent cannot create them.
                    Component child = typeof(Transform).IsAssignableFrom(ft) ? go.transform : go.AddComponent(ft);
                    // A ScrollRect also gets a Content child for its content, since its code
                    // expects one.
                    if (child is ScrollRect scroll) scroll.content = GameSession.Child<RectTransform>(scroll.gameObject, "Content");
                    // Only the game's own component types are filled in turn, one level less each
                    // time: with the default depth 3 the levels below get 2, 1 and 0, and at 0 the
                    // fields of that child stay empty.
                    if (ft.Assembly == game && depth > 0) Fill(child, depth - 1);
                    f.SetValue(c, child);
                }
                else if (ft.IsArray || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)))
                {
                    // Arrays get length zero and lists a new empty instance, so code that walks
                    // them finds nothing to do.
                    f.SetValue(c, ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft));
                }
                else if (ft.Assembly == game && ft.IsClass && !ft.IsAbstract && ft.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                {
                    f.SetValue(c, Activator.CreateInstance(ft));
                }
            }
        }
        // Fill returns the component it was given, so a call can stand where the component is
        // needed, as in ShopTabs.
        return c;
    }

    public static string Term(string term)
    {
        // The term is looked up in the current language through the I2 localization manager.
        return I2.Loc.LocalizationManager.GetTermTranslation(term);
    }

    // The texts of the toasts and message popups now showing.
    public static List<string> Popups()
    {
        List<string> texts = new List<string>();
        // Toast texts come first, then message popups' texts; FindObjectsOfType finds active
        // objects only, so hidden popups are not listed.
        foreach (PopupToastController toast in UnityEngine.Object.FindObjectsOfType<PopupToastController>()) texts.Add(toast.txtMessage.text);
        foreach (PopupMessageController message in UnityEngine.Object.FindObjectsOfType<PopupMessageController>()) texts.Add(message.txtMessage.text);
        return texts;
    }

    public static void ClosePopups()
    {
        foreach (PopupMessageController message in UnityEngine.Object.FindObjectsOfType<PopupMessageController>()) UnityEngine.Object.Destroy(message.gameObject);
        foreach (PopupToastController toast in UnityEngine.Object.FindObjectsOfType<PopupToastController>()) UnityEngine.Object.Destroy(toast.gameObject);
        // Destroy takes effect only at the end of a frame, so a short step lets the destroyed
        // popups go before the test goes on.
        GameSession.Step(0.1f);
    }
}
