/*
 * Runs the fifth boss's fight. Install wires the view's animation callbacks and spawns the
 * aimed-bullet and boulder-bullet controllers. Run starts Show, which plays Appear and then loops
 * Control. Each Control cycle summons a boulder when none exists, tracks it sideways, then fires
 * phase*2 aimed volleys. Control waits on the view's behaviorCharge and behaviorShoot fields,
 * while the view calls OnLiberate to spawn or re-show the boulder and OnShoot to release bullets.
 * Killing the boulder runs OnKilledBoudler, which bursts bullets from the boulder and clears
 * boulderController so the next cycle summons again.
 */
using System;
using System.Collections;
using UnityEngine;

public class Boss05Controller :  IBossController
{
    [Header("[Setup]")]
    public Boss05Object bossView;
    public Boss05BoulderController prefabBoulderController;
    public Boss05BulletController prefabBulletController;
    public Boss05BoulderBulletController prefabBoulderBulletController;

    [Header("Sfx Setting")]
    public AudioClip sfxChargeEnergy;
    public AudioClip sfxShoot;
    public AudioClip sfxSummonShield;

    [Header("[Debug]")]
    public Boss05BoulderController boulderController = null;
    public Boss05BulletController bulletController = null;
    public Boss05BoulderBulletController boulderBulletController = null;

    #region override methods

    public override IEnemyController.TypeEnemy typeEnemy
    {
        get { return IEnemyController.TypeEnemy.Boss05; }
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        OnEventTriggerEnter2D(other);
    }

    /// <summary>
    /// Explode has no yield before its yield break, so it reads boulderController inside
    /// StartCoroutine, before the next line clears it; swapping the two lines would hit a null
    /// reference. The burst grows with phase, for example phase 2 gives 2*4+4 = 12 bullets.
    /// </summary>
    public void OnKilledBoudler()
    {
        StartExplodeBoulderBullets(phase * 4 + 4);
        boulderController = null;
    }

    public override void Install(int level, int index)
    {
        base.Install(level, index);

        // These must be set before Control runs, or the view's charge and shoot animations release
        // nothing.
        bossView.callbackOnShoot = OnShoot;
        bossView.callbackOnLiberate = OnLiberate;

        bulletController = CreateBulletController(transform.position);
        boulderController = null;
        boulderBulletController = CreateBoulderBulletController(transform.position);
    }

    public override void Run()
    {
        base.Run();

        bulletController.Run();
        boulderBulletController.Run();

        StartCoroutine(Show());
    }

    public IEnumerator Show()
    {
        yield return StartAppear();
        yield return StartControl();
    }

    public override void CallEventDie()
    {
        base.CallEventDie();
        GamePlayManager.instance.collectionInfo.numBoss05Killed += 1;
    }

    public override void TakeDamage(float _hpLost)
    {
        base.TakeDamage(_hpLost);

        // Sends hp to the boss health bar after the base class has applied the loss.
        GamePlayManager.instance.bossHealthBar.SetCurrentHp(hp, true);
    }
     
    public Boss05BoulderController CreateBoulerController(Vector3 position)
    {
        // Installed at the boss's atkLevel and then deactivated; OnLiberate calls Run and
        // StartShow to bring it into play.
        Boss05BoulderController controller = this.Spawn(prefabBoulderController, true);

        controller.transform.position = position;
        controller.callbackOnKilled = OnKilledBoudler;
        controller.onPlaySfxSummonShield = () =>
        {
            AudioManager.PlaySound(sfxSummonShield, 1f);
        };
        controller.Install(atkLevel, 0);
        controller.gameObject.SetActive(false);
        
        return controller;
    }

    public Boss05BulletController CreateBulletController(Vector3 position)
    {
        Boss05BulletController controller = this.Spawn(prefabBulletController, false);

        controller.transform.position = position;
        controller.Install(atkLevel, 0);

        return controller;
    }

    public Boss05BoulderBulletController CreateBoulderBulletController(Vector3 position)
    {
        Boss05BoulderBulletController controller = this.Spawn(prefabBoulderBulletController, false);

        controller.transform.position = position;
        controller.Install(atkLevel, 0);

        return controller;
    }

    public override void SetUpHit(Collider2D _bodyOfBullet)
    {
        base.SetUpHit(_bodyOfBullet);

        // Only Skill-tagged colliders matter. An AlchemyBangController on the collider's parent
        // turns the live bullets of both controllers into gold; any other skill clears them.
        if (_bodyOfBullet.CompareTag("Skill"))
        {
            var gameObject = _bodyOfBullet.transform.parent.gameObject;
            var bangController = gameObject.GetComponent<AlchemyBangController>();

            if(bangController != null)
            {
                if(bulletController != null)
                {
                    bulletController.StartChangeBulletIntoGold(bangController);
                }

                if(boulderBulletController != null)
                {
                    boulderBulletController.StartChangeBulletIntoGold(bangController);
                }
            }
            else
            {
                if(bulletController != null)
                {
                    bulletController.StartClearAllBullets();
                }

                if(boulderBulletController != null)
                {
                    boulderBulletController.StartClearAllBullets();
                }
            }
        }
    }

    #endregion

    #region Custom methods

    /// <summary>
    /// Appear on screen
    /// </summary>
    public Coroutine StartAppear()
    {
        return StartCoroutine(Appear());
    }

