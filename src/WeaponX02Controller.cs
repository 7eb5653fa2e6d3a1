/*
 * Runs a secondary particle gun driven by its host's events, subscribed once in InitFirst. On the
 * host's install event, the gun is installed on the host. Its damage becomes host bullet damage ×
 * percent / 100 and each sub-gun plays at speed 2. Later level-ups recompute that damage from the
 * host's current value. Shot, stop, pause and resume calls reach the gun only once isInstalled is
 * true.
 */
using UnityEngine;
using PathologicalGames;

public class WeaponX02Controller : IWeaponXController
{
    public GunParticleController gun;

    private IMountController host;
    private float percentDamageFromHost;

    // Use this for initialization
    void Awake()
    {
        ResetData();
    }

    public void InitFirst(IMountController _host, float _percentDamageFromHost)
    {
        if (isInitFirst) return;
        host = _host;
        percentDamageFromHost = _percentDamageFromHost;
        host.onInstallGun += Install;
        host.onShot += SetUpShot;
        host.onCollectItemLevelUp += SetUpHostGetPowerUp;
        host.onBeginSilent += SetUpPauseShot;
        host.onFinishSilent += SetUpResumeShot;
        isInitFirst = true;
    }

    public void Install()
    {
        if (!isInitFirst) return;
        if (!isInstalled)
        {
            gun.Install(host.gameObject, 1);
            // For example, host damage 150 at 40 percent gives 60.
            gun.basicDamage = (host.gunController.currentDamageOfBullet * this.percentDamageFromHost) / 100f;
            for (int i = 0; i < gun.guns.Count; i++)
            {
                gun.guns[i].gunDetail.playbackSpeed = 2.0f;
            }
            gun.SetInfoAgain();
            isInstalled = true;
        }
    }
    public void SetUpHostGetPowerUp()
    {
        if (!isInstalled) return;

        float damage = host.gunController.currentDamageOfBullet * this.percentDamageFromHost / 100f;
        gun.basicDamage = damage;
        // Applies the recomputed damage to the gun.
        gun.SetInfoAgain();
    }

    public override void SetUpShot()
    {
        if (!isInstalled) return;
        gun.SetUpShot();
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
}
