/*
 * Drives a ring of soul bullets that circle the host. InitFirst subscribes once to host events:
 * install, shot, level-up and hide. Install sets each soul's damage to a percentage of the host's
 * bullet damage. On a shot, the state goes None→Intro: souls appear and tween to the near holders
 * over 1 s. The state then goes to Shot, where this transform spins each physics step at rotSpeed.
 * Taps away from the skill and pause buttons toggle the souls between near and far holders.
 * SetUpStopShot, also fired when the host hides, returns everything to None.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

public class WanderingSoulsController : IQuadeviaSkillController
{
    /// <summary>
    /// None means idle, Intro means souls are flying out, and Shot means they are rotating and
    /// respond to taps.
    /// </summary>
    private enum State { None, Intro, Shot}
    private State currentState;

    public Transform soulsHolder;
    public List<BulletController> souls;
    public List<Transform> nearHolders; // bay gần
    public List<Transform> farHolders; // bay xa
    [Tooltip("Góc xoay trong 1s")]
    public float rotSpeedWhenBeNearHost; // bay gần
    [Tooltip("Góc xoay trong 1s")]
    public float rotSpeedWhenBeFarHost; // bay xa
    /// <summary>
    /// Degrees per second in use; set to the near speed at intro and swapped when a range tween
    /// completes.
    /// </summary>
    private float rotSpeed; 

    private int level;
    /// <summary>
    /// Holds one tween per soul in the same index order as souls, so each can be cancelled on its
    /// soul before new ones start.
    /// </summary>
    private List<LTDescr> changeRangeTweens; // change holder
    private IMountController host;
    private SkillWanderingSoulsInfo skillInfo;
    private float percentDamageFromHost;
    /// <summary>
    /// 0 means near holders and 1 means far holders.
    /// </summary>
    private int _tmpTypeRange;
    private bool isInitFirst;
    /// <summary>
    /// Keeps the running rotation coroutine so SetUpRotateAround never starts a second one.
    /// </summary>
    private IEnumerator actionRotateAround;

    // Use this for initialization
    void Awake()
    {
        ResetData();
    }

    public void ResetData()
    {
        // Stops the pending intro wait and the rotation loop.
        StopAllCoroutines();
        currentState = WanderingSoulsController.State.None;
        _tmpTypeRange = 0; // bay gần
        if (changeRangeTweens != null)
        {
            for (int i = 0; i < changeRangeTweens.Count; i++)
            {
                // Cancels each tween by index on the matching soul, so souls must keep the order
                // used when the tweens were added.
                LeanTween.cancel(souls[i].gameObject, changeRangeTweens[i].uniqueId);
            }
        }
        if (changeRangeTweens == null) changeRangeTweens = new List<LTDescr>();
        else
        {
            changeRangeTweens.Clear();
        }
        for (int i = 0; i < souls.Count; i++)
        {
            souls[i].ResetData();
        }
        isInstalled = false;
        isInitFirst = false;
        souls.ForEach(x => { x.gameObject.SetActive(false); });
        actionRotateAround = null;
    }

    public void InitFirst(SkillWanderingSoulsInfo _skillInfo, IMountController _host, int _level)
    {
        if (isInitFirst) return;
        host = _host;
        skillInfo = _skillInfo;
        level = _level;
        // level is 1-based: level 1 reads levelInfo[0].
        percentDamageFromHost = _skillInfo.levelInfo[level - 1].percentDamageBaseOnHost;

        // isInitFirst makes these subscriptions happen only once per InitFirst.
        host.onInstallGun += Install;
        host.onShot += SetUpShot;
        host.onCollectItemLevelUp += SetUpHostGetPowerUp;
        host.onHideAndWaitToRevive += SetUpStopShot;

        isInitFirst = true;
    }

    public void Install()
    {
        if (!isInitFirst) return;
        if (!isInstalled)
        {
            for (int i = 0; i < souls.Count; i++)
            {
                souls[i].info.valueDetail.element = host.element;
                // Damage is the host bullet damage × percent / 100; for example, 200 at 25 percent
                // gives 50.
                souls[i].info.valueDetail.damageBasic = host.gunController.currentDamageOfBullet * percentDamageFromHost / 100;
                souls[i].info.valueDetail.armorPierceDamage = 1f;
                souls[i].info.whoShot = host.gameObject;
                souls[i].info.canPenetrated = true;
                souls[i].isInstalled = true;
            }

            CreatePrefabInPoolFirst();
            isInstalled = true;
        }
    }

    public void SetUpHostGetPowerUp()
    {
        if (!isInstalled) return;

        for (int i = 0; i < souls.Count; i++)
        {
            // Recomputes soul damage from the host's current bullet damage after a level-up, using
            // the same formula as Install.
            souls[i].info.valueDetail.damageBasic = host.gunController.currentDamageOfBullet * percentDamageFromHost / 100;
        }
    }

    public override void SetUpShot()
    {
        SetUpIntro();
    }

    public void SetUpIntro()
    {
        if (!isInstalled) return;
        // Any state other than None ignores the call, so repeated shot events during intro or
        // rotation do nothing.
        if (currentState != State.None) return;

        souls.ForEach(x => { x.gameObject.SetActive(true); });

        currentState = WanderingSoulsController.State.Intro;
        _tmpTypeRange = 0;
        rotSpeed = rotSpeedWhenBeNearHost;
        for (int i = 0; i < souls.Count; i++)
        {
            // nearHolders must have at least as many entries as souls.
            LeanTween.moveLocal(souls[i].gameObject, nearHolders[i].localPosition, 1.0f).setEase(LeanTweenType.easeOutSine);
            StartCoroutine(souls[i].EnableSprite());
        }
        // The 1 s wait matches the 1 s move tween, so rotation begins as the souls arrive.
        StartCoroutine(DoActionWaitToRotateAround(1f));
    }
    IEnumerator DoActionWaitToRotateAround(float _time)
    {
        yield return Yielders.Get(_time);
        SetUpRotateAround();
    }
    public void SetUpRotateAround()
    {
        if (!isInstalled) return;
        if (currentState != State.Intro) return;

        currentState = State.Shot;

        if (actionRotateAround == null)
        {
            actionRotateAround = DoActionRotateAround();
            StartCoroutine(actionRotateAround);
        }
    }
    IEnumerator DoActionRotateAround()
    {
        while (true)
        {
            yield return Yielders.FixedUpdate;
            // Negative z turns clockwise; at rotSpeed 90 with a 0.02 s fixed step, each step turns
            // 1.8°.
            transform.Rotate(0f, 0f, -rotSpeed * Time.fixedDeltaTime);
        }
    }

    public void SetOtherRange()
    {
        if (currentState != WanderingSoulsController.State.Shot) return;

        if (changeRangeTweens != null)
        {
            for (int i = 0; i < changeRangeTweens.Count; i++)
            {
                LeanTween.cancel(souls[i].gameObject, changeRangeTweens[i].uniqueId);
            }
        }

        _tmpTypeRange++;
        // Toggles between 0 and 1 on each tap.
        _tmpTypeRange %= 2;

        if (changeRangeTweens == null) changeRangeTweens = new List<LTDescr>();
        else
        {
            changeRangeTweens.Clear();
        }
        for (int i = 0; i < souls.Count; i++)
        {
            if (_tmpTypeRange == 1)
            {
                LTDescr _tweenMoveBearScratch;
                _tweenMoveBearScratch = LeanTween.moveLocal(souls[i].gameObject, farHolders[i].localPosition, 0.5f).setEase(LeanTweenType.easeOutSine).
                    setOnComplete(() =>
                    {
                        // The speed switches only when a move finishes; every soul's tween sets
                        // the same value.
                        rotSpeed = rotSpeedWhenBeFarHost;
                    });
                changeRangeTweens.Add(_tweenMoveBearScratch);
            }
            else
            {
                LTDescr _tweenMoveBearScratch;
                _tweenMoveBearScratch = LeanTween.moveLocal(souls[i].gameObject, nearHolders[i].localPosition, 0.5f).setEase(LeanTweenType.easeOutSine).
                    setOnComplete(() =>
                    {
                        rotSpeed = rotSpeedWhenBeNearHost;
                    });
                changeRangeTweens.Add(_tweenMoveBearScratch);
            }

        }
    }

    protected void OnEnable()
    {
        Lean.LeanTouch.OnFingerDown += OnFingerDown;
    }
    protected void OnDisable()
    {
        Lean.LeanTouch.OnFingerDown -= OnFingerDown;
    }
    public virtual void OnFingerDown(Lean.LeanFinger _finger)
    {
        // Taps on the visible skill or pause button are ignored so pressing them does not also
        // toggle range.
        if (GamePlayManager.instance.btnSkill != null && GamePlayManager.instance.btnSkill.gameObject.activeSelf &&
            Constant.IsOverLap(_finger.GetWorldPosition(20), GamePlayManager.instance.btnSkill.transform.position, GamePlayManager.instance.btnSkill.myCollider.rect))
        {
            return;
        }
        if (GamePlayManager.instance.btnPause != null && GamePlayManager.instance.btnPause.gameObject.activeSelf &&
            Constant.IsOverLap(_finger.GetWorldPosition(20), GamePlayManager.instance.btnPause.transform.position, GamePlayManager.instance.btnPause.myCollider.rect))
        {
            return;
        }
        // Taps while the game is paused are ignored.
        if (GamePlayManager.instance.currentSubState == GamePlayManager.SubState.pause) return;
        if (!gameObject.activeSelf) return;
        if (!isInstalled) return;

        if (currentState != State.Shot) return;

        SetOtherRange();
    }

    public override void SetUpStopShot()
    {
        if (!isInstalled) return;
        // Only the Shot state is undone; calls in other states change nothing.
        if (currentState == State.Shot)
        {
            currentState = State.None;
            StopAllCoroutines();
            actionRotateAround = null;
            // Resets rotation so the next intro starts from identity orientation.
            transform.rotation = Quaternion.identity;
            _tmpTypeRange = 0;
            if (changeRangeTweens != null)
            {
                for (int i = 0; i < changeRangeTweens.Count; i++)
                {
                    LeanTween.cancel(souls[i].gameObject, changeRangeTweens[i].uniqueId);
                }
                changeRangeTweens.Clear();
            }
            else
            {
                changeRangeTweens = new List<LTDescr>();
            }
            for (int i = 0; i < souls.Count; i++)
            {
                // Returns each soul to the centre so the next intro tweens outward from the
                // holder.
                souls[i].transform.localPosition = Vector3.zero;
                souls[i].gameObject.SetActive(false);
            }
        }
    }
}