    public IEnumerator Appear()
    {
        yield return Yielders.FixedUpdate;

        // Placed at y 5 before the view is shown, then glides to y 3.5. Damage and the health bar
        // are enabled only after it arrives.
        body.MovePosition(new Vector2(0, 5));
        bossView.gameObject.SetActive(true);

      

        yield return StartMove(new Vector2(0, 3.5f), 4);

        canBeDamaged = true;
        InstallBossHeatlthBar();
        yield break;
    }

    /// <summary>
    /// Control the boss actions while it is alive
    /// </summary>
    public Coroutine StartControl()
    {
        return StartCoroutine(Control());
    }

    public IEnumerator Control()
    {
        while (true)
        {
            // With no player there is nothing to aim at, so the loop idles one frame at a time.
            if(transformPlayer == null)
            {
                yield return null;
                continue;
            }

            // SummonBoulder waits for the charge animation, during which OnLiberate should create
            // the boulder, so it is checked again before use.
            if (boulderController == null)
            {
                // wait for attack change
                yield return StartWaitForSeconds(1);

                yield return StartSummonBoulder();

                if (boulderController != null)
                {
                    boulderController.StartMoveAround(2);
                }
            }

            yield return StartFollowBoulder(duration: 1);

            yield return StartWaitForSeconds(1);

            if (boulderController != null)
            {
                // Volleys are phase*2, for example 6 at phase 3, 0.2 s apart; phase 0 fires none.
                for (int i = 0; i < phase * 2; i++)
                {
                    yield return StartShoot();
                    yield return StartWaitForSeconds(0.2f);
                }
            }

            yield return bossView.StartIdle();
        }
    }

    public Coroutine StartMove(Vector2 toPosition, float speed)
    {
        return StartCoroutine(Move(toPosition, speed));
    }

    public IEnumerator Move(Vector2 toPosition, float speed)
    {
        while (true)
        {
            yield return Yielders.FixedUpdate;

            // MoveTowards returns the target itself once it is within one step, so the exact
            // Equals check ends the loop. For example 1.5 units at speed 4 takes about 0.375 s.
            Vector2 nextPosition = Vector2.MoveTowards(transform.position, toPosition, speed * fixedDeltaTime);
            body.MovePosition(nextPosition);

            if (nextPosition.Equals(toPosition))
            {
                yield break;
            }
        }
    }

    public Coroutine StartSummonBoulder()
    {
        return StartCoroutine(SummonBoulder());
    }

    public IEnumerator SummonBoulder()
    {
        AudioManager.PlaySound(sfxChargeEnergy, 1f);
        bossView.StartCharge();
        // behaviorCharge becomes null only when the view's OnFinishCharge runs, not when its
        // Charge coroutine ends.
        yield return new WaitUntil(() => bossView.behaviorCharge == null);
    }

    /// <summary>
    /// After a kill, the first call spawns the boulder at the boss's x and y 2.5 and runs it;
    /// otherwise it re-shows the existing boulder there.
    /// </summary>
    public void OnLiberate()
    {
        AudioManager.PlaySound(sfxShoot, 1f);
        if (boulderController == null)
        {
            boulderController = CreateBoulerController(new Vector2(transform.position.x, 2.5f));
            boulderController.Run();
        }

        boulderController.StartShow(new Vector2(transform.position.x, 2.5f));
    }

    public Coroutine StartFollowBoulder(float duration)
    {
        return StartCoroutine(FollowBoulder(duration));
    }

    public IEnumerator FollowBoulder(float duration)
    {
        float speed = 4;
        float t = 0;

        // t grows by fixedDeltaTime/duration each step, so the loop lasts about duration seconds.
        // Only x changes, at 4 units per second, and the loop stops early if the boulder is
        // killed.
        while (t < 1 && boulderController != null)
        {
            Vector2 nextPosition = Vector2.MoveTowards(transform.position, new Vector2(boulderController.transform.position.x, transform.position.y), speed * Time.fixedDeltaTime);
            body.MovePosition(nextPosition);

            yield return Yielders.FixedUpdate;

            t += Time.fixedDeltaTime / duration;
        }
    }

    public Coroutine StartShoot()
    {
       return StartCoroutine(Shoot());
    }

    public IEnumerator Shoot()
    {
        yield return Yielders.FixedUpdate;

        bossView.StartShoot();
        // Waits for the view's OnFinishShoot to clear behaviorShoot, then mirrors the view.
        yield return new WaitUntil(() => bossView.behaviorShoot == null);

        bossView.StartFlip();
    }

    public void OnShoot()
    {
        if (transformPlayer != null)
        {
            AudioManager.PlaySound(sfxShoot, 1f);
            // The single bullet controller moves to the gun each volley and aims along a unit
            // vector from the gun to the player.
            bulletController.transform.position = bossView.holderGun.position;

            Vector2 direction = ((Vector2)transformPlayer.position - (Vector2)bossView.holderGun.position).normalized;
            bulletController.StartShoot3Bullets(direction);
        }
    }

    public Coroutine StartExplodeBoulderBullets(int bulletAmount)
    {
        return StartCoroutine(Explode(bulletAmount));
    }

    public IEnumerator Explode(int bulletAmount)
    {
        boulderBulletController.transform.position = boulderController.transform.position;
        boulderBulletController.StartShoot(bulletAmount);
        boulderController.StopShow();
        yield break;
    }
    #endregion
}
