/*
 * Plays the game through whole scenes that are built in code rather than loaded from scene files.
 * BuildPlayScene wires the GamePlay scene's managers, pools and UI panels under an inactive root.
 * LoadPlay runs that build from a sceneLoaded handler when an action, such as a Play tap, opens
 * the scene. The start helpers sign in with GameSession and open endless, story or event games.
 * The tests then set touches, step frames and run predicates through GameSession, steering the
 * mount by simulated finger drags, and check damage, drops, revives and the scores and items the
 * server records. Fill and Template use reflection to give each panel the child objects its public
 * fields expect, so the game's own controllers run on these objects.
 */
using System.Collections.Generic;
using System.Linq;
using GameServerStandIn;
using Lean;
using PathologicalGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each fact signs in, opens a screen or the GamePlay scene, and asserts on both sides: the
/// client's DataManager and the server's Player record reached through GameSession.Player. The
/// internal helpers can be reached by other tests in the same assembly.
/// </summary>
public class PlayTests
{
    // The GamePlay scene's objects: what GamePlayManager, WaveManager and PlayerManager reference, their fields set.
    internal class PlayScene
    {
        /// <summary>
        /// root holds every object the build makes, and canvas is the UI root placed under it.
        /// Tests reach panels through these fields or through manager.
        /// </summary>
        public GameObject root, canvas;
        public GamePlayManager manager;
        public Camera camera;
        public Text txtScore, txtGold;
        public Button btnPause, btnResume, btnQuit, btnReviveCancel;
        public PanelAskForReviveController panelRevive;
        public ControlUIGameOver_EndLessMode gameOver;
        public ControlUIGameOver_DungeonEventMode eventGameOver;

        /// <summary>
        /// Read through the manager on every access, so it always reflects whatever mount
        /// controller the player manager currently holds.
        /// </summary>
        public IMountController Mount { get { return manager.playerManager.mountController; } }
        public CollectionInfo Collected { get { return manager.collectionInfo; } }

        /// <summary>
        /// Searches the whole scene on each call and returns a new list, so a caller that keeps the
        /// list or an index into it holds a snapshot. Monsters whose objects are not active in the
        /// hierarchy, such as ones waiting in a pool, are left out.
        /// </summary>
        public List<IMonsterController> Monsters()
        {
            return Object.FindObjectsOfType<IMonsterController>().Where(m => m.gameObject.activeInHierarchy).ToList();
        }
    }

    static T Child<T>(GameObject parent, string name) where T : Component
    {
        return GameSession.Child<T>(parent, name);
    }

