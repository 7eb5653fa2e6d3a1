/*
 * Drives a boss that alternates summoning shadow clones with attacking through them, all as Unity
 * coroutines on one component. Run starts RoutineControl, which waits for the entry move and then
 * loops forever. Each cycle runs one summon routine (a spread of shadows, or three rounds of
 * relocate, spawn and shuriken fans) and then one of four attack routines that launch, convert or
 * aim the shadows. listShadowController is the shared state: CreateShadowController adds to it,
 * the attacks remove the shadows they launch, and OnDestroyShadow, wired as each shadow's destroy
 * callback, drops any shadow that dies first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss03Controller : IBossController
{
    [Header("[Setup]")]
    public Transform handHolder;
    public Boss03ShadowController prefabShadowController;
    public Boss03MiniShadowController prefabMiniShadowController;
    public Boss03ShurikenController prefabShurikenController;

    [Header("Sfx Setting")]
    public AudioClip sfxCallCloneRush;
    public AudioClip sfxShootShuriken;
    public AudioClip sfxGetEnergy;
    public AudioClip sfxCloning;
    public AudioClip sfxCloneMove;

    /// <summary>
    /// Shadows the attack routines act on; Install clears it, and entries leave when launched or
    /// destroyed.
    /// </summary>
    [Header("[Debug]")] public List<Boss03ShadowController> listShadowController;

    public override IEnemyController.TypeEnemy typeEnemy
    {
        get { return TypeEnemy.Boss03; }
    }

    /// <summary>
    /// Reached from each shadow's DestroyEnemy through callbackOnDestroy; the Contains check makes
    /// it a no-op for shadows an attack already removed when launching them.
    /// </summary>
    public void OnDestroyShadow(Boss03ShadowController destroyedShadowController)
    {
        if (listShadowController.Contains(destroyedShadowController))
            listShadowController.Remove(destroyedShadowController);
    }

    public Boss03ShurikenController CreateShurikenController(Vector3 position)
    {

        // The caller must still call Run and StartShoot, as ShootShurikenToPlayer does.
        var shuriken = Spawn(prefabShurikenController);
        shuriken.transform.position = position;
        shuriken.Install(atkLevel, 0);
        return shuriken;
    }

    public Boss03ShadowController CreateShadowController(Vector3 position)
    {
        var shadow = Spawn(prefabShadowController);
        listShadowController.Add(shadow);
        // Depth follows the list size after the add, so the first shadow gets z 3 and the second z
        // 5, putting later shadows deeper while the list grows.
        position.z = 2 * listShadowController.Count + 1;
        shadow.transform.position = position;
        shadow.Install(atkLevel, 0);
        // Set after Install, because the shadow's Install clears callbackOnDestroy and would wipe
        // an earlier assignment.
        shadow.callbackOnDestroy = OnDestroyShadow;
        shadow.Run();
        return shadow;
    }

    public override void Install(int level, int index)
    {
        base.Install(level, index);
        // Clearing after base install drops shadows left from an earlier run; the boss then waits
        // at (0, 10), the point RoutineAppear starts from.
        listShadowController.Clear();
        transform.position = new Vector3(0, 10f);
    }

    public override void Run()
    {
        // Nothing starts, not even base.Run, while GetMount() returns null.
        if (GamePlayManager.instance.playerManager.GetMount() == null) return;
        base.Run();
        StartCoroutine(RoutineControl());
    }

    public override void CallEventDie()
    {
        base.CallEventDie();
        GamePlayManager.instance.collectionInfo.numBoss03Killed++;
    }

    public override void TakeDamage(float _hpLost)
    {
        base.TakeDamage(_hpLost);
        // Pushes the remaining hp to the boss health bar after the base damage handling.
        GamePlayManager.instance.bossHealthBar.SetCurrentHp(hp);
    }

    public Boss03MiniShadowController CreateMiniShadowController(Vector3 position)
    {
        // Mini shadows are not added to listShadowController, so the attack routines never touch
        // them.
        var shadow = Spawn(prefabMiniShadowController);
        shadow.transform.position = position;
        shadow.Install(atkLevel, 0);
        return shadow;
    }

    IEnumerator RoutineAppear()
    {
        myAnimator.SetTrigger("Idle");
        yield return new WaitForFixedUpdate();
        transform.position = new Vector3(0, 10f, 0);
        // Glides from y 10 to (0, 2.5) with smooth time 0.2 and ends once within 0.2 units.
        yield return StartActionSmoothDampTo(new Vector3(0, 2.5f, 0), 0.2f);
        yield break;
    }

    IEnumerator RoutineControl()
    {
        yield return StartCoroutine(RoutineAppear());
        // The health bar check runs alongside and is not awaited.
        StartCoroutine(CheckShowBossHealthBar());

        // -1 stands for no action yet, so the first draw accepts any value.
        int actionSummon = -1;
        int actionSummonLast = -1;
        int actionAttack = -1;
        int actionAttackLast = -1;
        // Redraws until each action differs from the previous one. Attack has four values (0 to
        // 3), so no attack repeats back to back. Summon has only two values, so after the first
        // cycle it strictly alternates, for example 1, 0, 1, 0.
        System.Action onChangeActions = () =>
        {
            // action attack
            actionAttackLast = actionAttack;
            while (actionAttack == actionAttackLast) actionAttack = Random.Range(0, 4);

            // action summon
            actionSummonLast = actionSummon;
            while (actionSummon == actionSummonLast) actionSummon = Random.Range(0, 2);
        };

        while (true)
        {
            // While there is no player, it waits frame by frame without choosing actions.
            if (transformPlayer == null)
            {
                yield return null;
                continue;
            }

            onChangeActions.Invoke();

            switch (actionSummon)
            {
                case 0:
                    // The shadow count scales with Percent: Percent 0.5 gives RoundToInt(3) = 3
                    // shadows, and Percent 1 gives 6.
                    yield return StartSpawnAllShadow(Mathf.RoundToInt((6f * Percent)));
                    break;
                default:
                    yield return StartCoroutine(RoutineSpawnShadowAndShootShuriken());
                    break;
            }
            // Each attack is awaited to its end, followed by a one-second pause, before the next
            // cycle redraws both actions.
            switch (actionAttack)
            {
                case 0:
                    // Yielding the Coroutine returned by a Start* method waits until that routine
                    // finishes.
                    yield return StartMoveAndShootAllShadowDown();
                    yield return StartCoroutine(WaitForSeconds(1f));
                    break;
                case 1:
                    yield return StartShootAllShadowToPlayer();
                    yield return StartCoroutine(WaitForSeconds(1f));
                    break;
                case 2:
                    yield return StartChangeAllShadowToMiniShadow();
                    yield return StartCoroutine(WaitForSeconds(1f));
                    break;
                default:
                    yield return StartCoroutine(RoutineShootAllShadowDown());
                    yield return StartCoroutine(WaitForSeconds(1f));
                    break;
            }
        }
    }

    IEnumerator RoutineMove(Vector2 destination, float duration)
    {
        yield return StartActionSmoothDampTo(destination, duration);
    }

    /// <summary>
    /// Runs three rounds. Each round starts a move to a random spot, spawns shadows, waits for the
    /// move, then fires shuriken fans from the boss and from every listed shadow. The move only
    /// begins after its first FixedUpdate yield, so the shadows spawn at the spot the boss is
    /// leaving.
    /// </summary>
    IEnumerator RoutineSpawnShadowAndShootShuriken()
    {
        for (int i = 0; i < 3; i++)
        {
            Coroutine coroutineMove = null;

            Vector2 destination = GetNextPosition();
            float duration = 0.3f;
            coroutineMove = StartCoroutine(RoutineMove(destination, duration));

            // For example, Percent 1 spawns RoundToInt(2) = 2 shadows per round.
            for (int j = 0; j < Mathf.RoundToInt(2f * Percent); j++)
            {
                var shadow = CreateShadowController(transform.position);
            }
            yield return coroutineMove;
            yield return StartCoroutine(RoutineShootAllShuriken());
            yield return StartCoroutine(WaitForSeconds(0.8f));
        }
        yield return StartCoroutine(WaitForSeconds(1f));
    }

    IEnumerator RoutineShootAllShuriken()
    {
        // Starts one fan from the boss's hand and one from each listed shadow's hand without
        // waiting for them; the fans continue on their own after this routine yields one frame.
        StartShootShurikenToPlayer(myAnimator, handHolder);
        for (int i = 0; i < listShadowController.Count; i++)
        {
            StartShootShurikenToPlayer(listShadowController[i].animator, listShadowController[i].transformHand);
        }
        yield return null;
    }

    public Coroutine StartShootShurikenToPlayer(Animator animatorSource, Transform transformSource)
    {
        return StartCoroutine(ShootShurikenToPlayer(animatorSource, transformSource));
    }

    public IEnumerator ShootShurikenToPlayer(Animator animatorSource,Transform transformSource)
    {
        // Stops if the player or the source animator is gone. The check repeats after the 0.1 s
        // wind-up because either can be destroyed during it.
        if(transformPlayer == null || animatorSource == null){
            yield break;
        }
        animatorSource.SetTrigger("Shoot");
        yield return StartCoroutine(WaitForSeconds(0.1f));
        AudioManager.PlaySound(sfxShootShuriken);
        if(transformPlayer == null || animatorSource == null){
            yield break;
        }
        var direction = (Vector2)transformPlayer.position - (Vector2)transformSource.position;
        direction.Normalize();
        // Fires five shurikens, i from -2 to 2, each turned 30 * i degrees about z from the aim
        // line: -60, -30, 0, 30 and 60 degrees, all at speed 4.
        int min = -2;
        int max = 2;
        for (int i = min; i <= max; i++)
        {
            var shuriken = CreateShurikenController(transformSource.position);
            // A null spawn skips only that one shuriken.
            if(shuriken == null){
                continue;
            }
            Vector3 shootDirection = Quaternion.Euler(0, 0, 30 * i) * direction;
            float speed = 4f;
            shuriken.Run();
            shuriken.StartShoot(shootDirection, speed);
        }
    }

    public Coroutine StartSpawnMiniShadow(Vector3 position)
    {
        return StartCoroutine(SpawnMiniShadow(position));
    }

    IEnumerator SpawnMiniShadow(Vector3 position)
    {
        // Sets up one mini shadow at once: run, play Sting, start the out-of-camera check and home
        // on the player. Nothing here waits.
        var clone = CreateMiniShadowController(position);
        clone.Run();
        clone.animator.SetTrigger("Sting");
        clone.StartAutoDestroy();
        clone.StartFollow(transformPlayer);
        yield break;
    }

    public Coroutine StartSpawnAllShadow(int amount)
    {
        return StartCoroutine(SpawnAllShadow(amount));
    }

    IEnumerator SpawnAllShadow(int amount)
    {
        // The summon wind-up takes 0.5 s plus 1 s with sounds, then one shadow is released every
        // 0.1 s.
        myAnimator.SetTrigger("Summon");
        yield return StartCoroutine(WaitForSeconds(0.5f));
        AudioManager.PlaySound(sfxGetEnergy);
        yield return StartCoroutine(WaitForSeconds(1f));
        AudioManager.PlaySound(sfxCloning);
        Dictionary<Boss03ShadowController, Coroutine> dictCoroutine = new Dictionary<Boss03ShadowController, Coroutine>();
        for (int i = 0; i < amount; i++)
        {
            // Each shadow spawns on the boss and glides out to its target over 0.2 s.
            var shadow = CreateShadowController(transform.position);
            Vector2 centerPosition = new Vector2(0, 3f);
            var toPosition = Vector2.zero;
            // Targets lie 0.25 to 3 units left or right of x 0, so never within 0.25 of the
            // centre, with y between 1 and 5.
            toPosition.x = Random.Range(0.25f, 3f) * (Random.value >= 0.5f ? 1 : -1) + centerPosition.x;
            toPosition.y = Random.Range(-2f, 2) + centerPosition.y;
            shadow.StartMove(toPosition, 0.2f);
            AudioManager.PlaySound(sfxCloneMove);
            yield return StartCoroutine(WaitForSeconds(0.1f));
        }
        yield return StartCoroutine(WaitForSeconds(0.2f));
    }

    IEnumerator RoutineGatherAllShadow()
    {
        for (int i = 0; i < listShadowController.Count; i++)
        {
            var shadow = listShadowController[i];
            // Pulls every listed shadow onto the boss's current position over 0.1 s, then waits 2
            // s.
            shadow.StartMove(transform.position, 0.1f);
        }
        yield return StartCoroutine(WaitForSeconds(2f));
    }
    public Coroutine StartMoveAndShootAllShadowDown()
    {
        return StartCoroutine(MoveAndShootAllShadowDown());
    }

    IEnumerator MoveAndShootAllShadowDown()
    {
        // Repeats until no shadows remain or the player is gone. In each round the boss and all
        // shadows line up above the player's x at y 3, then one or two shadows dive downward, with
        // a one-second gap between rounds.
        while (true)
        {
            if(transformPlayer == null){
                break;
            }
            Vector2 destination = transform.position;
            destination.x = transformPlayer.position.x;
            destination.y = 3f;
            // move to position
            {
                float duration = 0.1f;
                StartCoroutine(RoutineMove(destination, duration));
                // A fixed 0.1 s wait is used here instead of awaiting the boss's smooth damp,
                // which only ends within 0.2 units of the target.
                yield return new WaitForSeconds(duration);
                if(listShadowController.Count == 0){
                    break;
                }
                List<Coroutine> listCoroutineMoveShadow = new List<Coroutine>();
                for (int i = 0; i < listShadowController.Count; i++)
                {
                    // A shadow's later StartMove stops its earlier move, so each shadow has
                    // exactly this move running.
                    listCoroutineMoveShadow.Add(listShadowController[i].StartMove(destination, duration));
                }
                // Waiting on each move coroutine in turn finishes only when all of them have
                // finished.
                for (int i = 0; i < listCoroutineMoveShadow.Count; i++)
                {
                    yield return listCoroutineMoveShadow[i];
                }
            }

            myAnimator.SetTrigger("Shoot");
            yield return StartCoroutine(WaitForSeconds(0.1f));
            AudioManager.PlaySound(sfxCallCloneRush);

            // Turns the shadow's up axis toward direction, launches it with acceleration 0.4 and
            // the out-of-camera removal, and removes it from the list. Every round therefore
            // shrinks the list, and afterwards index 0 holds the next shadow.
            System.Action<Boss03ShadowController, Vector2> onShoot = (shadows, direction) =>
            {
                shadows.transform.eulerAngles = Quaternion.FromToRotation(Vector2.up, direction).eulerAngles;
                shadows.animator.SetTrigger("Stab");
                shadows.StartShoot(direction, 0.4f);
                shadows.StartAutoDestroy();
                listShadowController.Remove(shadows);
            };
            if(listShadowController.Count == 0){
                break;
            }
            if (listShadowController.Count >= 2)
            {
                // Uses two separate random draws: 40% for a wide pair (x ±0.3), 0.6 × 0.5 = 30%
                // for a narrow pair (x ±0.1), and the remaining 30% for a single straight dive.
                if (Random.value <= 0.4f)
                {
                    // Both calls use index 0 because the first onShoot removes its shadow, so the
                    // second call launches the next one. A count of at least 2 guarantees that
                    // shadow exists.
                    onShoot(listShadowController[0], new Vector2(-0.3f, -1).normalized);
                    onShoot(listShadowController[0], new Vector2(0.3f, -1).normalized);
                }
                else if (Random.value <= 0.5f)
                {
                    onShoot(listShadowController[0], new Vector2(-0.1f, -1).normalized);
                    onShoot(listShadowController[0], new Vector2(0.1f, -1).normalized);
                }
                else
                    onShoot(listShadowController[0], new Vector2(0, -1).normalized);
            }
            else
            {
                onShoot(listShadowController[0], new Vector2(0, -1).normalized);
            }
            yield return StartCoroutine(WaitForSeconds(1f));
        }
    }

    public Coroutine StartShootAllShadowToPlayer()
    {
        return StartCoroutine(ShootAllShadowToPlayer());
    }

    IEnumerator ShootAllShadowToPlayer()
    {
        // Launches active shadows one at a time. Each stabs, aims at the player for 0.5 s, and is
        // then fired along its up axis while the boss moves to a new random spot.
        while (true)
        {
            // Find skips inactive shadows, and the loop ends when none is active.
            var shadow = listShadowController.Find(item => item.gameObject.activeSelf == true);
            if(shadow == null){
                break;
            }
            myAnimator.SetTrigger("Shoot");
            shadow.animator.SetTrigger("Stab");
            yield return StartCoroutine(WaitForSeconds(0.1f));
            AudioManager.PlaySound(sfxCallCloneRush);
            if(transformPlayer == null){
                break;
            }
            // Tracks the player at 10 radians per second. With isStopWhenReachTarget false this
            // never ends by itself, so it is stopped after 0.5 s.
            var coroutineRotate = StartCoroutine(RoutineRotate(shadow.transform.up, transformPlayer, 10f, false, shadow.transform));
            yield return StartCoroutine(WaitForSeconds(0.5f));
            
            StopCoroutine(coroutineRotate);
            // The shadow can be destroyed during the aim; if so, the whole attack stops.
            if(!shadow.gameObject.activeSelf){
                break;
            }

            Vector2 destination = GetNextPosition();
            float duration = 0.2f;
            StartCoroutine(RoutineMove(destination, duration));

            // Fires along the current up axis, which is the last direction the aim reached.
            shadow.StartShoot(shadow.transform.up, 0.4f);
            shadow.StartAutoDestroy();
            listShadowController.Remove(shadow);
        }
    }

    IEnumerator RoutineShootAllShadowDown()
    {
        // All shadows stab and turn to face straight down together over 0.4 s. After a 0.8 s wait
        // they drop one at a time, every 0.2 s, with acceleration 0.5, until no active shadow
        // remains.
        myAnimator.SetTrigger("Shoot");
        yield return StartCoroutine(WaitForSeconds(0.1f));
        AudioManager.PlaySound(sfxCallCloneRush);
        yield return StartCoroutine(WaitForSeconds(0.4f));
        for (int i = 0; i < listShadowController.Count; i++)
        {
            var shadow = listShadowController[i];
            Vector2 direction = new Vector2(0, -1).normalized;
            shadow.animator.SetTrigger("Stab");
            // The timed RoutineRotate overload sets an absolute z angle that starts from 0, so the
            // shadow's current rotation is not the starting point.
            StartCoroutine(RoutineRotate(Vector2.up, direction, 0.4f, shadow.transform));
        }
        yield return WaitForSeconds(0.8f);
        while (true)
        {
            var shadow = listShadowController.Find(item => item.gameObject.activeInHierarchy == true);
            if(shadow==null){
                break;
            }
            Vector2 direction = new Vector2(0, -1).normalized;
            shadow.StartShoot(direction, 0.5f);
            shadow.StartAutoDestroy();
            listShadowController.Remove(shadow);
            yield return StartWaitForSeconds(0.2f);
        }
        yield return null;
    }

    public Coroutine StartChangeAllShadowToMiniShadow()
    {
        return StartCoroutine(ChangeAllShadow());
    }

    IEnumerator ChangeAllShadow()
    {
        // Each active shadow is replaced by two homing mini shadows at its position and then
        // SetUpDie is called, one shadow every 0.1 s. The next shadow is chosen through Find, so
        // the loop moves on only once SetUpDie leaves the previous shadow inactive or out of the
        // list.
        myAnimator.SetTrigger("Summon");
        yield return StartCoroutine(WaitForSeconds(0.5f));
        AudioManager.PlaySound(sfxGetEnergy);
        yield return StartCoroutine(WaitForSeconds(1f));
        AudioManager.PlaySound(sfxCloning);
        while (true)
        {
            var shadow =  listShadowController.Find(item => item.gameObject.activeSelf == true);
            if (shadow == null)
            {
                break;
            }
            for (int i = 0; i < 2; i++)
            {
                StartSpawnMiniShadow(shadow.transform.position);
            }
            shadow.SetUpDie();
            yield return StartCoroutine(WaitForSeconds(0.1f));
        }
    }

    private Vector2 GetNextPosition()
    {
        // Returns a random spot around (0, 3): x 0.25 to 2.5 units left or right, y 1.5 to 4.5.
        // For example, side -1 with a draw of 1.2 gives x -1.2.
        Vector2 originPosition = new Vector2(0, 3f);
        Vector2 nextPosition = Vector2.zero;
        nextPosition.x = originPosition.x + (Random.value < 0.5f ? 1 : -1) * Random.Range(0.25f, 2.5f);
        nextPosition.y = originPosition.y + Random.Range(-1.5f, 1.5f);
        return nextPosition;
    }

    public void SetPosition(Vector2 toPosition)
    {
        // Changes x and y but keeps the current z.
        var position = transform.position;
        position.x = toPosition.x;
        position.y = toPosition.y;
        transform.position = position;
    }

    public Coroutine StartActionSmoothDampTo(Vector2 destination, float duration)
    {
        return StartCoroutine(RoutineSmoothDampTo(destination, duration));
    }

    public IEnumerator RoutineSmoothDampTo(Vector2 destination, float smoothTime)
    {
        // Every fixed step applies SmoothDamp, with the velocity carried in a local between steps.
        // Once within 0.2 units it snaps to the destination and ends. There is no time limit, so
        // it ends only by reaching that radius.
        Vector2 velocity = Vector2.zero;
        while (true)
        {
            yield return Yielders.FixedUpdate;
            Vector3 position = Vector2.SmoothDamp(transform.position, destination, ref velocity, smoothTime);
            // SmoothDamp works in 2D, so z is restored from the transform.
            position.z = transform.position.z;
            if (Vector2.Distance(position, destination) <= 0.2f)
            {
                position = destination;
                position.z = transform.position.z;
                transform.position = position;
                yield break;
            }
            transform.position = position;
        }
    }

    protected IEnumerator RoutineRotate(Vector2 fromDirection, Vector2 toDirection, float duration, Transform transform = null)
    {
        // The transform parameter hides the component's own transform, and null falls back to it.
        // Over duration seconds the z rotation eases with SmoothStep from 0 to the signed angle
        // between the two directions, then snaps to that angle.
        if (transform == null) transform = this.transform;
        Quaternion rotation = Quaternion.FromToRotation(fromDirection, toDirection);
        float angle = rotation.eulerAngles.z;
        // Maps eulerAngles from 0..360 to -180..180 so the turn goes the short way; for example,
        // 270 becomes -90.
        angle = angle > 180 ? angle - 360 : angle;
        float timer = 0;
        while (timer < duration)
        {
            yield return Yielders.FixedUpdate;
            timer += Time.fixedDeltaTime;
            transform.rotation = Quaternion.Euler(0, 0, Mathf.SmoothStep(0, angle, timer / duration));
        }
        transform.rotation = Quaternion.Euler(0, 0, angle);
    }

    protected IEnumerator RoutineRotate(Vector2 fromDirection, Transform target, float speed, bool isStopWhenReachTarget = true, Transform transform = null)
    {
        // Turns the transform toward target by at most speed × fixedDeltaTime radians per fixed
        // step, applying each step as a relative Rotate. With isStopWhenReachTarget it ends once
        // the facing exactly equals the direction to the target. Otherwise it runs until target is
        // null or the coroutine is stopped.
        if (transform == null) transform = this.transform;
        while (true)
        {
            yield return Yielders.FixedUpdate;
            if (target == null)
            {
                break;
            }
            Vector2 toDirection = target.transform.position - transform.position;
            Vector2 nextDirection = Vector3.RotateTowards(fromDirection, toDirection, Time.fixedDeltaTime * speed, 0);
            if (isStopWhenReachTarget && nextDirection.Equals(toDirection)) break;

            var eulerAngles = Quaternion.FromToRotation(fromDirection, nextDirection).eulerAngles;
            transform.Rotate(eulerAngles);
            // fromDirection carries the facing computed so far instead of reading it back from the
            // transform.
            fromDirection = nextDirection;
        }
    }
}
