/*
 * Runs an in-game tutorial as an ordered list of steps from scenarioInfo. StartPlay and
 * PlayNextScene move the index, set currentScene and schedule ActionWithIndexScene with Invoke
 * after a delay; that method sets the step up and arranges for PlayNextScene to be called when it
 * ends, through a callback, tween completion, event handler or coroutine. Several steps freeze
 * play by setting TimeScaleManager.timeScale and the mount animator speed to 0, and a later
 * handler or coroutine sets both back to 1. ShowDialogReviveMount separately pauses play for a
 * dialogue and then revives the mount.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Lean;
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialInGameController : MonoBehaviour
{
    public List<NameScene> scenarioInfo;
    public TutorialInGameManager manager;

    public Image imgShadowCanvas;
    public SpriteRenderer imgShadowBackground;
    public GameObject focusColliderOfMount;
    public GameObject focusTouchBuyConsumableItem;
    public GameObject focusTouchUseSpecialSkill;
    public bool canCollectEgg { get; set; }

    [Header("Dialogue Setting")]
    public DataDialogueList dialogue_1;
    public DataDialogueList dialogue_2;
    public DataDialogueList dialogue_3;
    public DataDialogueList dialogue_4;
    public DataDialogueList dialogue_5;
    public DataDialogueList dialogue_6;
    public DataDialogueList dialogueReviveMount;
    [Header("Wave Tutorial Setting")]
    public WaveController waveMonster_00;
    public WaveController waveMonster_01;
    public WaveController waveMonsterMagicChest;
    /// <summary>
    /// currentScene is always the value at scenarioInfo[indexScene] once a play has started.
    /// </summary>
    private NameScene currentScene;
    private int indexScene;

    private IEnumerator actionReviveMount;

    public enum NameScene
    {
        None,
        TurnOnTheLight,
        PlayerAppear,
        Dialogue_1,
        BuyConsumableItem,
        Dialogue_2,
        ShowHandGuideAndStartMove,
        Dialogue_3,
        ShowColliderOfMount,
        CreateFirstWaveMonster,
        CreateSecondWaveMonster,
        ActiveButtonSkill,
        Dialogue_4,
        LetPlayerPressButtonSkill,
        CreateWaveMagicChest,
        Dialogue_5,
        LetPlayerCollectEgg,
        Dialogue_6,
        PlayNormal,
    }
    /// <summary>
    /// Resetting to None makes any pending ActionWithIndexScene return without acting until
    /// StartPlay runs.
    /// </summary>
    public void Install()
    {
        currentScene = NameScene.None;
        indexScene = 0;
    }

    /// <summary>
    /// scenarioInfo must have at least one entry; the first step runs after _timeDelay seconds
    /// through Invoke by method name.
    /// </summary>
    public void StartPlay(float _timeDelay = 0f)
    {
        indexScene = 0;
        currentScene = scenarioInfo[indexScene];

        Invoke("ActionWithIndexScene", _timeDelay);
    }

    public void PlayNextScene(float _timeDelay = 0f)
    {
        // Stops at the last entry, e.g. with 19 steps a call at index 18 returns, so the final
        // step's own PlayNextScene call ends the chain.
        if (indexScene >= scenarioInfo.Count - 1) return;
        indexScene++;
        currentScene = scenarioInfo[indexScene];

        Invoke("ActionWithIndexScene", _timeDelay);
    }

    private IEnumerator DoActionWaitToPlayNextScene(float _timeDelay)
    {
        float _tmpTime = 0;
        while (_tmpTime < _timeDelay)
        {
            yield return Yielders.FixedUpdate;
            _tmpTime += Time.fixedDeltaTime;
        }
        while (actionReviveMount != null)
        {
            yield return null;
        }
        ActionWithIndexScene();
    }

    /// <summary>
    /// Each branch is responsible for advancing; a step whose trigger never fires leaves the
    /// tutorial waiting there.
    /// </summary>
    private void ActionWithIndexScene()
    {
        if (currentScene == NameScene.None) return;
        else if (currentScene == NameScene.TurnOnTheLight)
        {
            imgShadowCanvas.gameObject.SetActive(true);
            // Fades the shadow canvas alpha from 1 to 0 over 2 seconds, then hides it and moves
            // on.
            LeanTween.value(imgShadowCanvas.gameObject, 1f, 0f, 2f).setOnUpdate((float value) =>
            {
                Color _color = imgShadowCanvas.color;
                _color.a = value;
                imgShadowCanvas.color = _color;
            }).setOnComplete(() =>
            {
                imgShadowCanvas.gameObject.SetActive(false);
                PlayNextScene();
            });
        }
        else if (currentScene == NameScene.PlayerAppear)
        {
            manager.playerManager.mountController.SetUpIntro(() =>
            {
                PlayNextScene();
            });
        }
        else if (currentScene == NameScene.Dialogue_1)
        {
            StartCoroutine(ShowDialogue_1());
        }
        else if (currentScene == NameScene.BuyConsumableItem)
        {
            manager.ForceBuyConsumableItem(() =>
            {
                PlayNextScene();
            });
        }
        else if (currentScene == NameScene.Dialogue_2)
        {
            StartCoroutine(ShowDialogue_2());
        }
        else if (currentScene == NameScene.ShowHandGuideAndStartMove)
        {
            manager.SetUpStartMoveToMount(() =>
            {
                // Waits 2 seconds after the move setup reports done before the next step.
                PlayNextScene(2f);
            });
        }
        else if (currentScene == NameScene.Dialogue_3)
        {
            StartCoroutine(ShowDialogue_3());
        }
        else if (currentScene == NameScene.ShowColliderOfMount)
        {
            imgShadowBackground.gameObject.SetActive(true);
            Color _color = imgShadowBackground.color;
            _color.a = 0.6f;
            imgShadowBackground.color = _color;
            focusColliderOfMount.transform.position = manager.playerManager.mountController.transform.position;
            focusColliderOfMount.SetActive(true);
            // The tutorial waits here for the first touch; the handler removes itself and
            // unfreezes play, so the subscription lasts one touch.
            LeanTouch.OnFingerDown += OnFingerDownToMoveAtSceneShowColliderOfMount;

            TimeScaleManager.timeScale = 0f;
            manager.playerManager.mountController.myAnimator.speed = 0f;
        }
        else if (currentScene == NameScene.CreateFirstWaveMonster)
        {
            // Spawns the wave from the "Waves" pool under this object; the next step starts 1
            // second after this wave reports finished.
            WaveController _wave = PoolManager.Pools["Waves"].Spawn(waveMonster_00.transform, transform).GetComponent<WaveController>();
            _wave.Install(50, 0);
            _wave.Run();

            _wave.OnFinished = (_waveController) =>
            {
                PlayNextScene(1f);
            };
        }
        else if (currentScene == NameScene.CreateSecondWaveMonster)
        {
            WaveController _wave = PoolManager.Pools["Waves"].Spawn(waveMonster_01.transform, transform).GetComponent<WaveController>();
            _wave.Install(50, 0);
            _wave.Run();

            // Unlike the first wave, this one is not awaited: the next step runs 1.5 seconds after
            // spawning.
            PlayNextScene(1.5f);
        }
        else if (currentScene == NameScene.ActiveButtonSkill)
        {
            LeanTween.value(manager.btnSkill.gameObject, manager.btnSkill.myCanvasGroup.alpha, 1, 0.2f).setOnUpdate((float _value) =>
            {
                manager.btnSkill.myCanvasGroup.alpha = _value;
            }).setOnComplete(() =>
            {
                // The skill button shows full progress but stays non-interactable until Dialogue_4
                // turns it back on.
                manager.btnSkill.SetProgress(1f, true);
                manager.btnSkill.myButton.interactable = false;
                PlayNextScene(0.5f);
            });

        }
        else if (currentScene == NameScene.Dialogue_4)
        {
            manager.btnSkill.myButton.interactable = true;

            TimeScaleManager.timeScale = 0f;
            manager.playerManager.mountController.myAnimator.speed = 0f;

            StartCoroutine(ShowDialogue_4());
        }
        else if (currentScene == NameScene.LetPlayerPressButtonSkill)
        {
            // OnButtonSkillClicked removes this handler again, so only the first press advances
            // the tutorial.
            manager.btnSkill.onButtonClicked += OnButtonSkillClicked;
        }
        else if (currentScene == NameScene.CreateWaveMagicChest)
        {
            WaveController _wave = PoolManager.Pools["Waves"].Spawn(waveMonsterMagicChest.transform, transform).GetComponent<WaveController>();
            _wave.Install(50, 0);
            _wave.Run();
            // The step advances only when the magic chest wave finishes.
            _wave.OnFinished = (_waveController) =>
            {
                PlayNextScene();
            };
        }
        else if (currentScene == NameScene.Dialogue_5)
        {
            TimeScaleManager.timeScale = 0f;
            manager.playerManager.mountController.myAnimator.speed = 0f;
            StartCoroutine(ShowDialogue_5());
        }
        else if (currentScene == NameScene.LetPlayerCollectEgg)
        {
            // Set true here and not reset anywhere in this class.
            canCollectEgg = true;
            StartCoroutine(DoActionWaitToCollectEgg());
        }
        else if (currentScene == NameScene.Dialogue_6)
        {
            StartCoroutine(ShowDialogue_6());
        }
        else if (currentScene == NameScene.PlayNormal)
        {
            // Hands over to normal play: normal waves start and the egg count is cleared, then
            // PlayNextScene moves on if any step remains.
            manager.mountHealthBar.Show(false);
            manager.keepCharactorAlive = false;
            manager.collectionInfo.numberOfEgg = 0;
            manager.btnPause.Show(true);
            manager.waveManager.SetUpCreateWave();
            PlayNextScene();
        }
    }

    public void OnFingerDownToMoveAtSceneShowColliderOfMount(LeanFinger _finger)
    {
        LeanTouch.OnFingerDown -= OnFingerDownToMoveAtSceneShowColliderOfMount;

        TimeScaleManager.timeScale = 1f;
        manager.playerManager.mountController.myAnimator.speed = 1f;

        imgShadowBackground.gameObject.SetActive(false);
        focusColliderOfMount.SetActive(false);
        manager.playerManager.mountController.SetUpFly();
        // Pets fly along with the mount only when the list exists and is non-empty.
        if (manager.playerManager.petControllers != null && manager.playerManager.petControllers.Count > 0)
        {
            for (int i = 0; i < manager.playerManager.petControllers.Count; i++)
            {
                manager.playerManager.petControllers[i].SetUpFly();
            }
        }
        PlayNextScene(2f);
    }
    private void OnButtonSkillClicked()
    {
        TimeScaleManager.timeScale = 1f;
        manager.playerManager.mountController.myAnimator.speed = 1f;

        imgShadowBackground.gameObject.SetActive(false);
        focusTouchUseSpecialSkill.SetActive(false);
        manager.btnSkill.onButtonClicked -= OnButtonSkillClicked;
        PlayNextScene();
    }

    private IEnumerator ShowDialogue_1()
    {
        yield return DialogueManager.ShowDialogueList(dialogue_1);
        PlayNextScene();
    }
    private IEnumerator ShowDialogue_2()
    {
        yield return DialogueManager.ShowDialogueList(dialogue_2);
        PlayNextScene();
    }
    private IEnumerator ShowDialogue_3()
    {
        yield return DialogueManager.ShowDialogueList(dialogue_3);
        PlayNextScene();
    }
    /// <summary>
    /// After the dialogue, the shadow and the focus marker are placed on the skill button, with z
    /// set to 0, before advancing to the step that waits for the button press and hides them.
    /// </summary>
    private IEnumerator ShowDialogue_4()
    {
        yield return DialogueManager.ShowDialogueList(dialogue_4);
        imgShadowBackground.gameObject.SetActive(true);
        Vector3 _pos = manager.btnSkill.transform.position;
        _pos.z = 0;
        focusTouchUseSpecialSkill.SetActive(true);
        focusTouchUseSpecialSkill.transform.position = _pos;
        focusTouchUseSpecialSkill.transform.rotation = Quaternion.identity;
        PlayNextScene();
    }
    private IEnumerator ShowDialogue_5()
    {
        yield return DialogueManager.ShowDialogueList(dialogue_5);
        // Undoes the freeze set when the Dialogue_5 step began.
        TimeScaleManager.timeScale = 1f;
        manager.playerManager.mountController.myAnimator.speed = 1f;
        PlayNextScene();
    }
    private IEnumerator DoActionWaitToCollectEgg()
    {
        // Polls every fixed update until at least one egg is counted.
        while (manager.collectionInfo.numberOfEgg == 0)
        {
            yield return Yielders.FixedUpdate;
        }
        PlayNextScene();
    }
    private IEnumerator ShowDialogue_6()
    {
        yield return DialogueManager.ShowDialogueList(dialogue_6);
        PlayNextScene();
    }

    /// <summary>
    /// Returns the Coroutine so a caller can yield on it; while one revive is running, another
    /// request returns null and starts nothing.
    /// </summary>
    public Coroutine ShowDialogReviveMount()
    {
        if (actionReviveMount == null)
        {
            actionReviveMount = DoAcionShowShowDialogReviveMount();
            return StartCoroutine(actionReviveMount);
        }
        return null;
    }
    private IEnumerator DoAcionShowShowDialogReviveMount()
    {
        TimeScaleManager.timeScale = 0f;
        manager.playerManager.mountController.myAnimator.speed = 0f;
        yield return DialogueManager.ShowDialogueList(dialogueReviveMount);

        TimeScaleManager.timeScale = 1f;
        manager.playerManager.mountController.myAnimator.speed = 1f;
        manager.playerManager.mountController.SetUpRevive();
        // Waits until the mount reaches the fly state before clearing the handle, so a new revive
        // dialogue can only start after that.
        while (manager.playerManager.mountController.currentState != IMountController.State.fly)
        {
            yield return Yielders.FixedUpdate;
        }
        actionReviveMount = null;
    }
}
