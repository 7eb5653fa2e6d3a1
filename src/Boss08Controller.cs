/*
 * Runs a boss that appears above the arena, glides to its start spot and then cycles through seven
 * attack patterns while a player transform exists. Run starts Show, which waits for Appear to
 * finish before the Control loop begins, and damage is enabled only once the boss arrives. Each
 * pattern coroutine moves the boss to a random spot near a fixed center, plays an animation on
 * viewObject and fires either through one gun controller, created on first use and kept in
 * gunController, or through newly spawned boomerangs. Skill hits turn the gun's live bullets into
 * gold or clear them, and DestroyEnemy despawns all boomerangs and guns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Boss08Controller : IBossController
{
    [Header("[Setup]")]
    public Boss08Object viewObject;
    public Boss08BoomerangController prefabBoomerangController;
    public Boss08GunController prefabGunController;

    [Header("[Debug]")]
    public Boss08GunController gunController;
    /// <summary>
    /// Used only by Appear. The attack patterns pass 0.4 s directly to StartMove.
    /// </summary>
    private float moveDuration = 0.4f;

    [Header("Đạn Xen Kẽ")]
    public float interleavedBulletMinSpeed = 2.5f;
    public float interleavedBulletMaxSpeed = 5f;
    public int interleavedBulletAmount = 16;
    public float interleavedBulletDelay = 0.5f;

    [Header("Húc Tới")]
    public float maxChargeAttackDuration = 2f;
    public float minChargeAttackDuration = 1f;
    public int maxChargeAttackCount = 6;

    public override TypeEnemy typeEnemy
    {
        get
        {
            return TypeEnemy.Boss08;
        }
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        OnEventTriggerEnter2D(other);
    }

    /// <summary>
    /// Callback passed to the swing-hand animation. It aims from hand B at the player, or straight
    /// down when the player is gone, and fires three bullets from hand B.
    /// </summary>
    private void OnShootTrippleBullet()
    {
        if (gunController == null)
        {
            gunController = CreateGunController(transform.position);
        }
        // Example: hand B at (1, 2) and player at (0, -3) give direction (-1, -5). The gun only
        // uses it as an angle.
        Vector2 direction = transformPlayer != null ? (Vector2)transformPlayer.position - (Vector2)viewObject.transformHandB.position : Vector2.down;
        gunController.transform.position = viewObject.transformHandB.position;
        gunController.StartShootTrippleBullet(direction);
    }

    private void OnShootBoomerang()
    {
        Vector3 spawnPosition = viewObject.transformHead.position;
        // Vertical gap from the head to the player, negative when the player is below. It is -4
        // when the player is gone.
        float distance = transformPlayer != null ? (transformPlayer.position.y - spawnPosition.y) : -4f;
        Boss08BoomerangController boomerangController = CreateBoomerangController(spawnPosition);
        // Passes 1 when the boss is right of x = 0, and -1 otherwise, including at exactly 0.
        boomerangController.StartShoot(transform.position.x > 0 ? 1 : -1, distance);
    }

    public Boss08BoomerangController CreateBoomerangController(Vector3 spawnPosition)
    {
        // Every boomerang is a new spawn positioned, installed with the boss's atkLevel and index
        // 0, then started. Nothing here keeps a reference, so DestroyEnemy finds them through
        // DespawnAll.
        Boss08BoomerangController boomerangController = this.Spawn<Boss08BoomerangController>(prefabBoomerangController, false);
        boomerangController.transform.position = spawnPosition;
        boomerangController.Install(atkLevel, 0);
        boomerangController.Run();
        return boomerangController;
    }

    public Boss08GunController CreateGunController(Vector3 spawnPosition)
    {
        Boss08GunController gunController = this.Spawn<Boss08GunController>(prefabGunController, false);
        gunController.transform.position = spawnPosition;
        gunController.Install(atkLevel, 0);
        gunController.Run();
        return gunController;
    }

    public override void Install(int level, int index)
    {
        base.Install(level, index);
        // Hidden until Appear teleports the boss into place, so it does not show at its spawn
        // point.
        viewObject.gameObject.SetActive(false);
        viewObject.transfromChargeEffect.gameObject.SetActive(false);
    }

    public override void Run()
    {
        base.Run();
        StartShow();
    }

    public override void TakeDamage(float _hpLost)
    {
        base.TakeDamage(_hpLost);
        // hp is read after the base call, so the bar shows whatever value the base damage handling
        // left.
        GamePlayManager.instance.bossHealthBar.SetCurrentHp(hp, true);
    }

    public override void SetUpHit(Collider2D _bodyOfBullet)
    {
        base.SetUpHit(_bodyOfBullet);
        // Only Skill-tagged colliders matter. If the collider's parent carries an
        // AlchemyBangController, the gun's bullets become gold; any other skill clears them.
        // Before the gun exists, neither happens.
        if (_bodyOfBullet.CompareTag("Skill"))
        {
            GameObject effect = _bodyOfBullet.transform.parent.gameObject;
            AlchemyBangController alchemyBangController = effect.GetComponent<AlchemyBangController>();
            if (alchemyBangController != null)
            {
                if (gunController != null)
                {
                    gunController.StartChangeBulletIntoGold(alchemyBangController);
                }
            }
            else
            {
                if (gunController != null)
                {
                    gunController.StartClearAllBullets();
                }
            }
        }
    }
    public override void DestroyEnemy()
    {
        // Spawned helpers are despawned before the base teardown so no boomerang or gun outlives
        // the boss.
        this.DespawnAll<Boss08BoomerangController>(prefabBoomerangController);
        this.DespawnAll<Boss08GunController>(prefabGunController);
        base.DestroyEnemy();
    }

    public Coroutine StartShow()
    {
        return StartCoroutine(Show());
    }

    public IEnumerator Show()
    {
        // Appear must finish first, because Control starts attacking at once and Appear is what
        // enables damage.
        yield return StartAppear();
        yield return StartControl();
    }

    public Coroutine StartAppear()
    {
        return StartCoroutine(Appear());
    }

    public IEnumerator Appear()
    {
        // Waits for a physics step before MovePosition teleports the hidden body to (0, 10). It
        // then becomes visible and glides down to (0, 2).
        yield return Yielders.FixedUpdate;
        body.MovePosition(new Vector2(0f, 10f));
        viewObject.gameObject.SetActive(true);
        yield return StartMove(new Vector2(0f, 2f), moveDuration);
        // Damage and the health bar start only after the entrance move ends.
        canBeDamaged = true;
        InstallBossHeatlthBar();
        yield return null;
    }

    Vector2 GetNextPosition(Vector2 centerPosition, Vector2 maxRange)
    {
        Vector2 toPosition = Vector2.zero;
        // The horizontal offset has a random sign and a size between 0.25 and maxRange.x. Example:
        // center (0, 2) and range (1, 1) give x in [-1, -0.25] or [0.25, 1] and y in [1, 3].
        toPosition.x = centerPosition.x + (Random.value < 0.5f ? 1 : -1) * Random.Range(0.25f, maxRange.x);
        toPosition.y = centerPosition.y + Random.Range(-maxRange.y, maxRange.y);
        return toPosition;
    }

    public Coroutine StartControl()
    {
        return StartCoroutine(Control());
    }

    public IEnumerator Control()
    {
        // The seven behavior ids are shuffled once. Every cycle replays that same order, refilling
        // listBehaviorUsing when it empties. transformPlayer is checked only between patterns, so
        // a running pattern always completes.
        int count = 7;
        List<int> listBehaviors = new List<int>(count);
        for (int i = 0; i < count; i++)
        {
            listBehaviors.Add(i);
        }
        listBehaviors.Shuffle();
        List<int> listBehaviorUsing = new List<int>(listBehaviors);
        while (transformPlayer != null)
        {
            if (listBehaviorUsing.Count == 0)
            {
                listBehaviorUsing.AddRange(listBehaviors);
            }
            int behavior = listBehaviorUsing[0];
            listBehaviorUsing.RemoveAt(0);
            // Each case yields on the pattern's coroutine, so patterns never overlap.
            switch (behavior)
            {
                case 0:
                    yield return StartShootInterleavedBulletAll();
                    break;

                case 1:
                    yield return StartShootBoomerangAll();
                    break;

                case 2:
                    yield return StartShootZigzagBulletAll();
                    break;

                case 3:
                    yield return StartShootTrippleBulletAll();
                    break;

                case 4:
                    yield return StartShootVortexBulletAll();
                    break;

                case 5:
                    yield return StartShootSweepBulletAll();
                    break;

                case 6:
                    yield return StartChargeAttackAll();
                    break;
            }
        }
    }

    public Coroutine StartMove(Vector3 toPosition, float moveDuration)
    {
        return StartCoroutine(Move(toPosition, moveDuration));
    }

    public IEnumerator Move(Vector3 toPosition, float duration)
    {
        // z stays at its starting value, while a Vector2 target converts to z = 0.
        Vector3 fromPosition = transform.position;
        Vector3 nextPosition = fromPosition;
        float progress = 0f;
        while (true)
        {
            yield return Yielders.FixedUpdate;
            // Example: with fixedDeltaTime 0.02, a 0.4 s move takes 20 physics steps.
            progress += fixedDeltaTime / duration;
            nextPosition.x = Mathf.SmoothStep(fromPosition.x, toPosition.x, progress);
            nextPosition.y = Mathf.SmoothStep(fromPosition.y, toPosition.y, progress);
            body.MovePosition(nextPosition);
            // SmoothStep clamps progress to [0, 1], so once progress reaches 1, x and y equal the
            // target exactly. The exit test is an exact vector comparison.
            if (nextPosition.Equals(toPosition))
            {
                yield break;
            }
        }
    }

    public Coroutine StartChargeAttackAll()
    {
        return StartCoroutine(ChargeAttackAll());
    }

    public IEnumerator ChargeAttackAll()
    {
        // Each round moves, arms the body collider, plays the wind-up with the charge effect
        // shown, then dashes toward the player. Afterwards it returns to idle and disables the
        // collider until the next wind-up.
        for (int i = 0; i < maxChargeAttackCount; i++)
        {
            Vector2 centerPosition = new Vector2(0f, 1.5f);
            Vector2 toPosition            = centerPosition;
            toPosition.x = centerPosition.x + (Random.value < 0.5f ? 1 : -1) * Random.Range(1f, 2.5f);
            toPosition.y = centerPosition.y + Random.Range(-.5f, 1f);
            yield return StartMove(toPosition, 0.4f);
            viewObject.bodyCollider.enabled = true;
            yield return StartWaitForSeconds(0.2f);
            viewObject.transfromChargeEffect.gameObject.SetActive(true);
            yield return viewObject.StartReadyChargeAttack();
            yield return StartWaitForSeconds(0.6f);
            viewObject.transfromChargeEffect.gameObject.SetActive(false);
            viewObject.StartCastChargeAttack();
            // The fraction i / maxChargeAttackCount never reaches 1, so no charge gets the full
            // minimum. Example: defaults 2, 1 and 6 give 2 s for i = 0 and about 1.17 s for i = 5.
            float chargeDuration = Mathf.Lerp(maxChargeAttackDuration, minChargeAttackDuration, ((float)i / (float)maxChargeAttackCount));
            yield return StartChargeAttack(chargeDuration);
            viewObject.StartIdle();
            viewObject.bodyCollider.enabled = false;
        }
        // After the last dash the boss returns to (0, 2.5) with its collider re-enabled, then
        // rests 0.8 s.
        yield return StartMove(new Vector3(0f, 2.5f, 0f), 0.4f);
        viewObject.bodyCollider.enabled = true;
        yield return StartWaitForSeconds(0.8f);
    }

    public Coroutine StartShootBoomerangAll()
    {
        return StartCoroutine(ShootBoomerangAll());
    }

    public IEnumerator ShootBoomerangAll()
    {
        // Six throws, each from a fresh spot 1 to 2.5 units left or right of (0, 2.5).
        for (int i = 0; i < 6; i++)
        {
            Vector2 centerPosition = new Vector2(0f, 2.5f);
            Vector2 toPosition            = Vector2.zero;
            toPosition.x = centerPosition.x + ((Random.value < 0.5f ? 1 : -1) * Random.Range(1f, 2.5f));
            toPosition.y = centerPosition.y + Random.Range(-1f, 1f);
            yield return StartMove(toPosition, 0.4f);
            yield return StartShootBoomerang();
        }
        viewObject.StartIdle();
    }

    public Coroutine StartShootZigzagBulletAll()
    {
        return StartCoroutine(ShootZigzagBulletAll());
    }

    public IEnumerator ShootZigzagBulletAll()
    {
        for (int i = 0; i < 3; i++)
        {
            Vector2 centerPosition = new Vector2(0f, 2f);
            Vector2 toPosition            = Vector2.zero;
            toPosition.x = centerPosition.x + ((Random.value < 0.5f ? 1 : -1) * Random.Range(1f, 2.5f));
            toPosition.y = centerPosition.y + Random.Range(-1f, 1f);
            yield return StartMove(toPosition, 0.4f);
            // Not awaited. The 1 s wait is the only spacing before the next move.
            StartShootZigzagBullets();
            yield return StartWaitForSeconds(1f);
        }
    }

    public Coroutine StartShootVortexBulletAll()
    {
        return StartCoroutine(ShootVortexBulletAll());
    }

    public IEnumerator ShootVortexBulletAll()
    {
        // A single round: one charge animation, then a 2 s vortex turning +60 degrees followed by
        // one turning -60 degrees.
        for (int i = 0; i < 1; i++)
        {
            yield return StartMove(GetNextPosition(new Vector2(0f, 2f), new Vector2(1f, 1f)), 0.4f);
            yield return viewObject.StartChargeShoot();
            yield return StartShootVortexBullets(60f, 2f);
            yield return StartShootVortexBullets(-60f, 2f);
            yield return StartWaitForSeconds(0.4f);
            viewObject.StartIdle();
        }
    }

    public Coroutine StartShootTrippleBulletAll()
    {
        return StartCoroutine(ShootTrippleBulletAll());
    }

    public IEnumerator ShootTrippleBulletAll()
    {
        for (int i = 0; i < 3; i++)
        {
            Vector2 centerPosition = new Vector2(0f, 2.5f);
            Vector2 toPosition            = Vector2.zero;
            toPosition.x = centerPosition.x + (Random.value < 0.5f ? 1 : -1) * Random.Range(1f, 2f);
            toPosition.y = centerPosition.y + Random.Range(-.5f, 0.5f);
            yield return StartMove(toPosition, 0.4f);
            // Four swings alternate the facing. Each swing aims at the player's current position
            // through OnShootTrippleBullet.
            viewObject.SetFlip(false);
            yield return StartShootTrippleBullets();
            viewObject.SetFlip(true);
            yield return StartShootTrippleBullets();
            viewObject.SetFlip(false);
            yield return StartShootTrippleBullets();
            viewObject.SetFlip(true);
            yield return StartShootTrippleBullets();
            viewObject.SetFlip(false);
            yield return StartWaitForSeconds(0.4f);
        }
    }

    public Coroutine StartShootSweepBulletAll()
    {
        return StartCoroutine(ShootSweepBulletAll());
    }

    public IEnumerator ShootSweepBulletAll()
    {
        for (int i = 0; i < 2; i++)
        {
            yield return StartMove(GetNextPosition(new Vector2(0f, 2f), new Vector2(1f, 1f)), 0.4f);
            yield return StartShootSweepBullet();
        }
    }

    public Coroutine StartShootInterleavedBulletAll()
    {
        return StartCoroutine(ShootInterleavedBulletAll());
    }

    public IEnumerator ShootInterleavedBulletAll()
    {
        for (int i = 0; i < 3; i++)
        {
            yield return StartMove(GetNextPosition(new Vector2(0f, 2f), new Vector2(1f, 1f)), 0.4f);
            // The number passed in does not set the bullet count. ShootSpeedBullets uses
            // interleavedBulletAmount.
            yield return StartShootInterleavedBullets(10);
        }
    }

    public Coroutine StartShootBoomerang()
    {
        return StartCoroutine(ShootBoomerang());
    }

    public IEnumerator ShootBoomerang()
    {
        // Faces according to which side of x = 0 the boss is on. The animation invokes
        // OnShootBoomerang at its throw moment.
        viewObject.SetFlip(transform.position.x < 0f);
        yield return viewObject.StartHeadAttackAnimation(OnShootBoomerang);
        viewObject.SetFlip(false);
        viewObject.StartIdle();
    }

    public Coroutine StartShootInterleavedBullets(int amount)
    {
        return StartCoroutine(ShootSpeedBullets(amount));
    }

    public IEnumerator ShootSpeedBullets(int amount)
    {
        if (gunController == null)
        {
            gunController = CreateGunController(transform.position);
        }
        yield return viewObject.StartChargeShoot();
        // The gun moves to the charge point only after the charge animation, so it tracks where
        // the boss ended up.
        gunController.transform.position = viewObject.transformCharge.position;
        gunController.StartShootSpeadBullets(false, interleavedBulletAmount, interleavedBulletMinSpeed);
        // Example: 16 bullets put the first ring at 0, 22.5, 45 degrees and so on, and the second
        // ring at 11.25, 33.75 degrees and so on, filling the gaps.
        yield return new WaitForSeconds(interleavedBulletDelay);
        gunController.StartShootSpeadBullets(true, interleavedBulletAmount, interleavedBulletMaxSpeed);
        yield return new WaitForSeconds(0.4f);
        viewObject.StartIdle();
    }

    public Coroutine StartShootZigzagBullets()
    {
        return StartCoroutine(ShootZigzagBullets());
    }

    public IEnumerator ShootZigzagBullets()
    {
        if (gunController == null)
        {
            gunController = CreateGunController(transform.position);
        }
        viewObject.SetFlip(transform.position.x > 0f);
        yield return viewObject.StartSingleShoot();
        yield return StartWaitForSeconds(0.4f);
        gunController.transform.position = viewObject.transformHandB.position;
        Vector3 randomPosition = Vector3.zero;
        // The target is a random point 3 units below the origin, with x between -1.5 and 1.5. The
        // shot aims from hand B toward it.
        randomPosition.x = Random.Range(-1.5f, 1.5f);
        randomPosition.y = -3f;
        // Runs alongside the shot, lifting the boss 1 unit over 0.2 s.
        StartRecoil(1f);
        gunController.StartShootZigzagBullet((Vector2)randomPosition - (Vector2)viewObject.transformHandB.position);
        yield return StartWaitForSeconds(0.4f);
        viewObject.SetFlip(false);
        viewObject.StartIdle();
    }

    public Coroutine StartShootVortexBullets(float maxAngle, float duration)
    {
        return StartCoroutine(ShootVortexBullets(maxAngle, duration));
    }

    public IEnumerator ShootVortexBullets(float maxAngle, float duration)
    {
        if (gunController == null)
        {
            gunController = CreateGunController(transform.position);
        }
        // Each vortex fires from the charge point. The wait lasts until the gun's vortex coroutine
        // ends.
        gunController.transform.position = viewObject.transformCharge.position;
        yield return gunController.StartShootVortexBullets(maxAngle, duration);
    }

    public Coroutine StartShootTrippleBullets()
    {
        return StartCoroutine(ShootTrippleBullets());
    }

    /// <summary>
    /// The swing animation calls OnShootTrippleBullet during the swing, and idle resumes after it
    /// ends.
    /// </summary>
    public IEnumerator ShootTrippleBullets()
    {
        yield return viewObject.StartSwingHand(OnShootTrippleBullet);
        viewObject.StartIdle();
    }

    public Coroutine StartShootSweepBullet()
    {
        return StartCoroutine(ShootSweepBullet());
    }

    public IEnumerator ShootSweepBullet()
    {
        if (gunController == null)
        {
            gunController = CreateGunController(transform.position);
        }
        gunController.transform.position = transform.position;
        Vector3 randomPosition = Vector3.zero;
        // This is the int overload, so x is one of -2, -1, 0 or 1.
        randomPosition.x = Random.Range(-2, 2);
        randomPosition.y = -3f;
        yield return viewObject.StartDoubleShoot();
        yield return StartWaitForSeconds(0.4f);
        // The shake runs alongside the sweep and never ends on its own, so it must be stopped once
        // the sweep finishes.
        Coroutine behaviorShake = StartShakeAndRecoil();
        // The gun alternates between the two hand transforms while it sweeps.
        yield return gunController.StartShootSweepBullet((Vector2)randomPosition - (Vector2)transform.position, viewObject.transformHandA, viewObject.transformHandB);
        StopCoroutine(behaviorShake);
        viewObject.StartIdle();
    }

    public Coroutine StartChargeAttack(float chargeDuration)
    {
        return StartCoroutine(ChargeAttack(chargeDuration));
    }

    public IEnumerator ChargeAttack(float chargeDuration)
    {
        float chargeDistance = 10f;
        // Aims at the player's position at the moment the dash starts, or straight down when there
        // is no player.
        Vector2 chargeDirection = transformPlayer != null ? ((Vector2)transformPlayer.position - (Vector2)transform.position).normalized : Vector2.down;
        Vector3 toPosition = transform.position + chargeDistance * (Vector3)chargeDirection;
        Vector3 fromPosition = transform.position;
        Vector3 nextPosition = fromPosition;
        // Rotation from facing down to the dash direction, mapped into (-180, 180] so the turn
        // takes the short way. Example: a dash to the right gives 90, and a dash to the left gives
        // 270, which becomes -90.
        float rotationAngle = Quaternion.FromToRotation(Vector2.down, chargeDirection).eulerAngles.z;
        rotationAngle = rotationAngle > 180 ? rotationAngle - 360 : rotationAngle;
        float progress = 0f;
        while (progress < 1f)
        {
            // The body turns first, over about 0.2 s, and only then moves.
            progress += (Time.deltaTime / 0.2f);
            transform.localEulerAngles = new Vector3(0, 0, Mathf.SmoothStep(0, rotationAngle, progress));
            yield return Yielders.FixedUpdate;
        }
        progress = 0f;
        while (true)
        {
            yield return Yielders.FixedUpdate;
            progress += fixedDeltaTime / chargeDuration;
            // Eases 10 units along the direction over chargeDuration. The exact-equality exit
            // works because SmoothStep clamps progress at 1.
            nextPosition.x = Mathf.Lerp(fromPosition.x, toPosition.x, Mathf.SmoothStep(0f, 1f, progress));
            nextPosition.y = Mathf.Lerp(fromPosition.y, toPosition.y, Mathf.SmoothStep(0f, 1f, progress));
            body.MovePosition(nextPosition);
            if (nextPosition.Equals(toPosition))
            {
                break;
            }
        }
        // Clears the dash tilt so later animations start upright.
        transform.localEulerAngles = Vector3.zero;
    }

    public Coroutine StartShakeAndRecoil()
    {
        return StartCoroutine(ShakeAndRecoil());
    }
    public IEnumerator ShakeAndRecoil()
    {
        Vector3 anchorPosition = transform.position;
        Vector3 newAnchorPosition = anchorPosition;
        // Each physics step raises the anchor by 0.01 and places the boss at a random point within
        // 0.1 of it, so the boss drifts upward while jittering.
        float radius = 0.1f;
        do
        {
            newAnchorPosition.y += 0.01f;
            anchorPosition = newAnchorPosition;
            // Writes transform.position directly rather than going through the body.
            transform.position = anchorPosition + (Vector3)(Random.insideUnitCircle * radius);
            yield return Yielders.FixedUpdate;
        }
        while (true);
    }

    public Coroutine StartRecoil(float recoilDistance)
    {
        return StartCoroutine(Recoil(recoilDistance));
    }

    public IEnumerator Recoil(float recoilDistance)
    {
        float recoilDuration = 0.2f;
        Vector3 fromPosition = transform.position;
        Vector3 toPosition = fromPosition;
        // Example: recoil 1 from y = 2 eases to y = 3 over 0.2 s. The do-while applies at least
        // one step even when progress starts at 1.
        toPosition.y += recoilDistance;
        Vector3 position = transform.position;
        float progress = 0f;
        do
        {
            progress += (fixedDeltaTime / recoilDuration);
            position.y = Mathf.SmoothStep(fromPosition.y, toPosition.y, progress);
            transform.position = position;
            yield return Yielders.FixedUpdate;
        }
        while (progress < 1f);
    }

}
