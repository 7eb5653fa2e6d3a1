/*
 * Runs a second gun that fires whenever the host fires. InitFirst stores the level data and
 * subscribes to host events. When the host installs its gun, Install sets this gun's element,
 * damage and attack speed. Shot, silence pause and resume, and level-up pickups are then forwarded
 * to the gun. Each handler does nothing until Install has run.
 */
using PathologicalGames;
using UnityEngine;
using Yield = Yielders;


public class SkillHomingLeavesController : IQuadeviaSkillController {
    public GunController gun;

    // data
    private SkillHomingLeavesInfo skillInfo;

    // state
    private IMountController host;
    private float percentDamageFromHost;
    private int level;
    private bool isInitFirst = false;

    #region initial data

    private void Awake() {
        ResetData();
    }

    public void ResetData() {
        // Only isInstalled is cleared; isInitFirst stays set, so InitFirst still returns early.
        isInstalled = false;
    }

    public void InitFirst (SkillHomingLeavesInfo _skillInfo, IMountController _host, int _level) {
        if (isInitFirst) return;

        skillInfo = _skillInfo;
        host = _host;
        level = _level;

        // level is 1-based into levelInfo.
        percentDamageFromHost = skillInfo.levelInfo[level - 1].percentDamageFromHost;

        host.onInstallGun += Install;
        host.onShot += SetUpShot;
        host.onCollectItemLevelUp += SetUpHostGetPowerUp;
        host.onBeginSilent += SetUpPauseShot;
        host.onFinishSilent += SetUpResumeShot;

        isInitFirst = true;
    }
    #endregion
    #region Hàm dùng chung

    public void Install() {
        if (!isInitFirst) return;
        if (isInstalled) return;

        gun.Install(host.gameObject, level, null);

        gun.currentElementOfBullet = host.element;
        // Damage is a percentage of the host's bullet damage: 200 at 25 percent gives 50.
        gun.basicDamage = host.gunController.currentDamageOfBullet * percentDamageFromHost / 100f;
        gun.basicAttackSpeed = skillInfo.levelInfo[level - 1].atkSpeed;
        gun.SetTempoShotAgain();
        gun.SetInfoAgain();

        CreatePrefabInPoolFirst();
        isInstalled = true;
    }

    /// <summary>
    /// Recomputes that share from the host's current damage so the gun keeps up with host
    /// power-ups.
    /// </summary>
    public void SetUpHostGetPowerUp() {
        if (!isInstalled) return;

        float _tmpNewDamage = host.gunController.currentDamageOfBullet * percentDamageFromHost / 100f;
        gun.basicDamage = _tmpNewDamage;
        gun.SetInfoAgain();
    }

    public override void SetUpShot() {
        if (!isInstalled) return;
        gun.SetUpShot(1f);
    }

    public override void SetUpStopShot() {
        if (!isInstalled) return;
        gun.SetUpStopShot();
    }

    public override void SetUpPauseShot() {
        if (!isInstalled) return;
        gun.PauseShot();
    }

    public override void SetUpResumeShot() {
        if (!isInstalled) return;
        gun.ResumeShot();
    }
    #endregion
}
