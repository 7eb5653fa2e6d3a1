/*
 * Skill that spawns one mini pet per placeholder when the host installs its gun, then keeps those
 * pets in step with the host. InitFirst must run first: it reads the damage percent and attack
 * speed for the level and subscribes handlers to six host events, after which the host drives the
 * flow. Install creates the pets with a share of the host's bullet damage. Each later shot hook
 * and host event is then forwarded to every tracked pet. Awake clears both flags.
 */
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

public class SkillBodyDivisionController : IQuadeviaSkillController
{
    public GameObject miniPetPrefab;
    public List<Transform> placeHolders;

    /// <summary>
    /// Rebuilt on each install; holds only clones that had a MiniPetController.
    /// </summary>
    private List<MiniPetController> miniPetControllers;

    private SkillBodyDivisionInfo skillInfo;
    private IMountController host;
    private float percentDamageFromHost;
    private float atkSpeed;
    private int level;

    /// <summary>
    /// Guards InitFirst so host events are subscribed once; Install does nothing until it is set.
    /// </summary>
    private bool isInitFirst = false;

    #region mono

    private void Awake()
    {
        ResetData();
    }

    #endregion mono

    #region function 

    /// <summary>
    /// Clears both flags without unsubscribing host events or touching existing pets.
    /// </summary>
    public void ResetData()
    {
        isInstalled = false;
        isInitFirst = false;
    }

    public void InitFirst(SkillBodyDivisionInfo _skillInfo, IMountController _host, int _level)
    {
        if (!isInitFirst)
        {
            skillInfo = _skillInfo;
            host = _host;
            level = _level;
            // level is 1-based: level 1 reads levelInfo[0].
            percentDamageFromHost = skillInfo.levelInfo[level - 1].percentDamageFromHost;
            atkSpeed = skillInfo.levelInfo[level - 1].atkSpeed;

            host.onInstallGun += Install;
            host.onShot += SetUpShot;
            host.onCollectItemLevelUp += SetUpHostGetPowerUp;
            host.onRevive += SetUpWhenHostRevive;
            host.onHideAndWaitToRevive += SetUpWhenHostHideAndRevive;
            host.onDestroy += SetUpWhenHostDie;

            isInitFirst = true;
        }
    }

    public void Install()
    {
        if (!isInitFirst)
        {
            return;
        }

        if (!isInstalled)
        {
            miniPetControllers = new List<MiniPetController>();
            // Example: host bullet damage 200 at 25 percent gives each pet 50 damage.
            float tempDamageFromHost = host.gunController.currentDamageOfBullet * percentDamageFromHost / 100f;
            for (int i = 0; i < placeHolders.Count; i++)
            {
                // Parented to the host's parent rather than the host itself.
                GameObject _petClone = (GameObject)Instantiate(miniPetPrefab, placeHolders[i].position, Quaternion.identity, host.transform.parent);
                MiniPetController miniPetController = _petClone.GetComponent<MiniPetController>();
                // A clone without MiniPetController is logged and not tracked, so later host
                // events never reach it.
                if (!miniPetController)
                {
                    Debug.LogError("BodyDivision : MiniPet is Null!");
                    continue;
                }
                // The last argument is 10 for the first placeholder, 20 for the second, and so on.
                miniPetController.Install(host, tempDamageFromHost, atkSpeed, placeHolders[i].transform, 10 + (10 * i));
                miniPetController.element = host.element;
                miniPetControllers.Add(miniPetController);
                host.AddToMyListPet(miniPetController);
            }

            isInstalled = true;
        }
    }

    /// <summary>
    /// Recomputes the same percentage from the host's current bullet damage and pushes it to each
    /// pet.
    /// </summary>
    public void SetUpHostGetPowerUp()
    {
        if (!isInstalled) return;

        var tempDamageFromHost = host.gunController.currentDamageOfBullet * percentDamageFromHost / 100f;
        for (int i = 0; i < miniPetControllers.Count; i++)
        {
            miniPetControllers[i].SetDamageFromHostAgain(tempDamageFromHost);
        }
    }

    /// <summary>
    /// Each pet starts shooting and begins following the host.
    /// </summary>
    public override void SetUpShot()
    {
        if (!isInstalled) return;
        for (int i = 0; i < miniPetControllers.Count; i++)
        {
            miniPetControllers[i].gunController.SetUpShot();
            miniPetControllers[i].StartFollowHost();
        }
    }

    public override void SetUpStopShot()
    {
        if (!isInstalled) return;
        for (int i = 0; i < miniPetControllers.Count; i++)
        {
            miniPetControllers[i].gunController.SetUpStopShot();
        }
    }

    public override void SetUpPauseShot()
    {
        if (!isInstalled) return;
        for (int i = 0; i < miniPetControllers.Count; i++)
        {
            miniPetControllers[i].gunController.PauseShot();
        }
    }

    public override void SetUpResumeShot()
    {
        if (!isInstalled) return;
        for (int i = 0; i < miniPetControllers.Count; i++)
        {
            miniPetControllers[i].gunController.ResumeShot();
        }
    }

    public void SetUpWhenHostRevive()
    {
        if (!isInstalled) return;
        for (int i = 0; i < miniPetControllers.Count; i++)
        {
            miniPetControllers[i].SetUpRevive();
        }
    }

    public void SetUpWhenHostHideAndRevive()
    {
        if (!isInstalled) return;
        for (int i = 0; i < miniPetControllers.Count; i++)
        {
            miniPetControllers[i].HideAndWaitToRevive();
        }
    }

    /// <summary>
    /// Runs on the host's destroy event and tells each tracked pet to destroy itself.
    /// </summary>
    public void SetUpWhenHostDie()
    {
        if (!isInstalled) return;
        for (int i = 0; i < miniPetControllers.Count; i++)
        {
            miniPetControllers[i].SelfDestruction();
        }
    }

    #endregion function 
}
