/*
 * Skill that lets the player cycle the host's element with screen touches, firing a gun that
 * matches the new element after about one second. InitFirst subscribes Install, the power-up
 * refresh and two lambdas that track silence on the host. Install enables element switching on the
 * host's gun and sets up three element guns at a percentage of the host's damage. OnFingerDown,
 * subscribed while the component is enabled, drops taps on the skill or pause button, taps during
 * pause, taps while the host is not flying, and the first tap; it then calls SwitchElement.
 * SwitchElement lets only one DoActionSwitchElement run at a time. That coroutine pauses the
 * host's gun, advances the element, runs the aura and sound, and fires the element gun before
 * resuming the host's gun.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillElementSwitchController : IQuadeviaSkillController
{
    public new AudioClip sfx
    {
        get
        {
            return DataAudioList.Instance.listAudioInGamePlay.usingSkillSwitchElement;
        }
    }

    public AuraRingLifeController aura;
    public GunController gunFireElement;
    public GunController gunWaterElement;
    public GunController gunWoodElement;

    private SkillElementSwitchInfo skillInfo;
    private IMountController host;
    private int level;
    private float percentDamageFromHost;
    /// <summary>
    /// Holds the running switch; while non-null, new switches are refused until it finishes or
    /// silence cuts it short.
    /// </summary>
    private IEnumerator actionSwitchElement;
    private bool isInitFirst=false;

    #region mono

    private void Awake()
    {
        ResetData();
    }

    #endregion mono

    #region function 

    private void ResetData()
    {
        // Called from Awake, so the aura starts hidden and every flag and the pending switch start
        // cleared.
        aura.gameObject.SetActive(false);
        actionSwitchElement = null;
        firstTouch = false;
        isSilent = false;
        isInstalled = false;
        isInitFirst = false;
    }

    /// <summary>
    /// Subscribed only while enabled, so a disabled component ignores touches.
    /// </summary>
    protected void OnEnable()
    {
        Lean.LeanTouch.OnFingerDown += OnFingerDown;
    }

    protected void OnDisable()
    {
        Lean.LeanTouch.OnFingerDown -= OnFingerDown;
    }

    public void InitFirst(SkillElementSwitchInfo _skillInfo, IMountController _mountController, int _level)
    {
        if (!isInitFirst)
        {
            skillInfo = _skillInfo;
            host = _mountController;
            level = _level;
            percentDamageFromHost = skillInfo.levelInfo[level - 1].percentDamageFromHost;

            host.onInstallGun += Install;
            host.onShot += SetUpShot;
            // Silence is only recorded here; SwitchElement and DoActionSwitchElement read it.
            host.onBeginSilent += () => { isSilent = true; };
            host.onFinishSilent += () => { isSilent = false; };
            host.onCollectItemLevelUp += SetUpHostGetPowerUp;

            isInitFirst = true;
        }
    }

    /// <summary>
    /// Reads host without checking isInitFirst, so InitFirst must have run before this.
    /// </summary>
    public void Install()
    {
        if (!isInstalled)
        {
            host.gunController.canSwitchElementBullet = true;
            host.gunController.RefreshCurrentBullet();

            // Each element gun is installed at level 1, whatever the skill level.
            gunFireElement.Install(host.gameObject, 1);
            // Example: host damage 80 at 25 percent gives each element gun 20 damage.
            gunFireElement.basicDamage = host.gunController.currentDamageOfBullet * percentDamageFromHost / 100f;

            gunWaterElement.Install(host.gameObject, 1);
            gunWaterElement.basicDamage = host.gunController.currentDamageOfBullet * percentDamageFromHost / 100f;

            gunWoodElement.Install(host.gameObject, 1);
            gunWoodElement.basicDamage = host.gunController.currentDamageOfBullet * percentDamageFromHost / 100f;

            CreatePrefabInPoolFirst();
            isInstalled = true;
        }
    }

    public void SetUpHostGetPowerUp() 
    {
        if (!isInstalled) return;

        gunFireElement.basicDamage = host.gunController.currentDamageOfBullet * percentDamageFromHost / 100f;
        gunWaterElement.basicDamage = host.gunController.currentDamageOfBullet * percentDamageFromHost / 100f;
        gunWoodElement.basicDamage = host.gunController.currentDamageOfBullet * percentDamageFromHost / 100f;
    }

    /// <summary>
    /// Set only by the first tap that passes every filter and cleared only in ResetData, so one tap
    /// after Awake is swallowed.
    /// </summary>
    bool firstTouch = false;

    public virtual void OnFingerDown(Lean.LeanFinger _finger)
    {
        // A tap over the skill or pause button is ignored while that button accepts touches.
        if (GamePlayManager.instance.btnSkill != null && GamePlayManager.instance.btnSkill.canBeTouched && Constant.IsOverLap(_finger.GetWorldPosition(20), GamePlayManager.instance.btnSkill.transform.position, GamePlayManager.instance.btnSkill.myCollider.rect))
        {
            return;
        }

        if (GamePlayManager.instance.btnPause != null && GamePlayManager.instance.btnPause.canBeTouched && Constant.IsOverLap(_finger.GetWorldPosition(20), GamePlayManager.instance.btnPause.transform.position, GamePlayManager.instance.btnPause.myCollider.rect))
        {
            return;
        }

        if (GamePlayManager.instance.currentSubState == GamePlayManager.SubState.pause)
        {
            return;
        }

        // Switching only happens while the host is in the fly state.
        if (host.currentState != IMountController.State.fly)
        {
            return;
        }

        if (!gameObject.activeSelf)
        {
            return;
        }

        if (!isInstalled)
        {
            return;
        }

        if (!firstTouch)
        {
            firstTouch = true;
            return;
        }

        SwitchElement();
    }

    bool isSilent = false;

    /// <summary>
    /// Returns null when not installed, during silence, or while a switch is running, so rapid taps
    /// do not stack.
    /// </summary>
    public Coroutine SwitchElement()
    {
        if (!isInstalled) return null;

        if (isSilent)
        {
            return null;
        }

        if (actionSwitchElement == null)
        {
            actionSwitchElement = DoActionSwitchElement();
            return StartCoroutine(actionSwitchElement);
        }
        else
        {
            return null;
        }
    }

    IEnumerator DoActionSwitchElement()
    {
        // The host's gun is resumed at the end only if the switch completes; if silence cuts it
        // short, this coroutine does not resume it.
        host.gunController.PauseShot();
        // NextElement cycles fire to water to wood to fire, and unknown goes to water.
        host.element = NextElement(host.element);
        host.gunController.currentElementOfBullet = host.element;
        host.gunController.RefreshCurrentBullet();
        aura.Run(host.element);

        if (sfx != null)
        {
            AudioManager.PlaySound(sfx);
        }

        float _tmpTime = 0;
        // Counts fixed steps until they add up to 1 s: with a 0.02 s fixed step that is about 50
        // steps.
        while (_tmpTime < 1)
        {
            yield return Yielders.FixedUpdate;
            _tmpTime += Time.fixedDeltaTime;

            // The element has already changed by now, so a silence break keeps the new element but
            // fires no element gun.
            if (isSilent)
            {
                actionSwitchElement = null;
                yield break;
            }
        }

        switch (host.element)
        {
            case ICharacterController.Element.unknown:
            case ICharacterController.Element.fire:
                gunFireElement.SetUpShot();
                break;
            case ICharacterController.Element.water:
                gunWaterElement.SetUpShot();
                break;
            case ICharacterController.Element.wood:
                gunWoodElement.SetUpShot();
                break;
            // An element outside these cases fires no gun.
            default:
                break;
        }

        yield return Yielders.Get(0);
        host.gunController.ResumeShot();
        // Cleared last so the next tap can start a new switch.
        actionSwitchElement = null;
    }

    // Cycle list of element
    public static ICharacterController.Element NextElement(ICharacterController.Element element)
    {
        // Any element outside the four listed cases is returned unchanged.
        var _tmpReturn = element;
        switch (element)
        {
            case ICharacterController.Element.unknown:
            case ICharacterController.Element.fire:
                _tmpReturn = ICharacterController.Element.water;
                break;
            case ICharacterController.Element.water:
                _tmpReturn = ICharacterController.Element.wood;
                break;
            case ICharacterController.Element.wood:
                _tmpReturn = ICharacterController.Element.fire;
                break;
            default:
                break;
        }
        return _tmpReturn;
    }

    #endregion function 
}
