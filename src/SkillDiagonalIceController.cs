/*
 * Skill that drives its own GunController for a host mount, firing at a percentage of the host's
 * bullet damage. InitFirst stores the level data and subscribes to host events. From then on the
 * host calls Install, SetUpShot, the power-up refresh and the pause and resume on silence. Each
 * hook is ignored until Install has configured the gun and warmed the pools.
 */
using UnityEngine;

public class SkillDiagonalIceController : IQuadeviaSkillController
{
    public GunController gun;

    private SkillDiagonalIceInfo skillInfo;
    private IMountController host;
    private float percentDamageFromHost;
    private float atkSpeed;
    private int level;

    private bool isInitFirst = false;

    #region mono

    private void Awake()
    {
        ResetData();
    }

    #endregion mono

    #region function 

    public void ResetData()
    {
        // Clears only the install flag and leaves isInitFirst as it is, so a later Install
        // reconfigures the gun without a second InitFirst.
        isInstalled = false;
    }

    public void InitFirst(SkillDiagonalIceInfo _skillInfo, IMountController _host, int _level)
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
            // Silence start pauses this gun and silence end resumes it.
            host.onBeginSilent += SetUpPauseShot;
            host.onFinishSilent += SetUpResumeShot;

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
            gun.Install(host.gameObject, level);
            gun.currentElementOfBullet = host.element;
            // Example: host damage 120 at 50 percent gives the gun 60 basic damage.
            gun.basicDamage = host.gunController.currentDamageOfBullet * percentDamageFromHost /100f;
            gun.basicAttackSpeed = atkSpeed;
            gun.SetTempoShotAgain();
            gun.SetInfoAgain();
            CreatePrefabInPoolFirst();

            isInstalled=true;
        }
    }

    public void SetUpHostGetPowerUp()
    {
        if (!isInstalled) return;
        // Recomputed from the host's current damage, so a host power-up scales this gun too.
        var tempDamageFromHost = host.gunController.currentDamageOfBullet * percentDamageFromHost / 100f;
        gun.basicDamage = tempDamageFromHost;
        gun.SetInfoAgain();
    }

    public override void SetUpShot()
    {
        if (!isInstalled) return;
        ((IGunController)gun).SetUpShot(1f);
    }

    public override void SetUpStopShot()
    {
        if (!isInstalled) return;
        gun.SetUpStopShot();
    }

    public override void SetUpPauseShot()
    {
        if (!isInstalled) return;
        gun.PauseShot();
    }

    public override void SetUpResumeShot()
    {
        if (!isInstalled) return;
        gun.ResumeShot();
    }


    #endregion function 
}