    /// <summary>
    /// Sets a private instance field by name, looked up on the object's runtime type. A misspelt
    /// name makes GetField return null, so the SetValue call throws. Private fields that are
    /// declared only on a base class are not found this way.
    /// </summary>
    static void SetPrivate(object target, string field, object value)
    {
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>
    /// Creates the named child carrying T, adds a CanvasGroup to that child's object, and hands the
    /// group back through group. Callers reuse one group variable, so each call overwrites the
    /// group from the call before it.
    /// </summary>
    static T Panel<T>(GameObject parent, string name, out CanvasGroup group) where T : Component
    {
        T panel = Child<T>(parent, name);
        group = panel.gameObject.AddComponent<CanvasGroup>();
        return panel;
    }

    // The objects a panel's own fields reference (texts, images, buttons, groups, plain objects): one child each.
    static T Filled<T>(GameObject parent, string name) where T : Component
    {
        // Fill runs only after the child exists, so every object it makes lands under the panel
        // itself.
        T panel = Child<T>(parent, name);
        Fill(panel);
        return panel;
    }

    /// <summary>
    /// Walks the component's public instance fields by reflection and sets each still-empty one
    /// according to its declared type. A GameObject, Transform or RectTransform field gets a new
    /// RectTransform child named after the field. A CanvasGroup or Animator field gets one on the
    /// component's own object, reusing one that is already there. Text, Image, RawImage, Button,
    /// Slider and Toggle fields get a new child carrying that component. Fields of any other type,
    /// lists and textures included, stay as they are, which is why callers assign those themselves.
    /// </summary>
    internal static void Fill(Component c)
    {
        foreach (System.Reflection.FieldInfo f in c.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
        {
            // A field that already holds an object is kept, so callers assign any field that must
            // differ before calling Fill. Non-object fields, such as numbers, enums or strings,
            // read as null through the cast, and then none of the type checks below match them.
            if (f.GetValue(c) as Object != null) continue;
            System.Type t = f.FieldType;
            // Children are named after the field, so a field named btnBuy gets a child object
            // named btnBuy under the component's object.
            if (t == typeof(GameObject)) f.SetValue(c, Child<RectTransform>(c.gameObject, f.Name).gameObject);
            else if (t == typeof(Transform) || t == typeof(RectTransform)) f.SetValue(c, Child<RectTransform>(c.gameObject, f.Name));
            else if (t == typeof(CanvasGroup)) f.SetValue(c, c.GetComponent<CanvasGroup>() ?? c.gameObject.AddComponent<CanvasGroup>());
            else if (t == typeof(Animator)) f.SetValue(c, c.GetComponent<Animator>() ?? c.gameObject.AddComponent<Animator>());
            else if (t == typeof(Text) || t == typeof(Image) || t == typeof(RawImage) || t == typeof(Button) || t == typeof(Slider) || t == typeof(Toggle)) f.SetValue(c, Child(c.gameObject, f.Name, t));
        }
    }

    /// <summary>
    /// The non-generic counterpart that Fill uses when the component type is known only at run
    /// time. It makes a new object with a RectTransform, parents it without keeping its world
    /// position, and adds the requested component.
    /// </summary>
    static Component Child(GameObject parent, string name, System.Type type)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent(type);
    }

    // A template the panel instantiates: an object with its controller and a first child that the panel shows.
    static GameObject Template<T>(GameObject parent, string name) where T : Component
    {
        T item = Filled<T>(parent, name);
        // Moved to the first place among its parent's children, ahead of the siblings that were
        // made before it.
        item.transform.SetAsFirstSibling();
        // The Content child is made after the children Fill created and is then moved to index 0,
        // so it becomes the template's first child.
        Child<RectTransform>(item.gameObject, "Content").SetAsFirstSibling();
        // Inactive, so the template itself stays out of view.
        item.gameObject.SetActive(false);
        return item.gameObject;
    }

    /// <summary>
    /// Builds the endless-mode game-over screen. Its result, gift box, character, reward and button
    /// panels are each created and filled by reflection. The gift box's time-left panel is nested
    /// under the gift box. The reward panel's gold and egg templates sit beside the panels,
    /// directly under the screen's root.
    /// </summary>
    static ControlUIGameOver_EndLessMode BuildGameOver(GameObject canvas)
    {
        ControlUIGameOver_EndLessMode gameOver = Filled<ControlUIGameOver_EndLessMode>(canvas, "GameOver");
        GameObject root = gameOver.gameObject;
        gameOver.panelResult = Filled<PanelResultInfo_EndlessMode>(root, "PanelResult");
        gameOver.panelGiftBox = Filled<PanelGiftBox>(root, "PanelGiftBox");
        gameOver.panelGiftBox.timeLeftController = Filled<PanelGiftBox_TimeLeft_Controller>(gameOver.panelGiftBox.gameObject, "TimeLeft");
        gameOver.panelCharacter = Filled<PanelCharacterController>(root, "PanelCharacter");
        gameOver.panelReward = Filled<PanelItemCollectedController>(root, "PanelReward");
        gameOver.panelReward.goldCollectedPrefab = Template<GoldCollectedController>(root, "GoldCollected");
        gameOver.panelReward.eggCollectedPrefab = Template<EggCollectedController>(root, "EggCollected");
        gameOver.panelButton = Filled<PanelButtonGameOver_EndlessMode>(root, "PanelButton");
        return gameOver;
    }

    /// <summary>
    /// Makes a SpawnPool child whose poolName matches its object name. Lookups by name, such as
    /// PoolManager.Pools["Waves"] in SummonMonster and PoolManager.Pools["BulletsOfPlayer"] in
    /// Shoot, depend on that name.
    /// </summary>
    static SpawnPool Pool(GameObject parent, string name)
    {
        SpawnPool pool = Child<SpawnPool>(parent, name);
        pool.poolName = name;
        return pool;
    }

    // The scene's objects under its root, left inactive for the caller to add its own parts and activate.
    internal static PlayScene BuildPlayScene<T>(string sceneName) where T : GamePlayManager
    {
        PlayScene scene = new PlayScene();
        GameObject root = scene.root = new GameObject(sceneName);
        // The root goes inactive before any child is added, so no component's Awake, OnEnable or
        // Start runs while its fields are still empty. LoadPlay activates the root only after the
        // whole tree has been wired.
        root.SetActive(false);

        // Tagged MainCamera so that Camera.main finds it. The event test also reads its y position
        // and orthographicSize to locate the top edge of the screen.
        scene.camera = Child<Camera>(root, "Main Camera");
        scene.camera.tag = "MainCamera";
        scene.camera.orthographic = true;
        scene.camera.orthographicSize = 5.12f;
        scene.camera.transform.position = new Vector3(0, 0, -10);
        Child<LeanTouch>(root, "LeanTouch");

        // The manager is created as T, so a caller can ask for a subclass of GamePlayManager while
        // every field below is still set through the base type.
        GamePlayManager gm = Child<T>(root, typeof(T).Name);
        scene.manager = gm;
        gm.endlessModeInfo = Resources.Load<GamePlayModeInfo>("Data/GamePlay/EndlessModeInfo");
        gm.survivalDodgingModeInfo = Resources.Load<GamePlayModeInfo>("Data/GamePlay/SurvivalDodgingModeInfo");
        gm.interChangeModeInfo = Resources.Load<GamePlayModeInfo>("Data/GamePlay/InterChangeModeInfo");
        // Both lists start empty rather than null, so the game can add used consumables and
        // rewards to them from its first frame. The consumable test later reads
        // listConsumableItemUseInGame.
        gm.collectionInfo = new CollectionInfo { listConsumableItemUseInGame = new List<ConsumableItemDetail>(), rewards = new List<ItemData>() };

        gm.waveManager = Child<WaveManager>(root, "WaveManager");
        // The wave manager and its utility refer to each other, and both links are set here.
        gm.waveManager.myUtility = gm.waveManager.gameObject.AddComponent<UtilityForWaveManager>();
        gm.waveManager.myUtility.waveManager = gm.waveManager;
        gm.playerManager = Child<PlayerManager>(root, "PlayerManager");
        gm.playerManager.startPos = new Vector3(0, -6, 0);

        gm.backgroundManager = Child<BackgroundManager>(root, "BackgroundManager");
        gm.backgroundManager.backgroundController = Child<BackgroundController>(gm.backgroundManager.gameObject, "Background");
        gm.backgroundManager.bannerController = Child<BannerController>(gm.backgroundManager.gameObject, "Banner");
        gm.backgroundManager.styleBackgroundBegin = new List<StyleBackGround> { new StyleBackGround { bgPath = "Textures/Backgrounds/Bg_Begin_01" } };
        // The dodging mode is given the same list instance, not a copy, so any change made to one
        // list shows in both.
        gm.backgroundManager.styleBackgroundForDodgingMode = gm.backgroundManager.styleBackgroundBegin;
        gm.backgroundManager.dimMask = Child<SpriteRenderer>(gm.backgroundManager.gameObject, "DimMask");
        // The dim mask starts hidden. The consumable test expects the mount's active skill to turn
        // it on.
        gm.backgroundManager.dimMask.gameObject.SetActive(false);
        GameObject bg = new GameObject("Bg");
        bg.transform.SetParent(gm.backgroundManager.backgroundController.transform);
        // A single background entry, with its sprite and its two banners made as children of Bg.
        gm.backgroundManager.backgroundController.bgDetails = new List<BackgroundDetail>
        {
            new BackgroundDetail { myObject = bg, bg = Child<SpriteRenderer>(bg, "Sprite"), bannerLeft = Child<SpriteRenderer>(bg, "BannerLeft"), bannerRight = Child<SpriteRenderer>(bg, "BannerRight") }
        };
        gm.backgroundManager.backgroundController.sizeOfBg = new Vector2(7.68f, 10.24f);
        // The cloud the mount flies through from a boss's stage to the next.
        gm.cloudController = Child<CloudController>(root, "Cloud");
        // cloud and fog are private fields of the cloud controller, so they are set with
        // SetPrivate. The story test waits for the cloud object to turn on after the boss and turn
        // off again before the next stage's monsters arrive.
        SetPrivate(gm.cloudController, "cloud", Child<ParticleSystem>(gm.cloudController.gameObject, "Particles"));
        SetPrivate(gm.cloudController, "fog", Child<SpriteRenderer>(gm.cloudController.gameObject, "Fog"));

        gm.eventManager = Child<EventInGameManager>(root, "EventManager");
        gm.eventManager.wordEventManager = Child<WordEventManager>(gm.eventManager.gameObject, "Words");
        // The word event's item prefab comes from Resources, as do the mode infos above, so these
        // parts of the scene run with the game's own data.
        gm.eventManager.wordEventManager.itemWordEventPrefab = Resources.Load<ItemWordEventController>("Prefabs/Gameplay/Items/ItemWordEvent");
        gm.eventManager.eventSummonSpecialMonsterManager = Child<EventSummonSpecialMonsterManager>(gm.eventManager.gameObject, "SpecialMonsters");
        gm.effectManager = Child<EffectManager>(root, "EffectManager");
        gm.itemManager = Child<ItemManager>(root, "ItemManager");
        gm.floatingTextManager = Child<FloatingTextManager>(root, "FloatingTextManager");
        MyFloatingText floating = Child<MyFloatingText>(gm.floatingTextManager.gameObject, "FloatingText");
        // The floating text gets a TextMeshPro component on its own object and is left inactive
        // before the manager receives it.
        floating.tmPro = floating.gameObject.AddComponent<TMPro.TextMeshPro>();
        floating.gameObject.SetActive(false);
        gm.floatingTextManager.floatingText = floating;

        GameObject pools = new GameObject("Pools");
        pools.transform.SetParent(root.transform);
        // poolManager holds the container object under which every pool below is made.
        gm.poolManager = pools;
        gm.poolWaves = Pool(pools, "Waves");
        gm.poolWavesLeader = Pool(pools, "WavesLeader");
        gm.poolBulletsOfPlayer = Pool(pools, "BulletsOfPlayer");
        gm.poolBulletsOfEnemy = Pool(pools, "BulletsOfEnemy");
        gm.poolMonsters = Pool(pools, "Monsters");
        gm.poolBosses = Pool(pools, "Bosses");
        gm.poolEffectsOfEnemy = Pool(pools, "EffectsOfEnemy");
        // These four pools have no manager field. They are made only so that pools with these
        // names exist.
        Pool(pools, "Items");
        Pool(pools, "Effects");
        Pool(pools, "Explosions");
        Pool(pools, "FloatingText");

        gm.enemyContainer = Child<EnemyContainerController>(root, "Enemies");
        gm.itemGoldContainer = Child<ItemGoldContainerController>(root, "Golds");
        gm.shakeController = Child<ShakeController>(root, "Shake");
        gm.powerUpContainer = Child<PowerUpContainerController>(root, "PowerUps");

        GameObject canvas = scene.canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
        canvas.transform.SetParent(root.transform);
        CanvasGroup group;

        // Each Panel call returns its CanvasGroup through the shared group variable. The next line
        // stores it in the panel's own field before the following Panel call overwrites the
        // variable.
        gm.collectObject = Panel<CollectInfoController>(canvas, "CollectInfo", out group);
        gm.collectObject.myCanvasGroup = group;
        scene.txtScore = gm.collectObject.scoreInfo = Child<Text>(gm.collectObject.gameObject, "TxtScore");
        scene.txtGold = gm.collectObject.goldInfo = Child<Text>(gm.collectObject.gameObject, "TxtGold");
        PassUserController passUser = Child<PassUserController>(gm.collectObject.gameObject, "PassUser");
        // anim is set before Fill, so Fill keeps it and gives only the remaining empty fields
        // their children.
        passUser.anim = passUser.gameObject.AddComponent<Animator>();
        Fill(passUser);
        // A 2x2 texture fills defaultAvatar, because Fill leaves Texture2D fields alone.
        passUser.defaultAvatar = new Texture2D(2, 2);
        gm.collectObject.passUserController = passUser;

        gm.fightBossProgressBar = Panel<FightBossProgressBarController>(canvas, "FightBossProgress", out group);
        gm.fightBossProgressBar.myCanVasGroup = group;
        gm.fightBossProgressBar.aura = new GameObject("Aura");
        gm.fightBossProgressBar.aura.transform.SetParent(gm.fightBossProgressBar.transform);
        gm.fightBossProgressBar.imgProgress = Child<Image>(gm.fightBossProgressBar.gameObject, "Progress");
        BossHealthBarController bar = Panel<BossHealthBarController>(canvas, "BossHealthBar", out group);
        bar.myCanvasGroup = group;
        // The boss health bar starts fully transparent, at alpha 0.
        group.alpha = 0;
        bar.aura = Child<RectTransform>(bar.gameObject, "Aura").gameObject;
        bar.imgProgress = Child<Image>(bar.gameObject, "Progress");
        gm.bossHealthBar = bar;
        BossWarning warning = Panel<BossWarning>(canvas, "BossWarning", out group);
        // BossWarning keeps its group and background in private fields, so both are set through
        // SetPrivate.
        SetPrivate(warning, "canvasGroup", group);
        SetPrivate(warning, "background", Child<Image>(warning.gameObject, "Background"));
        warning.iconElement = Child<Image>(warning.gameObject, "IconElement");
        warning.txtName = Child<Text>(warning.gameObject, "TxtName");
        warning.txtLevel = Child<Text>(warning.gameObject, "TxtLevel");
        gm.bossWarning = warning;

        ButtonSkillController skill = Panel<ButtonSkillController>(canvas, "BtnSkill", out group);
        skill.myCanvasGroup = group;
        // The four holders are made under the canvas, not under the skill button.
        skill.holderBottomLeft = Child<RectTransform>(canvas, "HolderBottomLeft");
        skill.holderBottomRight = Child<RectTransform>(canvas, "HolderBottomRight");
        skill.holderMiddleLeft = Child<RectTransform>(canvas, "HolderMiddleLeft");
        skill.holderMiddleRight = Child<RectTransform>(canvas, "HolderMiddleRight");
        skill.myButton = skill.gameObject.AddComponent<Button>();
        // Tapping a button reaches a handler only through a listener added by hand, as here and
        // for each button the tests tap below.
        skill.myButton.onClick.AddListener(skill.OnBtnSkillClicked);
        skill.delayBar = Child<Image>(skill.gameObject, "DelayBar");
        skill.imgProgress = Child<Image>(skill.gameObject, "Progress");
        skill.txtQuantity = Child<Text>(skill.gameObject, "TxtQuantity");
        skill.myCollider = skill.gameObject.AddComponent<MyCollider2D>();
        skill.fullManaParticle = Child<RectTransform>(skill.gameObject, "FullMana").gameObject;
        // timeDelay is 10. The consumable test gives the skill button up to 12 seconds to become
        // interactable.
        skill.timeDelay = 10;
        gm.btnSkill = skill;

        gm.mountHealthBar = Panel<HealthBarOfPlayerController>(canvas, "MountHealthBar", out group);
        gm.mountHealthBar.myCanvasGroup = group;
        // An inactive Image made under the canvas serves as the hp piece prefab for the mount's
        // health bar.
        GameObject hpTemplate = Child<Image>(canvas, "HpTemplate").gameObject;
        hpTemplate.SetActive(false);
        gm.mountHealthBar.hpPrefab = hpTemplate;

        gm.btnPause = Panel<ButtonPauseController>(canvas, "BtnPause", out group);
        gm.btnPause.myCanvasGroup = group;
        // The same Button goes into both the controller's myButton and scene.btnPause, so the
        // tests tap the button the controller owns.
        scene.btnPause = gm.btnPause.myButton = gm.btnPause.gameObject.AddComponent<Button>();
        scene.btnPause.onClick.AddListener(gm.btnPause.OnButtonPauseClicked);
        gm.btnPause.myCollider = gm.btnPause.gameObject.AddComponent<MyCollider2D>();

        PanelPauseManager pause = Panel<PanelPauseManager>(canvas, "PanelPause", out group);
        pause.myCanvasGroup = group;
        // The pause panel and the setting panel are both made under the pause manager, and each
        // points back to it through its manager field.
        pause.panelPause = Panel<PanelPauseController>(pause.gameObject, "Pause", out group);
        pause.panelPause.myCanvasGroup = group;
        pause.panelPause.manager = pause;
        scene.btnResume = pause.panelPause.btnResume = Child<Button>(pause.panelPause.gameObject, "BtnResume");
        scene.btnResume.onClick.AddListener(pause.OnButtonResumeClicked);
        scene.btnQuit = pause.panelPause.btnQuit = Child<Button>(pause.panelPause.gameObject, "BtnQuit");
        scene.btnQuit.onClick.AddListener(pause.OnButtonQuitClicked);
        PanelSettingInGameController setting = Panel<PanelSettingInGameController>(pause.gameObject, "Setting", out group);
        setting.myCanvasGroup = group;
        setting.manager = pause;
        setting.sliderMusicVolume = Slider(setting.gameObject, "Music");
        setting.sliderSfxVolume = Slider(setting.gameObject, "Sound");
        setting.sliderTouchSensitivity = Slider(setting.gameObject, "Sensitivity");
        pause.panelSetting = setting;
        gm.panelPause = pause;

        ConsumableItemPanelInGameController consumable = Panel<ConsumableItemPanelInGameController>(canvas, "ConsumableItems", out group);
        consumable.myCanvasGroup = group;
        // The shadow is a SpriteRenderer placed under the scene root, outside the canvas.
        consumable.myShadow = Child<SpriteRenderer>(root, "ConsumableShadow");
        consumable.myCollider = consumable.gameObject.AddComponent<MyCollider2D>();
        consumable.items = new List<ConsumableItemInGameController>();
        // One in-game item for each type, named after its enum value. This order makes items[0]
        // the special skill potion that the consumable test buys.
        foreach (ConsumableItemInfo.Type type in new[] { ConsumableItemInfo.Type.SpecialSkillPotion, ConsumableItemInfo.Type.SwiftAttack })
        {
            ConsumableItemInGameController item = Child<ConsumableItemInGameController>(consumable.gameObject, type.ToString());
            item.myType = type;
            // Fill must run before the listener line below, because btnBuy is one of the fields it
            // creates.
            Fill(item);
            item.myPanelManager = consumable;
            item.btnBuy.onClick.AddListener(item.onButtonBuyClicked);
            consumable.items.Add(item);
        }
        consumable.txtGoldInfo = Child<Text>(consumable.gameObject, "TxtGold");
        consumable.txtDiamondInfo = Child<Text>(consumable.gameObject, "TxtDiamond");
        gm.consumableItemPanel = consumable;

        gm.panelListPartnerController = Panel<PanelListPartnerController>(canvas, "ListPartner", out group);
        gm.panelListPartnerController.myCanvasGroup = group;
        gm.panelListPartnerController.myCollider = gm.panelListPartnerController.gameObject.AddComponent<MyCollider2D>();
        OptimizedScrollRect partners = Child<OptimizedScrollRect>(gm.panelListPartnerController.gameObject, "Partners");
        partners.content = Child<RectTransform>(partners.gameObject, "Content");
        PanelPartnerInfoController partner = Filled<PanelPartnerInfoController>(canvas, "PartnerTemplate");
        // Five star images, named Star0 to Star4, created in that order.
        partner.stars = Enumerable.Range(0, 5).Select(i => Child<Image>(partner.gameObject, "Star" + i)).ToList();
        partner.myButton.onClick.AddListener(partner.OnSelected);
        // The scroll rect's prefabItem is the LayoutElement added to the filled partner template,
        // so its rows are made from that object.
        partners.prefabItem = partner.gameObject.AddComponent<LayoutElement>();
        partner.gameObject.SetActive(false);
        gm.panelListPartnerController.myOptimizedScrollRect = partners;

        PanelAskForReviveController revive = Filled<PanelAskForReviveController>(canvas, "PanelAskForRevive");
        // The revive countdown is set to 5.
        revive.totalTimeLeft = 5;
        revive.btn_ReviveByDiamond.onClick.AddListener(revive.OnButtonReviveByDiamondClicked);
        revive.btn_ReviveByVideoAds.onClick.AddListener(revive.OnButtonReviveByShowVideoAdsClicked);
        // The cancel button is made by name and wired here, and the scene keeps it in
        // btnReviveCancel for the tests to tap.
        scene.btnReviveCancel = Child<Button>(revive.gameObject, "BtnCancel");
        scene.btnReviveCancel.onClick.AddListener(revive.OnButtonCanelClicked);
        scene.panelRevive = gm.panelAskForRevive = revive;

        scene.gameOver = BuildGameOver(canvas);
        gm.gameOverScreen_EndlessMode = scene.gameOver;
        ControlUIGameOver_DungeonEventMode eventGameOver = Filled<ControlUIGameOver_DungeonEventMode>(canvas, "EventGameOver");
        eventGameOver.panelResult = Filled<PanelResultInfo_EndlessMode>(eventGameOver.gameObject, "PanelResult");
        eventGameOver.panelCharacter = Filled<PanelCharacterController>(eventGameOver.gameObject, "PanelCharacter");
        eventGameOver.panelReward = Filled<PanelItemCollectedController>(eventGameOver.gameObject, "PanelReward");
        eventGameOver.panelReward.goldCollectedPrefab = Template<GoldCollectedController>(eventGameOver.gameObject, "GoldCollected");
        // The event screen's reward panel gets an event-item template where the endless screen has
        // an egg template.
        eventGameOver.panelReward.itemEventCollectedPrefab = Template<ItemEventCollectedController>(eventGameOver.gameObject, "ItemEventCollected");
        eventGameOver.panelButton = Filled<PanelButtonGameOver_EndlessMode>(eventGameOver.gameObject, "PanelButton");
        scene.eventGameOver = gm.gameOverScreen_DungeonEventMode = eventGameOver;
        return scene;
    }

    /// <summary>
    /// A labelled slider: a UILabelSlider with a Slider child and a Text child for its value.
    /// </summary>
    static UILabelSlider Slider(GameObject parent, string name)
    {
        UILabelSlider s = Child<UILabelSlider>(parent, name);
        s.slider = Child<Slider>(s.gameObject, "Slider");
        s.textValue = Child<Text>(s.gameObject, "Text");
        return s;
    }

    // Signs in with an account and opens the GamePlay scene as the game loads it, the host building its objects.
    internal static PlayScene StartPlay(System.Action<Player> account = null, System.Action beforeLoad = null)
    {
        // Called with no touches, so a finger left down by an earlier test is lifted before this
        // game starts.
        Input.SetTouches();
        GameSession.SignInWithAccount();
        if (account != null)
        {
            // The callback changes the server's Player record, and SignIn then runs again after
            // the change.
            account(GameSession.Player);
            GameSession.SignIn();
        }
        // Every StartPlay game is an endless game, started through StartEndless.
        return StartEndless(beforeLoad);
    }

    // Starts an endless game for the signed-in player and opens the GamePlay scene.
    internal static PlayScene StartEndless(System.Action beforeLoad = null)
    {
        return LoadPlay(() =>
        {
            // beforeLoad runs first, ahead of the server call and the scene load.
            if (beforeLoad != null) beforeLoad();
            bool started = false;
            // StartGame answers through a callback. Run keeps stepping frames until started turns
            // true, so the assertion fails both when the server reports a failure and when no
            // answer comes in time.
            WebserviceHelper.Instance.StartGame((success, error, response) =>
            {
                // The game id is stored in DataManager. Other tests compare it with the server's
                // record of the game.
                DataManager.Instance.gameId = response.gameId;
                started = success;
            });
            Assert.True(GameSession.Run(() => started));
            // The mode is set before the level loads, so it is already in place when the GamePlay
            // scene starts.
            GameSetting.gamePlayMode = GameSetting.GamePlayMode.Endless;
            SceneLoader.LoadLevel("GamePlay", true);
        });
    }

    // The main menu's story map (the scene's part): the forest's icon on the world map, and the area view it opens with
    // the stage detail and its Play button.
    static WorldController BuildStoryMap()
    {
        GameObject root = new GameObject("MainMenuCanvas", typeof(RectTransform), typeof(Canvas));
        // Inactive while it is wired, for the same reason as the play scene's root.
        root.SetActive(false);
        WorldController world = Child<WorldController>(root, "World");
        WorldIconController icon = Filled<WorldIconController>(world.gameObject, "Forest");
        icon.prefabStageManager = Resources.Load<StageManager>("Prefabs/UI/StoryMap/Area_Forest");
        icon.button.onClick.AddListener(icon.OnClick);
        world.ListArea = new List<WorldIconController> { icon };
        AreaController area = Filled<AreaController>(root, "Area");
        area.detail = Filled<AreaDetailController>(area.gameObject, "Detail");
        area.detail.listImageReward = new List<Image>();
        area.detail.buttonPlay.onClick.AddListener(area.OnClickButtonPlay);
        area.map = Filled<AreaMapController>(area.gameObject, "Map");
        world.areaMapController = area;
        // Activated only once the world, its icon and the area are linked.
        root.SetActive(true);
        return world;
    }

    // Signs in with an account and starts a story stage as a player does: the forest on the world map, a tap on its
    // first stage, then Play; the game starts the game on the server and opens the GamePlay scene.
    static PlayScene StartStoryStage()
    {
        Input.SetTouches();
        GameSession.SignInWithAccount();
        // The last cleared stage is set to 1 before the map is built. The area then opens on
        // Forest 2, and the tap on the first stage switches the detail to Forest 1.
        DataManager.Instance.storyModeData.lastClearedStageId = 1;
        WorldController world = BuildStoryMap();
        AreaController area = world.areaMapController;
        // Taps the forest's icon. Run then waits up to 3 seconds for the area's show action to
        // reach its Run state.
        GameSession.Tap(world.ListArea[0].button);
        Assert.True(GameSession.Run(() => area.actionShow != null && area.actionShow.state == AreaController.ActionShow.State.Run, 3f), "the area did not open");
        Assert.Equal("Forest 2", area.detail.textTitle.text);
        // The stage toggle is clicked with a pointer event on the current EventSystem, the same
        // way a real tap on it would arrive.
        area.map.stage.listStage[0].toggle.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
        Assert.True(GameSession.Run(() => area.detail.textTitle.text == "Forest 1", 1f), "the stage's detail was not shown");
        Assert.Equal("1", area.detail.textEnergy.text);
        Assert.Equal("3 times left\n(3 times a day)", area.detail.textTimesLeft.text);

        // Without stamina the stage does not start: the game says so.
        int stamina = DataManager.Instance.playerData.staminaInfo.stamina;
        // Only the client's stamina drops to 0 while the server's stays as it was, so the refusal
        // comes from the client. The server then has no game id.
        DataManager.Instance.playerData.staminaInfo.stamina = 0;
        GameSession.Tap(area.detail.buttonPlay);
        Assert.True(GameSession.Run(() => Messages().Count > 0, 2f));
        Assert.Contains("Not enough stamina!", Messages());
        Assert.Null(GameSession.Player.gameId);
        // The popups are destroyed so that later calls to Messages() see only new ones.
        Object.FindObjectsOfType<PopupMessageController>().ToList().ForEach(m => Object.Destroy(m.gameObject));
        DataManager.Instance.playerData.staminaInfo.stamina = stamina;

        // The server's stamina is read before Play, so the spending of GameApi.StaminaPerGame can
        // be checked on both the server and the client.
        int serverStamina = GameSession.Player.Stamina;
        PlayScene scene = LoadPlay(() =>
        {
            // BringChestAndBoss runs inside the open action, before the tap, so its setup is in
            // place when the stage loads.
            WaveTests.BringChestAndBoss();
            GameSession.Tap(area.detail.buttonPlay);
        });
        // A stage whose boss comes after its first wave; its magic chest is put off (the waves test has it), so the
        // first monster is the wave's.
        scene.manager.waveManager.timeToSummonWaveMagicChest = new RandomValue(600, 600);
        // The server and DataManager hold the same game id, and both staminas dropped by
        // GameApi.StaminaPerGame.
        Assert.NotNull(GameSession.Player.gameId);
        Assert.Equal(GameSession.Player.gameId, DataManager.Instance.gameId);
        Assert.Equal(serverStamina - GameApi.StaminaPerGame, GameSession.Player.Stamina);
        Assert.Equal(stamina - GameApi.StaminaPerGame, DataManager.Instance.playerData.staminaInfo.stamina);
        Assert.Equal(1, DataManager.selectedStageId);
        return scene;
    }

    // Does what opens the GamePlay scene; the host builds the scene's objects when it loads.
    internal static PlayScene LoadPlay(System.Action open)
    {
        PlayScene scene = null;
        // The handler ignores other scenes. For GamePlay it builds the objects and activates the
        // root, which lets their Awake and Start run.
        UnityEngine.Events.UnityAction<Scene, LoadSceneMode> build = (s, mode) =>
        {
            if (s.name != "GamePlay") return;
            scene = BuildPlayScene<GamePlayManager>(s.name);
            scene.root.SetActive(true);
        };
        // Subscribed before open runs, so the handler is in place whenever the load raises
        // sceneLoaded.
        SceneManager.sceneLoaded += build;
        try
        {
            open();
            // Waits until the objects exist and the manager's canShowScene is true, so every
            // caller begins with a scene that has started.
            Assert.True(GameSession.Run(() => scene != null && scene.manager.canShowScene), "the GamePlay scene did not start");
        }
        finally
        {
            // Removed in finally, so even a failed assertion leaves no handler behind that would
            // build objects into a later GamePlay load.
            SceneManager.sceneLoaded -= build;
        }
        return scene;
    }

    static void Touch(TouchPhase phase, Vector2 position)
    {
        // Every call uses the same finger, id 0, so a Began call and the Moved calls after it read
        // as one drag.
        Input.SetTouches(new UnityEngine.Touch { fingerId = 0, phase = phase, position = position });
    }

    // Drags the finger up and down through where the monsters come, under a monster or the boss, until the mount has died.
    static bool FlyIntoMonsters(PlayScene scene)
    {
        Vector2 finger = new Vector2(200, 300);
        Touch(TouchPhase.Began, finger);
        GameSession.Step(0.05f);
        // step is the vertical finger move per frame, in screen units. It flips sign at the bounds
        // below, so the finger sweeps up and down.
        float step = 25;
        return GameSession.Run(() =>
        {
            // The run ends once the mount is waiting for a revive or has died. Otherwise the
            // lambda returns false and Run calls it again next frame, for up to 30 seconds.
            if (scene.Mount.currentState == IMountController.State.waitToRevive || scene.Mount.currentState == IMountController.State.die) return true;
            // top is where the upward sweep turns back: 2.2 when no enemy is found, or else the
            // enemy's height, so the mount climbs into the enemy.
            float y = scene.Mount.transform.position.y, top = 2.2f;
            // The first active monster is taken if there is one, and otherwise the active Boss04.
            Component enemy = (Component)scene.Monsters().FirstOrDefault() ?? WaveTests.Active<Boss04Controller>("Boss04");
            if (enemy != null)
            {
                // The finger moves sideways by 125 times the x gap, clamped to 10 either way. An
                // enemy 0.04 to the mount's right moves the finger 5; one a whole unit away moves
                // it by the cap of 10.
                finger.x += Mathf.Clamp((enemy.transform.position.x - scene.Mount.transform.position.x) * 125, -10, 10);
                top = enemy.transform.position.y;
            }
            // At or above top the sweep turns down, and at or below 0 it turns up. Between the two
            // it keeps its direction.
            if (y >= top) step = -25;
            else if (y <= 0f) step = 25;
            finger.y += step;
            Touch(TouchPhase.Moved, finger);
            return false;
        }, 30f);
    }

    // Drags the finger sideways, as a player steers, keeping the mount under the target until done.
    static bool SteerUnder(PlayScene scene, Transform target, System.Func<bool> done, float seconds)
    {
        Vector2 finger = new Vector2(200, 300);
        Touch(TouchPhase.Began, finger);
        return GameSession.Run(() =>
        {
            // The same clamped step as in FlyIntoMonsters, aimed at the target's x.
            finger.x += Mathf.Clamp((target.position.x - scene.Mount.transform.position.x) * 125, -10, 10);
            Touch(TouchPhase.Moved, finger);
            // done is checked after each move, and Run returns true the first time it holds within
            // the given seconds.
            return done();
        }, seconds);
    }

    static List<string> Toasts()
    {
        // The text of every toast in the scene, used to check what the game reports.
        return Object.FindObjectsOfType<PopupToastController>().Select(t => t.txtMessage.text).ToList();
    }

    /// <summary>
    /// Plays a story stage from the map to the game over: shooting, the first kill and its gold,
    /// the boss and the next stage, pause and resume, a free revive, a refused paid revive, and the
    /// score and gold posted to the server.
    /// </summary>
    [Fact]
    public void StoryStage_MountShootsMonsterDropCollectedAndScorePosted()
    {
        PlayScene scene = StartStoryStage();
        // The server player gets 5 diamonds, fewer than the 10 the second revive asks for below.
        GameSession.Player.diamond = 5;
        Assert.True(GameSession.Run(() => scene.Mount.canTouch));
        Touch(TouchPhase.Began, new Vector2(200, 300));
        // A single Began touch followed by a tenth of a second puts the mount into its fly state.
        GameSession.Step(0.1f);
        Assert.Equal(IMountController.State.fly, scene.Mount.currentState);

        // The Quadevia's gun shoots particles. Before the monsters come, the gun held, each flies up within its range
        // and dies at the end of its lifetime, having hit nothing.
        GunParticleController gun = Assert.IsType<GunParticleController>(scene.Mount.gunController);
        // The first gun's particle system, whose particles are followed below.
        ParticleSystem shots = gun.guns[0].gunDetail;
        List<IBulletInfo> hits = new List<IBulletInfo>();
        // Every hit on an enemy is recorded, together with the bullet info that caused it.
        scene.manager.callbackManager.callbackHitEnemy += (kind, enemy, bullet) => hits.Add(bullet);
        Assert.True(GameSession.Run(() => shots.particleCount > 0, 1f), "the gun did not shoot");
        // Shooting pauses so the particles already in flight can be followed to their end.
        gun.PauseShot();
        // Stepped to a quarter second before their lifetime ends, the particles are still alive,
        // and their count sizes the array.
        GameSession.Step(shots.startLifetime - 0.25f);
        ParticleSystem.Particle[] flying = new ParticleSystem.Particle[shots.particleCount];
        Assert.NotEmpty(flying);
        shots.GetParticles(flying);
        // The height of each live particle above the gun lies between 0 and the gun's current
        // range.
        Assert.All(flying, p => Assert.InRange(p.position.y - shots.transform.position.y, 0f, gun.currentRangeShot));
        // 0.3 more seconds takes them past their lifetime, so none remain and the hit list is
        // still empty.
        GameSession.Step(0.3f);
        Assert.Equal(0, shots.particleCount);
        Assert.Empty(hits);
        gun.ResumeShot();

        Assert.True(GameSession.Run(() => scene.Monsters().Count > 0, 10f), "no monster came");
        IMonsterController monster = scene.Monsters()[0];
        float maxHp = monster.maxHp;
        Assert.True(GameSession.Run(() => monster.hp < maxHp, 5f), "the monster was not hit");
        // One particle of the fire gun met the wood monster (IEnemyController.OnParticleCollision, with the gun's
        // bullet info): the gun's damage, 30% more by element, 70%-130% roll.
        Assert.NotEmpty(hits);
        Assert.All(hits, h => Assert.Same(gun.guns[0].bulletInfo, h));
        // The expected hit is the attack power times 1.3 for fire against wood, then the 70% to
        // 130% roll, widened to whole numbers. With an attack of 20, the base is 26 and the hp
        // lost must lie between 18 and 34.
        float damage = DataManager.Instance.mountData.currentMountDetail.currentAtkPower * 1.3f;
        Assert.InRange(maxHp - monster.hp, Mathf.Floor(damage * 0.7f), Mathf.Ceil(damage * 1.3f));
        // The first monster's death and its gold pickup are each waited for, up to 10 seconds
        // apiece.
        Assert.True(GameSession.Run(() => scene.Collected.numEnemiesKilled == 1, 10f), "the monster did not die");
        Assert.True(GameSession.Run(() => scene.Collected.gold > 0, 10f), "the gold was not collected");
        Assert.Equal("10", scene.txtGold.text);
        Assert.True(scene.Collected.score > 0);
        // The score text shows the collected score exactly.
        Assert.Equal(scene.Collected.score.ToString(), scene.txtScore.text);

        // The boss comes after the first wave; steered under it, the mount shoots it down and flies through the cloud
        // to the next stage, where monsters come again.
        Boss04Controller boss = null;
        // The assignment inside the predicate keeps the boss it found, for the steering below.
        Assert.True(GameSession.Run(() => (boss = WaveTests.Active<Boss04Controller>("Boss04")) != null, 20f), "no boss came");
        // The mount is kept under the boss for up to 40 seconds, until the boss kill count reaches
        // 1.
        Assert.True(SteerUnder(scene, boss.transform, () => scene.Collected.numBossesKilled == 1, 40f), "the boss was not shot down");
        CloudController cloud = scene.manager.cloudController;
        Assert.True(GameSession.Run(() => cloud != null && cloud.gameObject.activeSelf, 5f), "no cloud after the boss");
        Assert.True(GameSession.Run(() => scene.Monsters().Count > 0, 20f), "no monster came after the boss");
        // indexStage 1 is the second stage. By the time its monsters arrive, the cloud has turned
        // off again.
        Assert.Equal(1, scene.manager.waveManager.indexStage);
        Assert.False(cloud.gameObject.activeSelf);

        // Pause, resume, then pause and quit: the game is over and the score earned is posted.
        GameSession.Tap(scene.btnPause);
        // A tap on pause sets the pause sub-state, shows the pause panel at full alpha and stops
        // time at scale 0. A tap on resume hides the panel at once.
        Assert.Equal(GamePlayManager.SubState.pause, scene.manager.currentSubState);
        Assert.Equal(1f, scene.manager.panelPause.myCanvasGroup.alpha);
        Assert.Equal(0f, TimeScaleManager.timeScale);
        GameSession.Tap(scene.btnResume);
        Assert.Equal(0f, scene.manager.panelPause.myCanvasGroup.alpha);
        // After resume the time scale climbs back, and Run waits up to 3 seconds for it to reach
        // 1.
        Assert.True(GameSession.Run(() => TimeScaleManager.timeScale >= 1f, 3f));
        // The server's gold before the game ends, to check that the game's gold is added to it.
        int goldBefore = GameSession.Player.gold;

        // Flown into the monsters the mount loses its hp and dies: the first revive is free.
        Assert.True(FlyIntoMonsters(scene), "the mount did not die " + scene.Mount.hp);
        Assert.True(GameSession.Run(() => scene.panelRevive.gameObject.activeSelf, 2f), "no revive panel");
        Assert.Equal(IMountController.State.waitToRevive, scene.Mount.currentState);
        // The first revive's cost text shows the localized term for free.
        Assert.Equal(I2.Loc.LocalizationManager.GetTermTranslation("UI/Free"), scene.panelRevive.text_DiamondsNeedToRevive.text);
        // The tap waits until the panel's group takes raycasts, so it is not sent while the panel
        // is still appearing.
        Assert.True(GameSession.Run(() => scene.panelRevive.myCanvasGroup.blocksRaycasts, 2f));
        GameSession.Tap(scene.panelRevive.btn_ReviveByDiamond);
        Assert.True(GameSession.Run(() => !scene.panelRevive.gameObject.activeSelf, 5f));
        // The server counts one revive, and the mount comes back flying with 1 hp.
        Assert.Equal(1, GameSession.Player.revives);
        Assert.True(GameSession.Run(() => scene.Mount.currentState == IMountController.State.fly, 5f));
        Assert.Equal(1f, scene.Mount.hp);

        // The next revive costs diamonds: with too few (5 left on the server) the game says so and the mount stays down.
        Assert.True(FlyIntoMonsters(scene), "the mount did not die again");
        Assert.True(GameSession.Run(() => scene.panelRevive.gameObject.activeSelf, 2f));
        Assert.True(GameSession.Run(() => scene.panelRevive.myCanvasGroup.blocksRaycasts, 2f));
        // The second revive asks for 10 diamonds and shows the player's 5.
        Assert.Equal("10", scene.panelRevive.text_DiamondsNeedToRevive.text);
        Assert.Equal("5", scene.panelRevive.text_MyDiamonds.text);
        GameSession.Tap(scene.panelRevive.btn_ReviveByDiamond);
        // The refusal appears as a toast with the localized not-enough-diamond term, and the
        // server's revive count stays at 1.
        Assert.Contains(I2.Loc.LocalizationManager.GetTermTranslation("GamePlay/ConsumableItem_NotEnoughDiamond"), Toasts());
        Assert.Equal(1, GameSession.Player.revives);
        GameSession.Tap(scene.btnReviveCancel);
        // Cancel puts the manager into endgame, and the game-over screen follows within 10
        // seconds.
        Assert.Equal(GamePlayManager.State.endgame, scene.manager.currentState);
        Assert.True(GameSession.Run(() => scene.gameOver.gameObject.activeSelf, 10f), "no game over screen");
        int score = scene.Collected.score;
        // The server's high score becomes this game's score, and its gold rises by the gold
        // collected.
        Assert.Equal(score, GameSession.Player.highScore);
        Assert.Equal(goldBefore + scene.Collected.gold, GameSession.Player.gold);
        Assert.True(GameSession.Run(() => scene.gameOver.panelResult.textNewBest.text == score.ToString(), 10f));
        // The new-best text shows the score, and the server's game id is cleared at the end.
        Assert.Null(GameSession.Player.gameId);
    }

    // The account's team pet flies beside the mount, following it, and its gun's bullets hit the monsters.
    [Fact]
    public void Pet_FightsBesideTheMount()
    {
        PetState pet = null;
        // The account gets a new pet of type Pet_01 in the left slot, before the second sign-in.
        PlayScene scene = StartPlay(p => { pet = Rewards.NewPet(p); pet.petType = (int)IPetInfo.PetType.Pet_01; p.petOnLeftId = pet.id; });
        Assert.Equal(pet.id, DataManager.Instance.petData.currentPetOnLeftDetail.id);
        // Exactly one pet controller exists; it is active and has the mount as its host.
        IPetController petController = Assert.Single(scene.manager.playerManager.petControllers);
        Assert.True(petController.gameObject.activeInHierarchy);
        Assert.Equal(scene.Mount, petController.host);

        List<IBulletInfo> hits = new List<IBulletInfo>();
        // Only hits whose bullet was shot by the pet's own object count.
        scene.manager.callbackManager.callbackHitEnemy += (kind, enemy, bullet) => { if (bullet.whoShot == petController.gameObject) hits.Add(bullet); };
        Assert.True(GameSession.Run(() => scene.Mount.canTouch));
        Vector2 finger = new Vector2(360, 300);
        Touch(TouchPhase.Began, finger);
        IMonsterController monster = SummonMonster(scene);
        // The finger drags the mount until the pet, following it, flies under the monster.
        Assert.True(GameSession.Run(() =>
        {
            // Steers by the pet's x, not the mount's, because the pet flies at the mount's side.
            float dx = monster.transform.position.x - petController.transform.position.x;
            finger.x += Mathf.Clamp(dx * 125, -10, 10);
            Touch(TouchPhase.Moved, finger);
            return hits.Count > 0;
        }, 10f), "no bullet of the pet hit the monster");
        // The pet stays within one unit of the mount's left pet slot.
        Assert.InRange(Vector3.Distance(petController.transform.position, scene.Mount.slotPetOnLeft.transform.position), 0f, 1f);
        // The pet's bullet carries a basic damage of 10 and the water element.
        Assert.Equal(10f, hits[0].valueDetail.damageBasic);
        Assert.Equal(ICharacterController.Element.water, hits[0].valueDetail.element);
    }

    /// <summary>
    /// Buys potions before the flight, checks that they appear as used and on the skill button,
    /// spends one on the active skill, and compares the client's and server's gold after the game
    /// over.
    /// </summary>
    [Fact]
    public void ConsumableItems_BoughtBeforeTheFlightAreUsedInPlay()
    {
        PlayScene scene = StartPlay();
        ConsumableItemPanelInGameController panel = scene.manager.consumableItemPanel;
        // items[0] is the special skill potion, because of the order in which the items were
        // built.
        ConsumableItemInGameController potion = panel.items[0];
        int gold = DataManager.Instance.playerData.gold;
        // Before the first touch the game is in the buy state, with the panel open showing the
        // client's gold and a quantity of 0.
        Assert.Equal(GamePlayManager.State.buyConsumableItem, scene.manager.currentState);
        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal(gold.ToString(), panel.txtGoldInfo.text);
        Assert.Equal("0", potion.txtQuantity.text);

        // 500 gold each: the player's 1000 buy two; the third is the mistake the panel names.
        GameSession.Tap(potion.btnBuy);
        GameSession.Tap(potion.btnBuy);
        // After two taps, 1000 gold has left DataManager and the panel's gold text shows the new
        // amount.
        Assert.Equal("2", potion.txtQuantity.text);
        Assert.Equal(gold - 1000, DataManager.Instance.playerData.gold);
        Assert.Equal((gold - 1000).ToString(), panel.txtGoldInfo.text);
        GameSession.Tap(potion.btnBuy);
        // The third tap is refused with a toast, and the quantity stays at 2.
        Assert.Contains(I2.Loc.LocalizationManager.GetTermTranslation("GamePlay/ConsumableItem_NotEnoughGold"), Toasts());
        Assert.Equal("2", potion.txtQuantity.text);

        // The first touch closes the panel: the potions fill the skill button, and the game counts them as used.
        Assert.True(GameSession.Run(() => scene.Mount.canTouch));
        Touch(TouchPhase.Began, new Vector2(200, 300));
        // The first touch moves the manager into play within 3 seconds and closes the panel.
        Assert.True(GameSession.Run(() => scene.manager.currentState == GamePlayManager.State.play, 3f));
        Assert.False(panel.gameObject.activeSelf);
        Assert.Equal("2", scene.manager.btnSkill.txtQuantity.text);
        // The used list holds one entry for the potion type, with a quantity of 2.
        ConsumableItemDetail used = scene.Collected.listConsumableItemUseInGame.Find(c => c.type == ConsumableItemInfo.Type.SpecialSkillPotion);
        Assert.Equal(2, used.quantity);

        // A potion spent on the mount's active skill once the mana is full: the claw strikes the monster in view with
        // the skill's damage (fire against wood, 30% more), the background dimmed and the aura shown while it lasts.
        ButtonSkillController skill = scene.manager.btnSkill;
        QuadeviaSkillDetailWithAura claw = scene.Mount.skillLauncher.blazingClaw;
        // Tapped before the mana is full, the skill button spends nothing: the quantity stays at
        // 2.
        GameSession.Tap(skill.myButton);
        Assert.Equal("2", skill.txtQuantity.text);
        Assert.True(GameSession.Run(() => skill.myButton.interactable, 12f), "the mana did not fill");
        // The mount flies aside, so that its gun spares the monster that comes for the skill.
        Touch(TouchPhase.Moved, new Vector2(450, 300));
        GameSession.Step(0.1f);
        IMonsterController monster = SummonMonster(scene);
        List<IBulletInfo> hits = new List<IBulletInfo>();
        // Only hits from the claw's own controller object are recorded.
        scene.manager.callbackManager.callbackHitEnemy += (kind, enemy, bullet) => { if (bullet.whichGun == claw.controller.gameObject) hits.Add(bullet); };
        // This tap, with full mana, launches the skill and spends one potion.
        GameSession.Tap(skill.myButton);
        // One left, and one more for each special skill item that the wave leader dropped and the mount picked up meanwhile.
        Assert.Equal((1 + scene.Collected.specialSkillCollectedCount).ToString(), skill.txtQuantity.text);
        Assert.Equal(IMountController.State.skill, scene.Mount.currentState);
        Assert.True(claw.aura.activeSelf);
        Assert.True(scene.manager.backgroundManager.dimMask.gameObject.activeSelf);
        Assert.True(GameSession.Run(() => hits.Count > 0, 2f), "the skill did not hit the monster");
        // The skill's damage is the main value of the first active skill at level 1. With fire
        // against wood and the roll, a value of 100 gives a total between 91 and 169.
        float damage = DataManager.Instance.mountData.currentMountDetail.activeSkills[0].myInfo.GetMainValueDetail(1).value;
        Assert.Equal(damage, hits[0].valueDetail.damageBasic);
        Assert.InRange(((BulletInfo)hits[0]).GetTotalDamage(monster.element), Mathf.Floor(damage * 1.3f * 0.7f), Mathf.Ceil(damage * 1.3f * 1.3f));
        // Within 2 seconds the mount is flying again, the aura has gone and the button is no
        // longer interactable.
        Assert.True(GameSession.Run(() => scene.Mount.currentState == IMountController.State.fly, 2f));
        Assert.False(claw.aura.activeSelf);
        Assert.False(skill.myButton.interactable);

        // The game over posts the potions used; bought in play, beyond the player's stock, they are charged on the
        // server too, so it keeps the gold the client has.
        GameSession.Tap(scene.btnPause);
        // Quitting from the pause panel ends the game.
        GameSession.Tap(scene.btnQuit);
        Assert.True(GameSession.Run(() => scene.gameOver.gameObject.activeSelf, 10f), "no game over screen");
        Assert.Equal(DataManager.Instance.playerData.gold, GameSession.Player.gold);
    }

    // Drops are collected on the way: an egg in front of the mount (as a monster's drop comes, through the item manager),
    // which the game over posts into the player's egg store (on the server and in DataManager), and the power-ups that
    // the wave leader drops after each wave, the mount steered to them until each of the four has been collected and
    // has taken effect.
    [Fact]
    public void Drops_EggAndPowerUpsOfTheWaveLeaderCollected()
    {
        PlayScene scene = StartPlay(p => { PetState pet = Rewards.NewPet(p); pet.petType = (int)IPetInfo.PetType.Pet_01; p.petOnLeftId = pet.id; });
        // Before the first touch the game has not begun.
        Assert.True(GameSession.Run(() => scene.Mount.canTouch));
        // The server's count of new eggs and DataManager's egg store count are taken first, so
        // each can be checked to rise by exactly one.
        int eggs = GameSession.Player.eggs.Count(e => e.status == GameServerStandIn.EggStatus.NewEgg);
        int storeEggs = DataManager.Instance.inventoryData.eggStoreData.numberOfEgg;
        GameObject egg = Resources.Load<GameObject>("Prefabs/Gameplay/Items/Egg");
        // The egg is made at the mount's own position with no velocity, so the mount picks it up
        // without moving.
        scene.manager.itemManager.CreateItem(egg, scene.Mount.transform.position, Vector3.zero);
        Assert.True(GameSession.Run(() => scene.Collected.numberOfEgg == 1, 3f), "the egg was not collected");

        IMountController mount = scene.Mount;
        GunParticleController gun = Assert.IsType<GunParticleController>(mount.gunController);
        Pet03Controller pet1 = Assert.IsType<Pet03Controller>(Assert.Single(scene.manager.playerManager.petControllers));
        MountDetail detail = DataManager.Instance.mountData.currentMountDetail;
        // The levels and the damage before any power-up, kept to check the team level-up against.
        int mountLevel = mount.currentLvOfMount, petLevel = pet1.currentLevel, petBulletLevel = pet1.gunController.currentLevelOfBullet;
        float damage = gun.currentDamageOfBullet;
        CollectionInfo got = scene.Collected;
        // Maps each power-up kind to the CollectionInfo counter it raises.
        Dictionary<PowerUpController.TypePowerUp, System.Func<int>> collected = new Dictionary<PowerUpController.TypePowerUp, System.Func<int>>
        {
            { PowerUpController.TypePowerUp.SuperShot, () => got.dualShotCollectedCount },
            { PowerUpController.TypePowerUp.DoubleScore, () => got.doubleScoreCollectedCount },
            { PowerUpController.TypePowerUp.TeamLevelUp, () => got.teamPowerUpCollectedCount },
            { PowerUpController.TypePowerUp.QuadeviaSpecialSkill, () => got.specialSkillCollectedCount }
        };
        HashSet<PowerUpController.TypePowerUp> seen = new HashSet<PowerUpController.TypePowerUp>();
        // fresh holds for a kind that has been collected at least once but not yet handled by the
        // loop below.
        System.Func<PowerUpController.TypePowerUp, bool> fresh = t => !seen.Contains(t) && collected[t]() > 0;
        bool superShotEnded = false;
        Vector2 finger = new Vector2(360, 300);
        Touch(TouchPhase.Began, finger);
        // The loop runs until all four kinds have been handled and the super shot has also run
        // out.
        while (seen.Count < 4 || !superShotEnded)
        {
            // The finger keeps the mount low, away from the monsters, and steers it under the lowest power-up of a kind not
            // collected yet; while the super shot lasts, to the side away from the next super shot; or else under a monster
            // to shoot it.
            Assert.True(GameSession.Run(() =>
            {
                // Collectable power-ups, lowest first, so the mount goes for the nearest falling
                // one.
                List<PowerUpController> falling = scene.manager.powerUpContainer.listPowerUp.Where(p => p.canBeCollected).OrderBy(p => p.transform.position.y).ToList();
                PowerUpController next = falling.FirstOrDefault(p => !seen.Contains(p.typePowerUp));
                PowerUpController superShot = falling.FirstOrDefault(p => p.typePowerUp == PowerUpController.TypePowerUp.SuperShot);
                Component monster = (Component)scene.Monsters().FirstOrDefault();
                float x = mount.transform.position.x;
                if (next != null) x = next.transform.position.x;
                else if (mount.isUsingSuperGun) x = superShot == null ? x : superShot.transform.position.x > 0 ? -2.2f : 2.2f;
                else if (monster != null) x = monster.transform.position.x;
                // The finger moves toward the chosen x and toward a height of -3, each axis
                // clamped to 10 per frame. A mount at y -2 makes the y term -125, which is clamped
                // to -10.
                finger += new Vector2(Mathf.Clamp((x - mount.transform.position.x) * 125, -10, 10), Mathf.Clamp((-3 - mount.transform.position.y) * 125, -10, 10));
                Touch(TouchPhase.Moved, finger);
                // The wait ends when some kind becomes fresh, or when a super shot seen earlier
                // has ended.
                return collected.Keys.Any(fresh) || (seen.Contains(PowerUpController.TypePowerUp.SuperShot) && !superShotEnded && !mount.isUsingSuperGun);
            }, 60f), "no power-up of a new kind was collected, nor did the super shot end");

            // The super shot fires the gun's second stream beside the first, and in its time goes back to one.
            if (fresh(PowerUpController.TypePowerUp.SuperShot))
            {
                seen.Add(PowerUpController.TypePowerUp.SuperShot);
                Assert.True(mount.isUsingSuperGun);
                Assert.Equal(2, gun.numGunActive);
                // Both gun streams must have live particles within a second.
                Assert.True(GameSession.Run(() => gun.guns[0].gunDetail.particleCount > 0 && gun.guns[1].gunDetail.particleCount > 0, 1f), "the super shot did not fire two streams");
            }
            else if (seen.Contains(PowerUpController.TypePowerUp.SuperShot) && !superShotEnded && !mount.isUsingSuperGun)
            {
                // Flagged once, so the end of the super shot is checked only a single time.
                superShotEnded = true;
                Assert.Equal(1, gun.numGunActive);
            }
            // The double score: a gold picked up meanwhile scores twice its 5 points (picked up again where a monster killed
            // or a power-up collected meanwhile scored too).
            if (fresh(PowerUpController.TypePowerUp.DoubleScore))
            {
                seen.Add(PowerUpController.TypePowerUp.DoubleScore);
                // others counts every event besides gold that adds score: kills and every power-up
                // pickup.
                System.Func<int> others = () => got.numEnemiesKilled + collected.Values.Sum(c => c());
                int score, gold, before;
                // A gold item is dropped just above the mount and picked up. If a kill or a
                // power-up came in during the wait, others changes and the attempt repeats, since
                // that extra score would spoil the comparison.
                do
                {
                    score = got.score;
                    gold = got.gold;
                    before = others();
                    scene.manager.itemManager.CreateItem(Resources.Load<GameObject>("Prefabs/Gameplay/Items/Gold_10"), mount.transform.position + Vector3.up, Vector3.zero);
                    Assert.True(GameSession.Run(() => got.gold >= gold + 10, 3f), "the gold was not collected");
                } while (others() != before);
                Assert.True(mount.isUsingDoubleScore);
                // With double score, the score gained equals the gold gained: one Gold_10 pickup
                // raises gold by 10 and score by 10.
                Assert.Equal(got.gold - gold, got.score - score);
            }
            // The team level-up: a level more in flight for the mount, its gun's damage with it, and for the pet.
            if (fresh(PowerUpController.TypePowerUp.TeamLevelUp))
            {
                seen.Add(PowerUpController.TypePowerUp.TeamLevelUp);
                // levels is the number of team level-ups collected so far, which can be more than
                // one.
                int levels = collected[PowerUpController.TypePowerUp.TeamLevelUp]();
                Assert.Equal(mountLevel + levels, mount.currentLvOfMount);
                // The gun's basic damage must equal MountData's attack power for the mount's new
                // level and its evolution level.
                Assert.Equal(MountData.GetAtkPowerOfMountAtLevel(detail, mount.currentLvOfMount, detail.levelEvolution), gun.basicDamage);
                Assert.True(gun.currentDamageOfBullet > damage);
                Assert.Equal(petLevel + levels, pet1.currentLevel);
                Assert.Equal(petBulletLevel + levels, pet1.gunController.currentLevelOfBullet);
            }
            // The special skill item: a charge of the skill button.
            if (fresh(PowerUpController.TypePowerUp.QuadeviaSpecialSkill))
            {
                seen.Add(PowerUpController.TypePowerUp.QuadeviaSpecialSkill);
                // The button's potion total and its text both equal the special skill items
                // collected, since this test bought no potions.
                Assert.Equal((int)got.specialSkillCollectedCount, scene.manager.btnSkill.totalQuantitySpecialSkillPotion);
                Assert.Equal(got.specialSkillCollectedCount.ToString(), scene.manager.btnSkill.txtQuantity.text);
            }
        }

        GameSession.Tap(scene.btnPause);
        GameSession.Tap(scene.btnQuit);
        Assert.True(GameSession.Run(() => scene.gameOver.gameObject.activeSelf, 10f), "no game over screen");
        // The game over adds one new egg on the server and one to the DataManager store.
        Assert.Equal(eggs + 1, GameSession.Player.eggs.Count(e => e.status == GameServerStandIn.EggStatus.NewEgg));
        Assert.Equal(storeEggs + 1, DataManager.Instance.inventoryData.eggStoreData.numberOfEgg);
    }

    // A monster of the stage's wave, summoned as a wave leader does it, standing still in view.
    static IMonsterController SummonMonster(PlayScene scene)
    {
        WaveController wave = Resources.Load<WaveController>("Prefabs/Gameplay/Waves/Wave_Monster01");
        // Spawned from the Waves pool using the prefab's transform.
        WaveController spawned = PoolManager.Pools["Waves"].Spawn(wave.transform).GetComponent<WaveController>();
        bool installed = false;
        // Install runs as a coroutine on the manager, and the flag turns true once InstallMe has
        // finished.
        scene.manager.StartCoroutine(Install(spawned, () => installed = true));
        Assert.True(GameSession.Run(() => installed, 2f));
        spawned.Run();
        IMonsterController monster = null;
        // The first monster that can take damage; the assignment inside the predicate keeps it.
        Assert.True(GameSession.Run(() => (monster = scene.Monsters().FirstOrDefault(m => m.canBeDamaged)) != null, 2f));
        // It comes in along its move path and stands at the path's end.
        Vector3 end = ((MonsterWithCustomPathController)monster).movePath.waypoints.Last().position;
        // Unity's Vector3 equality allows only a tiny tolerance, so the monster must actually
        // reach the end of its path within 3 seconds.
        Assert.True(GameSession.Run(() => monster.transform.position == end, 3f), "the monster did not come to its place");
        return monster;
    }

    static System.Collections.IEnumerator Install(WaveController wave, System.Action done)
    {
        yield return wave.InstallMe(1, 0);
        done();
    }

    // One bullet of a pet's gun, its values set, flying into the monster.
    static void Shoot(IMonsterController monster, System.Action<BulletValueDetail> set)
    {
        GameObject prefab = Resources.Load<GameObject>("Prefabs/Gameplay/Bullets/Bullet_Pet_01");
        // Spawned from the player bullet pool at the monster's own position, so it meets the
        // monster at once.
        Transform bullet = PoolManager.Pools["BulletsOfPlayer"].Spawn(prefab.transform, monster.transform.position, Quaternion.identity);
        BulletInfo info = bullet.GetComponent<BulletInfo>();
        // A fresh value detail with its own knock-back info, so a setter that leaves knock-back
        // alone gets an empty one rather than null. No value from an earlier use of the pooled
        // bullet carries over.
        info.valueDetail = new BulletValueDetail { knockBackInfo = new KnockBackInfo() };
        set(info.valueDetail);
        // A tenth of a second lets the hit land before the caller checks hp.
        GameSession.Step(0.1f);
    }

    /// <summary>
    /// Checks the gun's starting values against its gun info, then the element and critical rules,
    /// using armored hits of known size.
    /// </summary>
    [Fact]
    public void DamageRules_ElementsCriticalHitsAndTheGunsOwnValues()
    {
        PlayScene scene = StartPlay();
        // The mount's gun shoots by its gun info: its rate, its critical chance and no status effect it does not have.
        IGunController gun = scene.Mount.gunController;
        // A fresh mount's gun has all four status times at 0, and its bullet damage equals the
        // mount's attack power.
        GunInfo info = DataManager.Instance.mountData.currentMountDetail.myInfo.gunInfo;
        Assert.Equal(info.atkSpeed, gun.currentAttackSpeed);
        Assert.Equal(info.criticalChance, gun.currentCriticalChance);
        Assert.Equal(0f, gun.currentTimeFreezing);
        Assert.Equal(0f, gun.currentTimeSlow);
        Assert.Equal(0f, gun.currentTimePoison);
        Assert.Equal(0f, gun.currentTimeBurn);
        Assert.Equal(DataManager.Instance.mountData.currentMountDetail.currentAtkPower, gun.currentDamageOfBullet);

        // Armour-piercing damage has no random roll: fire beats wood by 30%, water loses to wood by 30%, the same element is even.
        IMonsterController monster = SummonMonster(scene);
        // The summoned monster is wood, which the element results below depend on.
        Assert.Equal(ICharacterController.Element.wood, monster.element);
        // With armor on, each shot below deals its armor-pierce value.
        monster.hasArmor = true;
        float hp = monster.hp;
        Shoot(monster, v => { v.element = ICharacterController.Element.fire; v.armorPierceDamage = 100; });
        Assert.Equal(hp - 130, monster.hp);
        // Traced: 100 fire on wood takes 130; then 100 water on wood takes 70, for 200 in all.
        Shoot(monster, v => { v.element = ICharacterController.Element.water; v.armorPierceDamage = 100; });
        Assert.Equal(hp - 200, monster.hp);
        monster.element = ICharacterController.Element.water;
        Shoot(monster, v => { v.element = ICharacterController.Element.water; v.armorPierceDamage = 10; v.criticalChance = 100; });
        // 10 water on a water monster with a 100% critical chance takes 20, so a full critical
        // chance doubles the hit, bringing the total to 220.
        Assert.Equal(hp - 220, monster.hp);
        // A critical chance of 200% hits three times as hard; the hit that takes the last hp kills.
        Shoot(monster, v => { v.element = ICharacterController.Element.unknown; v.armorPierceDamage = 30; v.criticalChance = 200; });
        // 30 tripled is 90. The test expects that to cover all the hp left after 220, and the
        // monster's hp stops at 0 rather than going below.
        Assert.Equal(0f, monster.hp);
        Assert.True(GameSession.Run(() => scene.Collected.numEnemiesKilled == 1, 2f));
    }

    /// <summary>
    /// Applies each status effect with a hand-made bullet and reads its result from the monster's
    /// speed, hp and position.
    /// </summary>
    [Fact]
    public void StatusEffects_FreezeSlowPoisonBurnAndKnockBack()
    {
        PlayScene scene = StartPlay();
        IMonsterController monster = SummonMonster(scene);
        monster.hasArmor = true;
        // Armor and the unknown element make each hit land its armor-pierce value with no element
        // factor, so the hp sums below come out exact.
        monster.element = ICharacterController.Element.unknown;
        SWS.splineMove move = monster.GetComponent<SWS.splineMove>();
        // The spline mover's speed before any effect serves as the reference.
        float speed = move.speed;

        // Slowed by half for a second, then back to its speed.
        Shoot(monster, v => { v.armorPierceDamage = 1; v.slowChance = 100; v.timeSlow = 1; v.percentSpeedSlow = 50; });
        // Half the original speed, compared to 3 decimal places, and back to full speed after 1.2
        // seconds.
        Assert.Equal(speed / 2, move.speed, 3);
        GameSession.Step(1.2f);
        Assert.Equal(speed, move.speed, 3);

        // Frozen still (the freezing chance counts as a share of the slow chance), then moving again.
        Shoot(monster, v => { v.armorPierceDamage = 1; v.slowChance = 100; v.timeSlow = 0.5f; v.percentSpeedSlow = 50; v.freezingChance = 100; v.timeFreezing = 0.5f; });
        // Frozen, the speed is exactly 0; after a second it is back to the original.
        Assert.Equal(0f, move.speed);
        GameSession.Step(1f);
        Assert.Equal(speed, move.speed, 3);

        // Poisoned: 10 hp each tenth of a second for half a second, then no more.
        float hp = monster.hp;
        Shoot(monster, v => { v.armorPierceDamage = 0; v.poisonChance = 100; v.timePoison = 0.5f; v.damagePoison = 10; });
        GameSession.Step(1f);
        // Five ticks of 10 make 50. The range of 40 to 60 allows one tick more or less at the
        // edges of the half second.
        Assert.InRange(hp - monster.hp, 40f, 60f);
        hp = monster.hp;
        GameSession.Step(0.5f);
        Assert.Equal(hp, monster.hp);

        // Burned monsters take 15% more from each hit, never more than 20% however many burns.
        Shoot(monster, v => { v.armorPierceDamage = 100; v.burnChance = 100; v.timeBurn = 2; v.percentDamageBonusWhenBurn = 15; });
        // A hit of 100 with a 15% burn bonus takes 115.
        Assert.Equal(hp - 115, monster.hp);
        Shoot(monster, v => { v.armorPierceDamage = 100; v.burnChance = 100; v.timeBurn = 2; v.percentDamageBonusWhenBurn = 15; });
        // On the second burned hit, two burns of 15% would make 30%, but the bonus is capped at
        // 20%, so the hit takes 120 for 235 in all.
        Assert.Equal(hp - 235, monster.hp);

        // Knocked back along the bullet's way.
        Vector3 at = monster.transform.position;
        Shoot(monster, v => { v.armorPierceDamage = 0; v.knockBackInfo = new KnockBackInfo { knockBackChance = 100, timeKnockBack = 0.2f, knockBackRange = 1 }; });
        GameSession.Step(0.5f);
        // Knocked 1 unit up in y, compared to 2 decimal places.
        Assert.Equal(at.y + 1, monster.transform.position.y, 2);
    }

    // ---- Endless mode ----

    class EndlessScreen
    {
        public EndlessModeDetailController controller;
        public LeaderboardPanelController league;
        public FriendLeaderboardPanelController friends;
    }

    static LeaderboardRowController BuildRowTemplate(GameObject parent)
    {
        // A filled leaderboard row, left inactive, serving as the row template for a board.
        LeaderboardRowController row = Filled<LeaderboardRowController>(parent, "RowTemplate");
        row.defaultAvatar = new Texture2D(2, 2);
        // rightArrow is made under the row's send-energy button, which Fill created.
        row.rightArrow = Child<Image>(row.btnSendEnergy.gameObject, "RightArrow").gameObject;
        row.gameObject.SetActive(false);
        return row;
    }

    internal static ScrollViewOptimizer BuildBoardScroll(GameObject parent, LeaderboardRowController row, UnityEngine.Events.UnityAction<RectTransform, int> onItemChange)
    {
        ScrollRect scroll = Child<ScrollRect>(parent, "ScrollView");
        ((RectTransform)scroll.transform).sizeDelta = new Vector2(600f, 3000f);
        scroll.content = Child<RectTransform>(scroll.gameObject, "Content");
        // The optimizer uses the row template as its item prefab, and the board's handler is added
        // to onItemChange.
        ScrollViewOptimizer optimizer = scroll.gameObject.AddComponent<ScrollViewOptimizer>();
        optimizer.scrollRect = scroll;
        optimizer.itemPrefab = (RectTransform)row.transform;
        optimizer.onItemChange.AddListener(onItemChange);
        return optimizer;
    }

    // The main menu's endless mode screen (the scene's part): its league and friend boards and the Play button.
    static EndlessScreen BuildEndlessScreen()
    {
        EndlessScreen screen = new EndlessScreen();
        GameObject root = new GameObject("MainMenuCanvas", typeof(RectTransform), typeof(Canvas));
        root.SetActive(false);
        EndlessModeDetailController c = Child<EndlessModeDetailController>(root, "EndlessModeDetail");
        screen.controller = c;
        GameObject go = c.gameObject;
        // imageBackground is added on the detail's own object before Fill runs, so Fill keeps it
        // instead of making a child.
        c.imageBackground = go.AddComponent<Image>();
        Fill(c);
        // Fill would have put this Animator on the detail's own object; it is replaced here by one
        // on a separate child, which is then left inactive.
        c.effectConsumeEnergy = Child<Animator>(go, "EffectConsumeEnergy");
        c.effectConsumeEnergy.gameObject.SetActive(false);
        c.consumeEnergySound = Resources.Load<AudioClip>("Sounds/UI/ConsumeEnergy");
        c.buttonPlay.onClick.AddListener(c.OnButtonPlayClick);
        c.toggleLeague.onValueChanged.AddListener(c.OnLeagueToggleValueChanged);
        c.toggleFriend.onValueChanged.AddListener(c.OnFriendToggleValueChanged);

        // Both boards go under panelContents, which Fill created above.
        LeaderboardPanelController league = Child<LeaderboardPanelController>(c.panelContents.gameObject, "League");
        // The row template is made under the canvas root, not inside the board.
        league.rowPrefab = BuildRowTemplate(root);
        league.scrollViewOptimizer = BuildBoardScroll(league.gameObject, league.rowPrefab, league.OnScrollRectItemChange);
        // rowContainer is the scroll view's content object.
        league.rowContainer = league.scrollViewOptimizer.scrollRect.content;
        league.clock = Child<ClockController>(league.gameObject, "Clock");
        league.clock.needle = Child<RectTransform>(league.clock.gameObject, "Needle");
        league.txtTimeLeft = Child<Text>(league.gameObject, "TxtTimeLeft");
        league.txtNoInternet = Child<Text>(league.gameObject, "TxtNoInternet");
        league.myLoadingView = Child<RectTransform>(league.gameObject, "LoadingView").gameObject;
        league.myLoadingIndicator = Child<RectTransform>(league.myLoadingView, "Indicator").gameObject;
        screen.league = c.leaderboardPanel = league;

        FriendLeaderboardPanelController friends = Child<FriendLeaderboardPanelController>(c.panelContents.gameObject, "Friends");
        GameObject f = friends.gameObject;
        friends.rowPrefab = BuildRowTemplate(root);
        friends.panelLeaderboard = Child<RectTransform>(f, "PanelLeaderboard").gameObject;
        friends.scrollViewOptimizer = BuildBoardScroll(friends.panelLeaderboard, friends.rowPrefab, friends.OnScrollRectItemChange);
        friends.rowContainer = friends.scrollViewOptimizer.scrollRect.content;
        friends.panelLoginWithFB = Child<RectTransform>(f, "PanelLoginWithFB").gameObject;
        friends.panelLoginWithFBXCT = Child<RectTransform>(f, "PanelLoginWithFBXCT").gameObject;
        friends.txtNoInternet = Child<Text>(f, "TxtNoInternet");
        friends.myLoadingView = Child<RectTransform>(f, "LoadingView").gameObject;
        friends.progressBar = Child<ProgressBarController>(f, "SocialEggBar");
        friends.progressBar.slider = Child<Slider>(friends.progressBar.gameObject, "Slider");
        friends.progressBar.txtProgress = Child<Text>(friends.progressBar.gameObject, "TxtProgress");
        friends.progressBarReachFullEffect = Child<RectTransform>(f, "FullEffect").gameObject;
        friends.socialEggContainer = Child<RectTransform>(f, "SocialEgg").gameObject;
        friends.socialEgg = Child<Image>(friends.socialEggContainer, "Egg");
        friends.socialEggReadyEffect = Child<Animator>(friends.socialEggContainer, "ReadyEffect");
        friends.expPiece = Child<Image>(root, "ExpPiece").gameObject;
        friends.expPiece.SetActive(false);
        screen.friends = c.friendLeaderboardPanel = friends;
        // The detail object is left inactive and the root active, so the detail stays off until
        // the test calls Show.
        go.SetActive(false);
        root.SetActive(true);
        return screen;
    }

    static LeaderboardRowController BoardRow(Component board, string name)
    {
        // GetComponentsInChildren without includeInactive skips inactive objects, so the hidden
        // template never matches. Among the rows shown, the first one whose normal row is on and
        // whose name text matches is returned, or null if there is none.
        return board.GetComponentsInChildren<LeaderboardRowController>().FirstOrDefault(r => r.normalRow.activeSelf && r.txtName.text == name);
    }

    static List<string> Messages()
    {
        return Object.FindObjectsOfType<PopupMessageController>().Select(m => m.txtMessage.text).ToList();
    }

    /// <summary>
    /// Loads the league board with a rival just above the player, checks a server-side stamina
    /// refusal, then plays a game that beats the rival and checks the new rank.
    /// </summary>
    [Fact]
    public void EndlessMode_BoardsPlayAndRankUp()
    {
        Input.SetTouches();
        GameSession.SignInWithAccount();
        // The rival is just above the player, both above the many players of other tests who have no score.
        Player rival = GameServer.Players.Create();
        // The rival is created directly on the server with a random name suffix, so its row cannot
        // be confused with another player's.
        rival.name = "Rival" + System.Guid.NewGuid().ToString("N").Substring(0, 8);
        rival.highScore = 5;
        GameSession.Player.highScore = 4;
        EndlessScreen screen = BuildEndlessScreen();
        screen.controller.Show();
        // The league must report that it has loaded before any rows are looked for.
        Assert.True(GameSession.Run(() => screen.league.didLoadLeaderboard));
        screen.league.canDisplayLeaderboard = true;
        Assert.True(GameSession.Run(() => BoardRow(screen.league, rival.name) != null && BoardRow(screen.league, GameSession.Player.name) != null, 5f));
        Assert.Equal("1", screen.controller.textEnergy.text);
        // A larger rank number means lower on the board: the player, with a score of 4, ranks
        // below the rival with 5.
        int myRank = int.Parse(BoardRow(screen.league, GameSession.Player.name).txtRank.text);
        Assert.True(myRank > int.Parse(BoardRow(screen.league, rival.name).txtRank.text));

        // With no stamina left on the server the game cannot start: the server's answer is shown.
        int stamina = GameSession.Player.Stamina;
        // Here the server's stamina is zeroed, so the popup shows the server's own error message.
        GameSession.Player.Stamina = 0;
        GameSession.Tap(screen.controller.buttonPlay);
        Assert.True(GameSession.Run(() => Messages().Count > 0, 5f));
        Assert.Contains(new WSError(Errors.NotEnoughStamina).message, Messages());
        Assert.Null(GameSession.Player.gameId);
        Object.FindObjectsOfType<PopupMessageController>().ToList().ForEach(m => Object.Destroy(m.gameObject));
        GameSession.Player.Stamina = stamina;

        PlayScene scene = LoadPlay(() => GameSession.Tap(screen.controller.buttonPlay));
        Assert.Equal(stamina - GameApi.StaminaPerGame, GameSession.Player.Stamina);
        Assert.Equal(GameSession.Player.gameId, DataManager.Instance.gameId);
        // The server's stamina falls by GameApi.StaminaPerGame and the client's falls by 1.
        Assert.Equal(stamina - 1, DataManager.Instance.playerData.staminaInfo.stamina);

        // A game that beats the rival: the result moves the player up the league.
        Assert.True(GameSession.Run(() => scene.Mount.canTouch));
        Touch(TouchPhase.Began, new Vector2(200, 300));
        // Plays until the score passes the rival's 5, allowing up to 15 seconds.
        Assert.True(GameSession.Run(() => scene.Collected.score > rival.highScore, 15f));
        GameSession.Tap(scene.btnPause);
        GameSession.Tap(scene.btnQuit);
        Assert.True(GameSession.Run(() => scene.gameOver.gameObject.activeSelf, 10f), "no game over screen");
        Assert.True(scene.Collected.hasBestScore);
        Assert.Equal((int)scene.Collected.score, GameSession.Player.highScore);
        Assert.NotNull(scene.gameOver.rankChanged);
        int score = scene.Collected.score;
        Assert.True(scene.gameOver.rankChanged.rankMe < myRank);
        // The new rank is one more than the number of other rows on the loaded league board that
        // score higher than this game; if one other row beats it, the rank is 2.
        Assert.Equal(1 + screen.league.leaderboard.leaderboard.Count(r => !r.isMe() && r.score > score), scene.gameOver.rankChanged.rankMe);
    }

    // ---- Dungeon events ----

    class EventScreen
    {
        public EventLeaderboardController controller;
        public EventLeaderboardTableController board;
    }

    // The event screen of the main menu (the scene's part): its board, the Play button and the restore-key view it opens.
    static EventScreen BuildEventScreen()
    {
        EventScreen screen = new EventScreen();
        GameObject root = new GameObject("MainMenuCanvas", typeof(RectTransform), typeof(Canvas));
        root.SetActive(false);
        EventLeaderboardController c = Child<EventLeaderboardController>(root, "EventLeaderboard");
        // imageBackground is added on the controller's own object before Fill, so Fill keeps it.
        c.imageBackground = c.gameObject.AddComponent<Image>();
        Fill(c);
        c.clock = Child<ClockController>(c.gameObject, "Clock");
        c.clock.needle = Child<RectTransform>(c.clock.gameObject, "Needle");
        c.effectConsumeEnergy = Child<Animator>(c.gameObject, "EffectConsumeEnergy");
        c.effectConsumeEnergy.gameObject.SetActive(false);
        c.consumeEnergySound = Resources.Load<AudioClip>("Sounds/UI/ConsumeEnergy");
        c.buttonPlay.onClick.AddListener(c.OnButtonPlayClick);
        EventLeaderboardTableController board = Child<EventLeaderboardTableController>(c.panelContents.gameObject, "Board");
        // The event board gets its own row template under the root.
        LeaderboardRowController row = BuildRowTemplate(root);
        board.scrollViewOptimizer = BuildBoardScroll(board.gameObject, row, board.OnScrollRectItemChange);
        board.txtNoInternet = Child<Text>(board.gameObject, "TxtNoInternet");
        board.myLoadingView = Child<RectTransform>(board.gameObject, "LoadingView").gameObject;
        screen.board = c.leaderboardPanel = board;
        c.restoreFullKeyPrefab = Resources.Load<RestoreEventKeyController>("Prefabs/UI/Events/RestoreEventKey");
        // Left inactive until Show is called, with the root active.
        c.gameObject.SetActive(false);
        root.SetActive(true);
        screen.controller = c;
        return screen;
    }

    /// <summary>
    /// Plays a dungeon event on its one key, collects two event bubbles without killing anything,
    /// checks the posted score and items, and then has the restore-key purchase refused.
    /// </summary>
    [Fact]
    public void DungeonEvent_KeyPlayScorePostedAndRestoreKey()
    {
        Input.SetTouches();
        GameSession.SignInWithAccount();
        // A running event with one key and a restore price of 60 diamonds; the finally block below
        // removes it again.
        EventState ev = EventApi.Start("Dodge Rush", keys: 1, restoreDiamond: 60);
        try
        {
            DungeonEventData data = EventTests.LoadEvents(ev.id);
            Assert.Equal(1, data.currentKey);
            EventScreen screen = BuildEventScreen();
            screen.controller.Show(data);
            Assert.Equal("Dodge Rush", screen.controller.txtTitle.text);
            Assert.True(GameSession.Run(() => screen.board.didLoadLeaderboard));
            // The key count shows as 1 out of 1.
            Assert.Equal("1/1", screen.controller.txtEnergy.text);

            // Play spends the key: a survival dodging game where the score grows with the time survived.
            PlayScene scene = LoadPlay(() => GameSession.Tap(screen.controller.buttonPlay));
            // Playing the event sets the survival dodging mode and leaves the server with 0 keys
            // for this player.
            Assert.Equal(GameSetting.GamePlayMode.SurvivalDodging, GameSetting.gamePlayMode);
            Assert.Equal(0, ev.Keys(GameSession.Player));
            Assert.True(GameSession.Run(() => scene.Mount.canTouch));
            Touch(TouchPhase.Began, new Vector2(200, 300));
            // The score reaches 10 within 5 seconds without anything being killed.
            Assert.True(GameSession.Run(() => scene.Collected.score >= 10, 5f));
            IMonsterController monster = null;
            Assert.True(GameSession.Run(() => (monster = scene.Monsters().FirstOrDefault()) != null && monster.canBeDamaged, 5f), "no monster came into view");
            // The wave leader drops the event's bubble; the mount, steered under it, stays in it until it is collected.
            // Meanwhile the wave's monster, which the mount can't shoot, leaves off the top of the screen, and the next
            // wave leader comes and drops another bubble.
            bool left = false;
            float top = monster.transform.position.y;
            // watch records the monster's height each frame until the monster goes inactive. After
            // that it stops updating, so top holds the last height seen while the monster was
            // active.
            System.Action watch = () =>
            {
                if (left) return;
                left = !monster.gameObject.activeInHierarchy;
                if (!left) top = monster.transform.position.y;
            };
            // Collects two bubbles in turn; the wait for the n-th ends when the collected count
            // equals n.
            for (int n = 1; n <= 2; n++)
            {
                ItemEventController bubble = null;
                Assert.True(GameSession.Run(() => { watch(); return (bubble = Object.FindObjectsOfType<ItemEventController>().FirstOrDefault(b => b.canBeCollected)) != null; }, 20f), "no event item came");
                Assert.True(SteerUnder(scene, bubble.transform, () => { watch(); return scene.Collected.totalEventItemCollected == n; }, 20f), "the event item was not collected");
            }
            Assert.True(left, "the monster did not leave");
            // The last height seen must be above the camera's top edge, which is its y plus the
            // orthographic half-height.
            Assert.True(top > scene.camera.transform.position.y + scene.camera.orthographicSize, "the monster left in view");
            Assert.Equal(0, (int)scene.Collected.numEnemiesKilled);
            GameSession.Tap(scene.btnPause);
            GameSession.Tap(scene.btnQuit);
            Assert.True(GameSession.Run(() => scene.eventGameOver.gameObject.activeSelf, 10f), "no game over screen");
            // The server's event score for this player equals the game's score, and the server
            // records 2 items, matching the quantity shown on the reward panel.
            Assert.Equal((int)scene.Collected.score, ev.scores[GameSession.Player.userId]);
            // GetComponentInChildren with true also searches inactive objects.
            Assert.Equal("2", scene.eventGameOver.panelReward.content.GetComponentInChildren<ItemEventCollectedController>(true).txtQuantity.text);
            Assert.Equal(2, ev.items[GameSession.Player.userId]);

            // No key left: Play opens the restore view; 60 diamonds are more than the player has.
            data = EventTests.LoadEvents(ev.id);
            Assert.Equal(0, data.currentKey);
            // A new screen is built from the reloaded data, which now shows no key.
            screen = BuildEventScreen();
            screen.controller.Show(data);
            Assert.True(GameSession.Run(() => screen.board.didLoadLeaderboard));
            Assert.True(GameSession.Run(() => BoardRow(screen.board, GameSession.Player.name) != null, 3f));
            // The player's row shows the game's score as its points.
            Assert.Equal(scene.Collected.score.ToString(), BoardRow(screen.board, GameSession.Player.name).txtPoint.text);
            GameSession.Tap(screen.controller.buttonPlay);
            RestoreEventKeyController restore = null;
            // With no key left, Play opens the restore view, which is found among the active
            // restore controllers.
            Assert.True(GameSession.Run(() => (restore = Object.FindObjectsOfType<RestoreEventKeyController>().FirstOrDefault(r => r.gameObject.activeInHierarchy)) != null, 3f));
            Assert.Equal("60", restore.txtDiamondCost.text);
            // Taps the first Button found under the restore view's contents.
            GameSession.Tap(restore.panelContents.GetComponentInChildren<Button>());
            Assert.True(GameSession.Run(() => Messages().Count > 0, 5f));
            // The server refuses the 60-diamond restore, and the key count stays at 0.
            Assert.Contains(new WSError(Errors.NotEnoughDiamond).message, Messages());
            Assert.Equal(0, ev.Keys(GameSession.Player));
        }
        finally
        {
            // The event is removed from EventApi.Running under that object's lock, even when an
            // assertion fails, so it does not stay running into other tests.
            lock (EventApi.Running) EventApi.Running.Remove(ev);
        }
    }

    // After its last stage the endless run goes on through the stages that may loop, in their order.
    [Fact]
    public void WaveRules_StagesLoopThroughTheLoopingOnes()
    {
        // A mode info made in memory, with three stages whose looping is set by hand.
        GamePlayModeInfo mode = ScriptableObject.CreateInstance<GamePlayModeInfo>();
        mode.pathsOfEndlessStagesInfo = new List<PathOfEndLessStagesInfo>
        {
            new PathOfEndLessStagesInfo { path = "A", canLoop = false },
            new PathOfEndLessStagesInfo { path = "B", canLoop = true },
            new PathOfEndLessStagesInfo { path = "C", canLoop = true }
        };
        // Each index i maps to a stage. With B and C both looping, A plays once and then B and C
        // alternate, giving ABCBCBCB for eight stages.
        string run = string.Concat(Enumerable.Range(0, 8).Select(i => mode.pathsOfEndlessStagesInfo[mode.GetIndexStageFromWaveManager(i)].path));
        Assert.Equal("ABCBCBCB", run);
        mode.pathsOfEndlessStagesInfo[2].canLoop = false;
        run = string.Concat(Enumerable.Range(0, 6).Select(i => mode.pathsOfEndlessStagesInfo[mode.GetIndexStageFromWaveManager(i)].path));
        // With only B looping, the run stays on B after C, giving ABCBBB for six stages.
        Assert.Equal("ABCBBB", run);
    }
}
