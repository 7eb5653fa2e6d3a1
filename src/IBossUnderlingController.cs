/*
 * Base for pooled enemies spawned by a boss, also usable as wave steps. Install scales hp and
 * score from the level and the wave hp level, and Run shows the unit and allows damage at once.
 * Helpers pool further objects from "Bosses" and move the unit on fixed steps by SmoothDamp, by
 * SmoothStep or at a constant speed. Another helper destroys the unit once it leaves the screen
 * area. DestroyEnemy fires OnFinished once, resets the unit and returns it to the pool.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;
using System;
using System.Collections.Generic;

public class IBossUnderlingController : IEnemyController, IWaveController
{
    public int[]                    originalBodyPartsSortingLayerOrder;
    /// <summary>
    /// Divisor of hpRate; the default of 1 keeps hpRate defined before Install computes the real
    /// value.
    /// </summary>
    public float                    hpMax                   = 1;
    /// <summary>
    /// Not saved by Unity's serializer; it stays at 0.01 unless a boss's Spawn or an underling's
    /// SpawnUnderling copies its own rate in.
    /// </summary>
    [NonSerialized]
    public float                    rateOfHpPerLevel        = 0.01f;

    public Action<IWaveController>  onFinished;

    public Action<IWaveController> OnFinished { get { return onFinished; } set { onFinished = value; } }
    protected Transform transformPlayer
    {
        get
        {
            // Looked up on every access, so it follows a changed mount and is null when there is
            // none; callers must check for null.
            GameObject mount = GamePlayManager.instance.playerManager.GetMount();
            if (mount != null)
            {
                return mount.transform;
            }
            return null;
        }
    }
    /// <summary>
    /// Slow percent as a multiplier, for example a 25 percent slow gives 0.75.
    /// </summary>
    protected float speedScale { get { return (100.0f - totalPercentSlowSpeed) / 100.0f; } }
    protected float deltaTime { get { return Time.deltaTime * speedScale; } }
    protected float fixedDeltaTime { get { return Time.fixedDeltaTime * speedScale; } }
    public float hpRate { get { return hp / hpMax; } }

    public override void Awake()
    {
        base.Awake();
        gameObject.SetActive(false);
    }
    public Coroutine StartWaitForSeconds(float duration)
    {
        return StartCoroutine(WaitForSeconds(duration));
    }
    /// <summary>
    /// Slowed wait: 1 second under a 50 percent slow lasts about 2 real seconds.
    /// </summary>
    public IEnumerator WaitForSeconds(float duration)
    {
        float timer = 0f;
        while (timer < duration)
        {
            yield return null;
            timer += deltaTime;
        }
    }
    public T Spawn<T>(T prefab) where T : MonoBehaviour
    {
        // Works for any pooled MonoBehaviour; the clone comes back inactive and is not registered
        // as an enemy.
        T clone = PoolManager.Pools["Bosses"].Spawn(prefab.transform).GetComponent<T>();
        clone.gameObject.SetActive(false);
        return clone;
    }
    public T SpawnUnderling<T>(T prefab, bool isTargetable = true) where T : IBossUnderlingController
    {
        T clone = PoolManager.Pools["Bosses"].Spawn(prefab.transform).GetComponent<T>();
        clone.gameObject.SetActive(false);

        // Targetable clones join the enemy container and inherit this unit's hp rate.
        if (isTargetable)
        {
            GamePlayManager.instance.enemyContainer.AddEnemy(clone.gameObject);

            clone.rateOfHpPerLevel = rateOfHpPerLevel;
        }

        return clone;
    }
    protected void Despawn()
    {
        // Despawning itself also removes this unit from the enemy container.
        GamePlayManager.instance.enemyContainer.RemoveEnemy(gameObject);

        PoolManager.Pools["Bosses"].Despawn(transform);
    }
    public void Despawn<T>(T clone) where T : MonoBehaviour
    {
        if (clone != null)
        {
            GamePlayManager.instance.enemyContainer.RemoveEnemy(clone.gameObject);

            PoolManager.Pools["Bosses"].Despawn(clone.transform);
        }
    }
    public void Despawn<T>(List<T> listClone) where T : MonoBehaviour
    {
        for (int i = 0; i < listClone.Count; i++)
        {
            T clone = listClone[i];
            if (clone != null)
            {
                GamePlayManager.instance.enemyContainer.RemoveEnemy(clone.gameObject);

                PoolManager.Pools["Bosses"].Despawn(clone.transform);
            }
        }
        // The list is emptied even of null entries, so the caller can refill it straight away.
        listClone.Clear();
    }

    public virtual void Install(int level, int index)
    {
        isInstalled = true;
        canBeDamaged = false;
        atkLevel = level;
        // Unlike the boss there are no custom levels: attack follows level and hp follows the wave
        // manager. Example: base hp 200, rate 0.01 and hp level 30 give hpMax 260 and a score
        // bonus of round(base × 1.15).
        hpLevel = GamePlayManager.instance.waveManager.waveHpLevel;
        scoreBonus = Mathf.RoundToInt(baseScoreBonus * (1 + hpLevel * rateOfHpPerLevel / 2f));
        hpMax = GetBaseHp * (1 + rateOfHpPerLevel * hpLevel);
        hp = hpMax;
        gameObject.SetActive(false);
    }
    public virtual void Run()
    {
        isInstalled = true;
        hp = hpMax;
        gameObject.SetActive(true);
        // Damage is allowed at once, with no on-screen check like the boss has.
        canBeDamaged = true;
    }
    public override void DestroyEnemy()
    {
        base.DestroyEnemy();
        // Reported once and then cleared, after which Reset runs before the unit returns to the
        // pool.
        if (OnFinished != null)
        {
            OnFinished(this);
            OnFinished = null;
        }
        Reset();
        Despawn(this);
    }
    public override void SetStatusEffect(IBulletInfo _bulletInfo)
    {
        if (_bulletInfo.canSlowEnemy)
        {
            // Same percent rolls as the boss: Random.Range(0, 100) yields 0 to 99, so a chance of
            // 40 passes on 40 of 100 values.
            int rand = UnityEngine.Random.Range(0, 100);
            if (rand < _bulletInfo.valueDetail.slowChance)
            {
                SetUpSlow(_bulletInfo.valueDetail.timeSlow, GetActuallyPercentSpeedSlow(_bulletInfo.valueDetail.percentSpeedSlow));
            }
        }
        if (_bulletInfo.canPoisonedEnemy)
        {
            int rand = UnityEngine.Random.Range(0, 100);
            if (rand < _bulletInfo.valueDetail.poisonChance)
            {
                SetUpPoison(_bulletInfo.valueDetail.timePoison, GetActuallyDamagedByPoison(_bulletInfo.valueDetail.damagePoison));
            }
        }
        if (_bulletInfo.canBurnEnemy)
        {
            int rand = UnityEngine.Random.Range(0, 100);
            if (rand < _bulletInfo.valueDetail.burnChance)
            {
                SetUpBurned(_bulletInfo.valueDetail.timeBurn, GetActuallyPercentDamageBonusWhenBeBurned(_bulletInfo.valueDetail.percentDamageBonusWhenBurn));
            }
        }
    }
    protected void OnDespawned()
    {
        Reset();
    }
    public void BeginCheckForOutOfCamera()
    {
        // Uses margins of 1 on both axes.
        StartCoroutine(RoutineCheckForOutOfCamera());
    }
    public System.Collections.IEnumerator RoutineCheckForOutOfCamera(float x = 1, float y = 1)
    {
        while (true)
        {
            // Checks once per frame. As soon as the unit is outside, it is destroyed through
            // DestroyEnemy, which also reports it finished.
            yield return null;
            if (IsOutOfCamera(x, y))
            {
                break;
            }
        }
        DestroyEnemy();
    }
    /// <summary>
    /// Kiểm tra xem Boss ra khỏi Camera chưa
    /// </summary>
    /// <param name="x">Thêm hệ số tàng hình theo phương ngang</param>
    /// <param name="y">Thêm hệ số tàng hình theo phương dọc</param>
    /// <returns>TRUE nếu đã ra khỏi Camera</returns>
    public virtual bool IsOutOfCamera(float x = 1, float y = 1)
    {
        // The box is centred on the world origin, not on the camera's position. position.y is
        // tested against ±(SizeOfCamera().y / 2 + y) and position.x against ±(SizeOfCamera().x / 2
        // + x). With a size of 10 by 18 and margins of 1, the unit is out when |x| > 6 or |y| >
        // 10.
        float minX = -Constant.SizeOfCamera().y / 2f - y;
        float maxX = Constant.SizeOfCamera().y / 2f + y;
        float minY = -Constant.SizeOfCamera().x / 2f - x;
        float maxY = Constant.SizeOfCamera().x / 2f + x;

        if (transform.position.y < minX) { return true; }
        if (transform.position.y > maxX) { return true; }
        if (transform.position.x < minY) { return true; }
        if (transform.position.x > maxY) { return true; }

        return false;
    }
    public Coroutine StartSmoothDampTo(Vector2 destination, float duration, MonoBehaviour mono = null)
    {
        // The coroutine can run on another MonoBehaviour, so its life follows that object instead
        // of this unit. duration is passed as SmoothDamp's smooth time, not as a fixed length.
        if (mono == null)
        {
            mono = this;
        }
        return mono.StartCoroutine(RoutineSmoothDampTo(destination, duration));
    }
    public IEnumerator RoutineSmoothDampTo(Vector2 destination, float smoothTime)
    {
        Vector2 velocity = Vector2.zero;

        while (true)
        {
            yield return new WaitForFixedUpdate();
            Vector2 distance = destination - (Vector2)transform.position;
            // Snaps to the destination once within 0.1 units (squared distance 0.01) and keeps z.
            // Otherwise SmoothDamp eases toward it, with velocity carried across steps. Slow does
            // not scale this movement.
            if (distance.sqrMagnitude <= 0.01f)
            {
                Vector3 _pos = (Vector3)destination;
                _pos.z = transform.position.z;
                transform.position = _pos;
                break;
            }
            else
            {
                Vector3 _pos = (Vector3)Vector2.SmoothDamp(transform.position, destination, ref velocity, smoothTime);
                _pos.z = transform.position.z;
                transform.position = _pos;
            }
        }
    }
    public System.Collections.IEnumerator RoutineSmoothStepTo(Vector2 toPosition, float duration)
    {
        // Ends after timer passes duration. SmoothStep clamps progress to 0..1, so the last step
        // lands exactly on toPosition. With duration 1 and a 0.02 s fixed step it runs about 51
        // steps; z stays as it was at the start.
        Vector2 fromPosition = transform.position;
        Vector3 currentPosition = transform.position;
        float timer = 0;
        float progress = 0;

        while (true)
        {
            yield return new WaitForFixedUpdate();
            timer += Time.fixedDeltaTime;
            progress = timer / duration;

            currentPosition.x = Mathf.SmoothStep(fromPosition.x, toPosition.x, progress);
            currentPosition.y = Mathf.SmoothStep(fromPosition.y, toPosition.y, progress);
            transform.position = currentPosition;

            if (timer > duration)
                break;
        }
    }
    public IEnumerator RoutineMoveBy(Vector2 direction, float speed)
    {
        // Never ends by itself, so the caller must stop it. The direction is normalized, so only
        // speed sets units per second: speed 3 moves 0.06 units per 0.02 s fixed step.
        direction.Normalize();
        Vector2 distance = direction * speed;

        while (true)
        {
            yield return Yielders.FixedUpdate;
            SetPositionXY((Vector2)transform.position + distance * Time.fixedDeltaTime);
        }
    }
    public void SetPositionXY(Vector2 toPosition)
    {
        // Only x and y change; z stays as it is.
        Vector3 temp = transform.position;
        temp.x = toPosition.x;
        temp.y = toPosition.y;
        transform.position = temp;
    }
    public void Retreat()
    {

    }
    public override void PlaySoundWhenDie()
    {
        AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.monsterDie, 1.0f);
    }
}
