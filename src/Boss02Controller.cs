/*
 * Drives the second boss: after an entrance it loops over three attack patterns, picked at random
 * without repeating the previous one, until the player transform is gone. Each pattern is a
 * serializable command object whose GetRoutine coroutine runs on the boss. These coroutines spawn
 * hats, apples and feathers through the Create*Controller helpers and move the boss with the
 * smooth-step and smooth-damp routines. Shots and summons are timed by animator triggers: the
 * animator-events component calls OnShoot or OnSummon, which invoke the callbackOnShoot and
 * callbackOnSummon delegates that commands subscribe to around each trigger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss02Controller : IBossController
{
    /// <summary>
    /// Entrance: sets the Idle trigger, waits one physics step, then eases the boss vertically to
    /// toPositionY over duration seconds, keeping its x.
    /// </summary>
    [System.Serializable]
    public class CommandAppear
    {
        public float duration = 0.5f;
        public float toPositionY = 2.5f;

        public IEnumerator GetRoutine(Boss02Controller target)
        {
            target.myAnimator.SetTrigger("Idle");
            yield return new WaitForFixedUpdate();

            Vector3 position = target.transform.position;
            position.y = toPositionY;
            yield return target.StartCoroutine(target.RoutineSmoothStepTo(position, duration));
        }
    }

    /// <summary>
    /// One apple round: fixes the order the feathers will target, moves the boss to top center and
    /// sets the Summon trigger. The apples and feathers only appear when the summon callback
    /// reaches OnSummon.
    /// </summary>
    [System.Serializable]
    public class CommandSummAppleRow
    {
        /// <summary>
        /// Stored by GetRoutine so that OnSummon, which runs later from the callback, can reach the
        /// boss.
        /// </summary>
        private Boss02Controller target;

        [Header("[Triệu Hồi Táo]", order = -1)]
        [Header("Số lần tấn công")]
        [Range(1, 20)]
        public int times = 3;

        [Range(1, 10)]
        [Header("Tốc độ táo lăn")]
        public float speedMoveNormal = 1.5f;

        [Header("Tốc độ táo lăn khi bị ném lông")]
        [Range(1, 10)]
        public float speedMoveHit = 6.0f;

        [Range(0, 20)]
        [Header("Tốc độ lông bay")]
        public float speedFeather = 10;

        [Range(0, 20)]
        [Header("Tốc độ lông văng ngược về")]
        public float speedFeatherKnockback = 2.0f;

        /// <summary>
        /// The picking loop needs distinct indices taken alternately from the upper and lower half
        /// of 0..appleAmount-1, so featherAmount must fit in those halves for it to finish; 6 and 6
        /// fit exactly.
        /// </summary>
        private int appleAmount = 6;
        private int featherAmount = 6;

        /// <summary>
        /// Spawned apples in slot order and the chosen targeting order; both are handed by
        /// reference to the shoot command.
        /// </summary>
        private List<Boss02ControllerApple> listAppleSummoned = new List<Boss02ControllerApple>();
        private List<int> listAppleIndex = new List<int>();
                
        public IEnumerator GetRoutine(Boss02Controller target)
        {
            this.target = target;

            Transform transform = target.transform;
            Boss02Controller.Commands commands = target.commands;
            Animator animator = target.myAnimator;

            // main logic.
            listAppleSummoned = new List<Boss02ControllerApple>();
            // New lists rather than clearing, so the previous round's shoot command, which was
            // handed the old lists, keeps them unchanged.
            listAppleIndex = new List<int>();

            // Rejection sampling draws random indices and retries until featherAmount distinct
            // ones are picked, with even positions from the upper half (>= halfAmount) and odd
            // positions from the lower half. With 6 and 6 the result is a permutation such as
            // 4,1,3,0,5,2, so the shots alternate between right and left apples.
            int halfAmount = featherAmount / 2;
            while (true)
            {
                if (listAppleIndex.Count == featherAmount)
                {
                    break;
                }

                int index = Random.Range(0, appleAmount);
                if (listAppleIndex.Count % 2 == 0)
                {
                    if (index < halfAmount)
                    {
                        continue;
                    }
                }
                else
                {
                    if (index >= halfAmount)
                    {
                        continue;
                    }
                }

                if (listAppleIndex.Contains(index))
                {
                    continue;
                }

                listAppleIndex.Add(index);
            }

            // Moves to top center, one unit below the camera's top edge, and waits for the damp to
            // settle before summoning.
            Vector3 destination = transform.position;
            destination.x = 0;
            destination.y = Constant.HalfSizeOfCamera().y - 1;
            yield return target.StartActionSmoothDampTo(destination, 0.2f);

            // OnSummon runs on the next summon callback and removes itself, so each round summons
            // one row.
            target.callbackOnSummon += OnSummon;
            animator.SetTrigger("Summon");
        }
                
        /// <summary>
        /// Spawns appleAmount apples in a row and starts each rolling, then starts the feather
        /// routine with the shared lists. Because of this, listAppleIndex values index into
        /// listAppleSummoned in spawn order.
        /// </summary>
        void OnSummon()
        {
            AudioManager.PlaySound(target.sfxSummonApples, 1.0f);
                        
            for (int i = 0; i < appleAmount; ++i)
            {
                Vector2 position = new Vector3();
                // Slots are centered on x = 0 one unit apart: for 6 apples x runs -2.5, -1.5,
                // -0.5, 0.5, 1.5, 2.5.
                position.x = target.GetPosition(i, appleAmount, 1);
                position.y = Constant.HalfSizeOfCamera().y * 0.6f;

                Boss02ControllerApple newApple = target.CreateAppleController(position);
                newApple.transform.position = position;
                newApple.gameObject.SetActive(true);
                newApple.Run();

                Boss02ControllerApple.CommandMove action = new Boss02ControllerApple.CommandMove();
                {
                    action.speedMoveNormal = speedMoveNormal;
                }
                // The move routine is started on the apple itself, so it belongs to that apple's
                // object rather than the boss.
                action.routine = action.GetRoutine(newApple);

                listAppleSummoned.Add(newApple);
                newApple.StartCoroutine(action.routine);
            }

            Boss02Controller.CommandShootDaggerToApple shootApplesAction = new Boss02Controller.CommandShootDaggerToApple();
            {
                shootApplesAction.speed = speedFeather;
                shootApplesAction.speedKnockback = speedFeatherKnockback;
                shootApplesAction.listAppleSummoned = listAppleSummoned;
                shootApplesAction.listAppleIndex = listAppleIndex;
            }
            target.StartCoroutine(shootApplesAction.GetRoutine(target));

            // Removing the handler after all spawns keeps a later summon callback from spawning
            // another row for this round.
            target.callbackOnSummon -= OnSummon;
        }
    }

    /// <summary>
    /// Fires one feather per entry of listAppleIndex, in that order, at the matching apple in
    /// listAppleSummoned; each shot happens on the next shoot callback after a ShootDagger trigger.
    /// </summary>
    [System.Serializable]
    public class CommandShootDaggerToApple
    {
        public List<Boss02ControllerApple>  listAppleSummoned;
        public List<int>                    listAppleIndex;
        private Boss02Controller target;
        public float speed = 10;
        public float speedKnockback = 2.0f;
                
        public IEnumerator GetRoutine(Boss02Controller target)
        {
            this.target = target;

            Animator animator = target.myAnimator;
            Boss02Controller.Commands commands = target.commands;
            Transform transformWing = target.transformWing;

            // main logic.
            yield return new WaitForFixedUpdate();

            for (int i = 0; i < listAppleIndex.Count; ++i)
            {
                Boss02ControllerApple apple = listAppleSummoned[listAppleIndex[i]];
                // Apples already deactivated are skipped with no trigger and no wait.
                if (apple.gameObject.activeSelf == false)
                {
                    continue;
                }

                // Declared null first so the lambda can refer to itself and unsubscribe after one
                // call; each handler captures its own apple.
                System.Action onShoot = null;
                onShoot = () =>
                {
                    OnShoot(apple);
                    target.callbackOnShoot -= onShoot;
                };
                target.callbackOnShoot += onShoot;

                animator.SetTrigger("ShootDagger");
                // Spaces the triggers 0.3 seconds apart using the target's WaitForSeconds routine.
                yield return target.StartCoroutine(target.WaitForSeconds(0.3f));
            }
        }

        /// <summary>
        /// Spawns a feather at the wing and sends it at the apple; when the feather reports a hit
        /// through onHitApple, OnHitFeatherVsApple starts the apple's hit command with
        /// speedMoveHit.
        /// </summary>
        void OnShoot(Boss02ControllerApple apple)
        {
            Boss02Controller.Commands commands = target.commands;
            Transform transformWing = target.transformWing;

            AudioManager.PlaySound(target.sfxThrowFeathers, 1.0f);
                        
            Boss02ControllerFeather feather = target.CreateFeatherController(transformWing.position);
            feather.gameObject.SetActive(true);
            feather.Run();

            Boss02ControllerFeather.CommandFlyToApple action = new Boss02ControllerFeather.CommandFlyToApple();
            {
                action.speed = speed;
                action.speedKnockback = speedKnockback;
                action.apple = apple;
                action.onHitApple = target.OnHitFeatherVsApple;
            }
            feather.StartCoroutine(action.GetRoutine(feather));
        }
    }

    /// <summary>
    /// Moves to alternating sides of the upper screen times times, setting the ShootDagger trigger
    /// after each move; OnShoot stays subscribed to callbackOnShoot for the whole routine and fires
    /// the fans.
    /// </summary>
    [System.Serializable]
    public class CommandShootFeatherAll
    {
        private Boss02Controller target;

        [Range(1, 20)]
        public int times = 5;

        public float moveDuration = 0.2f;

        public int amount = 5;

        /// <summary>
        /// Fan size for the current pass, recomputed each pass and read by OnShoot when the shoot
        /// callback fires.
        /// </summary>
        private int currentAmount;

        public float speed = 3f;

        public IEnumerator GetRoutine(Boss02Controller target)
        {
            this.target = target;

            Boss02Controller.Commands commands = target.commands;
            Transform transform = target.transform;
            Transform transformPlayer = target.transformPlayer;
            Transform transformWing = target.transformWing;
            Animator animator = target.myAnimator;

            // Random first side; it flips after every move, so destinations alternate left and
            // right.
            int side = Random.value > 0.5f ? 1 : -1;
            target.callbackOnShoot += OnShoot;

            for (int i = 0; i < times; ++i)
            {
                // Grows from 1 at full health to 1.5 at zero health: when hp / hpMax evaluates to
                // 0.5 it is 1.25, and with amount 5 the fan has (int)6.25 = 6 feathers. Amount is
                // read through target.commands, not this instance's field.
                float percent = 1 + (1 - target.hp / target.hpMax) * 0.5f;
                currentAmount = (int)(percent * commands.shootFeatherAll.amount);

                Vector3 destination = transform.position;
                // x lies 20 to 80 percent of the way from center to the screen edge on the current
                // side; y is one unit below the top edge.
                destination.x = (Constant.SizeOfCamera().x / 2f) * Random.Range(0.2f, 0.8f) * side;
                destination.y = Constant.SizeOfCamera().y / 2f - 1f;
                side *= -1;
                yield return target.StartCoroutine(target.RoutineSmoothStepTo(destination, moveDuration));

                // The feathers come from OnShoot when callbackOnShoot fires; the 0.4 second wait
                // leaves time for that before the next move.
                animator.SetTrigger("ShootDagger");
                yield return target.StartCoroutine(target.WaitForSeconds(0.4f));

                yield return target.StartCoroutine(target.WaitForSeconds(0.2f * (1 - percent)));
            }

            target.callbackOnShoot -= OnShoot;
        }

        /// <summary>
        /// Aims at the player's position at callback time and fires currentAmount feathers from the
        /// wing, 15 degrees apart with spin 0.5 and no delay between them. The sound plays even
        /// when the player is missing, in which case nothing is fired.
        /// </summary>
        void OnShoot()
        {
            Boss02Controller.Commands commands = target.commands;
            Transform transformPlayer = target.transformPlayer;
            Transform transformWing = target.transformWing;

            AudioManager.PlaySound(target.sfxThrowFeathers, 1.0f);

            if (target.transformPlayer == null)
            {
                Debug.Log("Player is null");
                return;
            }

            Vector2 direction = (Vector2)(transformPlayer.position - transformWing.position);
            Boss02Controller.CommandShootFeatherToDirection shootFeathers = new Boss02Controller.CommandShootFeatherToDirection();
            {
                shootFeathers.transformSource = transformWing;
                shootFeathers.direction = direction.normalized;
                shootFeathers.amount = currentAmount;
                shootFeathers.angle = 15;
                shootFeathers.speed = speed;
                shootFeathers.rotation = 0.5f;
            }
            target.StartCoroutine(shootFeathers.GetRoutine(target));
        }
    }

    /// <summary>
    /// Shell game: the boss shrinks into the middle of three hats, the hats are swapped, and play
    /// ends when the boss's hat is destroyed, after two empty hats are destroyed, or after timeWait
    /// seconds. Each empty hat destroyed fires a fan of feathers from it at the player, and finding
    /// the boss with at most one miss costs the boss damageRate of its max hp.
    /// </summary>
    [System.Serializable]
    public class CommandSummonHat
    {
        [Range(0, 100)]
        [Header("Thời gian chờ tối đa trước khi sang hành động khác")]
        public float timeWait = 10;

        [Range(0, 20)]
        [Header("Số lần tráo mũ")]
        public int count = 5;

        [Range(0, 0.2f)]
        [Header("Giãn cách giữa các lần tráo mũ")]
        public float delay = 0.2f;

        [Range(0, 10)]
        [Header("Thời gian thực hiện tráo mũ")]
        public float duration = 0.15f;

        [Range(0, 10)]
        [Header("Tốc độ bay của lông khi bắn sai mũ")]
        public float daggerSpeed = 5;

        [Header("Số lượng lông bay ra khi sai mũ")]
        [Range(0, 20)]
        public int daggerAmount = 5;

        [Range(0, 1)]
        [Header("Tỉ lệ sát thương boss nhận khi bắn đúng mũ")]
        public float damageRate = 0.2f;


        public IEnumerator GetRoutine(Boss02Controller target)
        {
            Transform transformWing = target.transformWing;
            Transform transformPlayer = target.transformPlayer;
            Transform transform = target.transform;
            Animator animator = target.myAnimator;
            List<Boss02ControllerHat> listHat = target.listHat;
            Boss02Controller.Commands commands = target.commands;

            // ===> Main logic.
            Vector3 destination = transform.position;
            destination.x = 0;
            Vector2 sizeCamera = Constant.SizeOfCamera();
            destination.y = (sizeCamera.y / 2f) * 1;
            yield return target.StartCoroutine(target.RoutineSmoothStepTo(destination, 0.5f));

            // animator summon.
            animator.SetTrigger("Summon");
            yield return new WaitForSeconds(0.5f);
            AudioManager.PlaySound(target.sfxSummonHats, 1.0f);

            // summon hats.
            listHat.Clear();
            // Three hats at x = -2, 0, 2 (GetPosition with spacing 2), a quarter camera height
            // above center, at z -1.
            for (int i = 0; i < 3; ++i)
            {
                Vector3 position = Vector3.zero;
                position.x = target.GetPosition(i, 3, 2f);
                position.y = Constant.SizeOfCamera().y / 2f * 0.5f;
                position.z = -1;

                Boss02ControllerHat hat = target.CreateHatController(position);
                listHat.Add(hat);

                hat.isContainBoss = false;
                hat.transform.position = position;
                hat.gameObject.SetActive(true);
                hat.Run();
            }
            // The boss hides in the middle hat; isContainBoss belongs to the hat object, so it
            // stays with that hat through the swaps.
            listHat[1].isContainBoss = true;
            yield return new WaitForSeconds(1f);


            // Open mount.
            Vector3 velocity = Vector3.zero;
            destination.x = 0;
            destination.y = listHat[1].transform.position.y;
            // Moves the boss onto the middle hat; x 0 matches that hat's slot.
            yield return target.StartCoroutine(target.RoutineSmoothStepTo(destination, 0.5f));

            Vector3 scale = transform.localScale;
            // Shrinks by 0.1 per physics step until scale x is 0 or below, about ten steps from
            // scale 1; scale is set back to 1 when the game ends.
            while (true)
            {
                yield return Yielders.FixedUpdate;

                if (scale.x <= 0)
                {
                    break;
                }

                scale.x -= 0.1f;
                scale.y -= 0.1f;
                transform.localScale = scale;
            }

            // Keeps the boss on its hat while the hat moves; the hat is captured before any swap,
            // so the boss follows that object, not slot 1.
            Boss02Controller.CommandFollowHat cmdFollowHat = new Boss02Controller.CommandFollowHat();
            cmdFollowHat.hat = listHat[1];
            Coroutine coroutineFollowHat = target.StartCoroutine(cmdFollowHat.GetRoutine(target));


            // swap hat.
            for (float i = 0; i <= count; i += 1)
            {
                // The inclusive bound gives count + 1 swaps (count 5 gives 6). Each swap picks two
                // different random slots, redrawing the second until it differs.
                int indexFrom = Random.Range(0, 3);

                int indexTo = 0;
                while (true)
                {
                    indexTo = Random.Range(0, 3);
                    if (indexTo != indexFrom)
                    {
                        break;
                    }
                }

                Boss02Controller.CommandSwapHat swapHat = new Boss02Controller.CommandSwapHat();
                swapHat.delay = delay;
                swapHat.duration = duration;
                swapHat.indexFrom = indexFrom;
                swapHat.indexTo = indexTo;
                // Waiting on each swap makes them run one after another.
                yield return target.StartCoroutine(swapHat.GetRoutine(target));
            }

            // Stops the follow, leaving the boss wherever its hat ended.
            target.StopCoroutine(coroutineFollowHat);

            // One CommandShow per hat; their state and trigger fields are how the loop below reads
            // and ends each hat.
            List<Boss02ControllerHat.CommandShow> listHatActionShow = new List<Boss02ControllerHat.CommandShow>();
            for (int i = 0; i < listHat.Count; ++i)
            {
                Boss02ControllerHat hat = listHat[i];
                Boss02ControllerHat.CommandShow actionShow = new Boss02ControllerHat.CommandShow();

                listHatActionShow.Add(actionShow);
                hat.StartCoroutine(actionShow.GetRoutine(hat));
            }

            bool isBreak = false;
            int countMissed = 0;
            float timer = 0;
            // Polls each physics step. The exit checks come before the scan, so a result found in
            // one step takes effect on the next.
            while (true)
            {
                yield return Yielders.FixedUpdate;
                if (isBreak)
                {
                    break;
                }

                if (countMissed >= 2)
                {
                    break;
                }

                if (timer > timeWait)
                {
                    break;
                }

                timer += Time.fixedDeltaTime;
                for (int i = 0; i < listHatActionShow.Count; ++i)
                {
                    Boss02ControllerHat.CommandShow actionShow = listHatActionShow[i];

                    // A hat in the Destroy state is told to End. An empty one counts a miss and
                    // fires daggerAmount feathers from the hat toward the player, 20 degrees
                    // apart; the boss's hat sets isBreak and stops the scan.
                    if (actionShow.state == Boss02ControllerHat.CommandShow.State.Destroy)
                    {
                        actionShow.trigger = Boss02ControllerHat.CommandShow.Trigger.End;
                        if (actionShow.target.isContainBoss == false)
                        {
                            countMissed++;

                            Vector2 direction = (Vector2)(transformPlayer.position - actionShow.target.transform.position);

                            Boss02Controller.CommandShootFeatherToDirection shootFeathers = new Boss02Controller.CommandShootFeatherToDirection();
                            {
                                shootFeathers.transformSource = actionShow.target.transform;
                                shootFeathers.direction = direction.normalized;
                                shootFeathers.amount = daggerAmount;
                                shootFeathers.speed = daggerSpeed;
                                shootFeathers.delay = 0;
                                shootFeathers.angle = 20;
                            }
                            target.StartCoroutine(shootFeathers.GetRoutine(target));
                        }
                        else
                        {
                            isBreak = true;
                            break;
                        }
                    }
                }
            }
            // The boss reappears three units above where it is, back at scale 1.
            destination = transform.position;
            destination.y += 3f;
            transform.localScale = new Vector3(1, 1, 1);
            yield return target.StartActionSmoothDampTo(destination, 0.1f);

            // Damage applies only when the boss's hat was found with at most one miss; damageRate
            // 0.2 removes 20 percent of hpMax. If that kills the boss, the routine stops before
            // ending the remaining hats.
            if (countMissed <= 1 && isBreak)
            {
                // Increase damage when boss hit correctly hat.
                target.TakeDamage(damageRate * target.hpMax);

                // Check boss dead?
                if (target.hp <= 0)
                {
                    target.SetUpDie();
                    yield break;
                }
            }

            // destroy appeared hat.
            for (int i = 0; i < listHatActionShow.Count; ++i)
            {
                Boss02ControllerHat.CommandShow actionShow = listHatActionShow[i];
                actionShow.trigger = Boss02ControllerHat.CommandShow.Trigger.End;
            }
        }
    }

    /// <summary>
    /// Fires amount feathers from transformSource's current position, fanned around direction,
    /// waiting delay seconds between feathers.
    /// </summary>
    [System.Serializable]
    public class CommandShootFeatherToDirection
    {
        public Transform transformSource;
        public Vector2 direction;
        public int amount;
        public float angle;
        public float speed;
        public float delay;
        public float rotation;

        public IEnumerator GetRoutine(Boss02Controller target)
        {
            Boss02Controller.Commands commands = target.commands;

            yield return new WaitForFixedUpdate();
            for (int i = 0; i < amount; ++i)
            {
                Boss02ControllerFeather feather = target.CreateFeatherController(transformSource.position);
                feather.Run();

                // Feather i is turned angle * (i - amount/2) degrees about z; for amount 5 and
                // angle 15 that gives -37.5, -22.5, -7.5, 7.5 and 22.5.
                Vector2 directionNew = Quaternion.Euler(0, 0, angle * (-amount / 2f + i)) * direction;

                Boss02ControllerFeather.CommandShoot shootFeather = new Boss02ControllerFeather.CommandShoot();
                {
                    shootFeather.direction = directionNew;
                    shootFeather.rot = rotation;
                    shootFeather.speedShoot = speed;
                }
                feather.StartCoroutine(shootFeather.RoutineShoot(feather));

                yield return new WaitForSeconds(delay);
            }
        }

        /// <summary>
        /// Shallow copy through MemberwiseClone, so the copy shares transformSource with the
        /// original.
        /// </summary>
        public Boss02Controller.CommandShootFeatherToDirection Clone()
        {
            return (Boss02Controller.CommandShootFeatherToDirection) this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Fires amount feathers one at a time, each aimed at the player's position at that moment and
    /// turned by a random angle within plus or minus maxAngle. Each also gets a random spin within
    /// plus or minus maxRotation. transformSource and amount are not serialized and must be set
    /// before running, and the routine stops early once the player transform is null.
    /// </summary>
    [System.Serializable]
    public class CommandShootFeatherRandom
    {
        [System.NonSerialized]
        public Transform transformSource;
        [System.NonSerialized]
        public int amount = 10;
        public float speed = 4.0f;
        public float delay = 0.01f;

        public float maxAngle = 10;
        public float maxRotation = 1.5f;
        
        public IEnumerator GetRoutine(Boss02Controller target)
        {
            Transform transformPlayer = target.transformPlayer;
            Boss02Controller.Commands commands = target.commands;

            // ===> Main logic.
            yield return new WaitForFixedUpdate();

            for (int i = 0; i < amount; ++i)
            {
                if (transformPlayer == null)
                {
                    yield break;
                }

                Boss02ControllerFeather feather = target.CreateFeatherController(transformSource.position);
                feather.Run();

                Vector3 positionSource = transformSource.position;
                Vector3 positionTarget = transformPlayer.position;
                Vector2 direction = (positionTarget - positionSource).normalized;

                Vector2 randomDirection = Quaternion.Euler(0, 0, Random.Range(-maxAngle, maxAngle)) * direction;
                float rotation = Random.Range(-1f, 1f) * maxRotation;     // angle.

                Boss02ControllerFeather.CommandShoot cmdFeatherShoot = new Boss02ControllerFeather.CommandShoot();
                {
                    cmdFeatherShoot.rot = rotation;
                    cmdFeatherShoot.direction = randomDirection;
                    cmdFeatherShoot.speedShoot = speed;
                }
                feather.StartCoroutine(cmdFeatherShoot.RoutineShoot(feather));

                yield return new WaitForSeconds(delay);
            }
        }
    }

    /// <summary>
    /// Each physics step copies the hat's x and y onto the boss while keeping the boss's z; it
    /// never ends by itself and must be stopped with StopCoroutine.
    /// </summary>
    [System.Serializable]
    public class CommandFollowHat
    {
        public Boss02ControllerHat hat;

        public IEnumerator GetRoutine(Boss02Controller target)
        {
            Vector3 position = target.transform.position;
            while (true)
            {
                yield return new WaitForFixedUpdate();

                Vector3 positionHat = hat.transform.position;
                position.x = positionHat.x;
                position.y = positionHat.y;

                target.transform.position = position;
            }
        }
    }

    /// <summary>
    /// Moves the hats in slots indexFrom and indexTo to each other's slot x at the same time, with
    /// opposite sign values. It waits for both moves, then swaps their list entries so listHat
    /// stays in slot order.
    /// </summary>
    [System.Serializable]
    public class CommandSwapHat
    {
        [System.NonSerialized]
        public int indexFrom;
        [System.NonSerialized]
        public int indexTo;
        [Range(0,1)]
        public float duration = 0.15f;
        [Range(0, 1)]
        public float delay = 0.1f;

        public IEnumerator GetRoutine(Boss02Controller target)
        {
            Boss02Controller.Commands commands = target.commands;
            List <Boss02ControllerHat> listHat = target.listHat;

            // ===> Main logic.
            int sign = (Random.value >= 0.5f) ? 1 : -1;

            Boss02ControllerHat.CommandMove cmdHatMove = new Boss02ControllerHat.CommandMove();
            {
                cmdHatMove.destX = target.GetPosition(indexTo, 3, 2.0f);
                cmdHatMove.sign = sign;
                cmdHatMove.duration = duration;
            }
            Boss02ControllerHat hatA = listHat[indexFrom];
            Coroutine moveA = hatA.StartCoroutine(cmdHatMove.GetRoutine(hatA));

            cmdHatMove = new Boss02ControllerHat.CommandMove();
            {
                cmdHatMove.destX = target.GetPosition(indexFrom, 3, 2.0f);
                cmdHatMove.sign = -sign;
                cmdHatMove.duration = duration;
            }
            Boss02ControllerHat hatB = listHat[indexTo];
            Coroutine moveB = hatB.StartCoroutine(cmdHatMove.GetRoutine(hatB));

            AudioManager.PlaySound(target.sfxSwapHats, 1.0f);
            // Yielding a Coroutine waits for it to finish; both moves started before the first
            // wait, so they run together.
            yield return moveA;
            yield return moveB;

            // swap.
            Boss02ControllerHat temp = listHat[indexFrom];
            listHat[indexFrom] = listHat[indexTo];
            listHat[indexTo] = temp;

            yield return Yielders.Get(delay);
        }
    }

    /// <summary>
    /// Inspector-tuned settings for the patterns Control runs; the same instances are reused each
    /// time a pattern repeats.
    /// </summary>
    [System.Serializable]
    public class Commands
    {     
        public CommandAppear        appear;
        public CommandSummonHat     summonHat;
        public CommandSummAppleRow  summonAppleRow;
        public CommandShootFeatherAll shootFeatherAll;
    }

    // ==========================================> Main Class <==========================================

    public Transform                transformWing;
    /// <summary>
    /// Prefabs passed to Spawn by the Create*Controller helpers.
    /// </summary>
    public Boss02ControllerHat      prefabHat;
    public Boss02ControllerFeather  prefabFeather;
    public Boss02ControllerApple    prefabApple;
    public Boss02ControllerAnimatorEvents   animatorEvents;
    public Boss02Controller.Commands            commands;
    /// <summary>
    /// Current hats in slot order, index 0 leftmost, refilled by each hat summon and reordered by
    /// CommandSwapHat.
    /// </summary>
    public List<Boss02ControllerHat>            listHat;
    /// <summary>
    /// Multicast hooks that commands add and remove handlers on; OnSummon and OnShoot invoke them
    /// when set.
    /// </summary>
    public System.Action callbackOnSummon;
    public System.Action callbackOnShoot;

    [Header("Sfx Setting")]
    public AudioClip sfxSummonHats;
    public AudioClip sfxSwapHats;
    public AudioClip sfxSummonApples;
    public AudioClip sfxThrowFeathers;

    // ==========================================> BaseClass <==========================================

    public override IEnemyController.TypeEnemy typeEnemy
    {
        get
        {
            return IEnemyController.TypeEnemy.Boss02;
        }
    }
    
    /// <summary>
    /// Routes the animator-events component's calls into OnShoot and OnSummon, replacing any
    /// delegates assigned there before.
    /// </summary>
    void Start()
    {
        animatorEvents.callbackOnShoot = OnShoot;
        animatorEvents.callbackOnSummon = OnSummon;
    }

    public void OnShoot()
    {
        if (callbackOnShoot != null)
        {
            callbackOnShoot();
        }
    }

    public void OnSummon()
    {
        if (callbackOnSummon != null)
        {
            callbackOnSummon();
        }
    }

    public void OnHitFeatherVsApple(Boss02ControllerApple apple)
    {
        Boss02ControllerApple.CommandHit action = new Boss02ControllerApple.CommandHit();
        action.speedMoveHit = commands.summonAppleRow.speedMoveHit;

        apple.StartCoroutine(action.GetRoutine(apple));
    }

    public override void Install(int level, int index)
    {
        // Places the boss above the screen at y 8 and drops handlers left over from a previous
        // run.
        base.Install(level, index);
        transform.position = new Vector3(0, 8, 0);
        callbackOnShoot = null;
        callbackOnSummon = null;
    }

    public override void TakeDamage(float _hpLost)
    {
        base.TakeDamage(_hpLost);
        // Keeps the boss health bar in step with hp after each hit.
        GamePlayManager.instance.bossHealthBar.SetCurrentHp(hp, true);
    }

    public override void Run()
    {
        // Without a player mount the boss neither runs nor starts its attack loop.
        if (GamePlayManager.instance.playerManager.GetMount() == null)
        {
            return;
        }

        base.Run();
        StartControl();
    }

    public override void CallEventDie()
    {
        base.CallEventDie();
        // Counts this kill in the game's collection stats.
        GamePlayManager.instance.collectionInfo.numBoss02Killed++;
    }

    // ==========================================> Utility <==========================================

    float GetPosition(int index, int max, float distance)
    {
        // Centers max slots on x = 0, distance apart: xStart = -max/2 + 0.5, so max 3 with
        // distance 2 gives (-1 + index) * 2 = -2, 0, 2.
        float xStart = (-max / 2f) + 0.5f;

        float x = (xStart + index) * distance;
        return x;
    }

    public Boss02ControllerApple CreateAppleController(Vector2 newPosition)
    {
        // Installs a new apple with the boss's attack and hp levels, positions it and leaves it
        // inactive for the caller to activate.
        Boss02ControllerApple.CommandInstall cmdInstall = new Boss02ControllerApple.CommandInstall();
        {
            cmdInstall.atkLevel = atkLevel;
            cmdInstall.hpLevel = hpLevel;
            cmdInstall.rateOfHpPerLevel = rateOfHpPerLevel;
        }

        Boss02ControllerApple newPlant = Spawn<Boss02ControllerApple>(prefabApple, true);
        newPlant.SetPositionXY(newPosition);

        newPlant.gameObject.SetActive(false);
        // Calling MoveNext once runs the install routine synchronously, only up to its first
        // yield.
        cmdInstall.GetRoutine(newPlant).MoveNext();

        return newPlant;
    }

    public Boss02ControllerFeather CreateFeatherController(Vector2 newPosition)
    {
        Boss02ControllerFeather.CommandInstall cmdInstall = new Boss02ControllerFeather.CommandInstall();
        {
            cmdInstall.atkLevel = atkLevel;
            cmdInstall.hpLevel = hpLevel;
            cmdInstall.rateOfHpPerLevel = rateOfHpPerLevel;
        }

        // Feathers are positioned after install, where apples and hats are positioned before it.
        Boss02ControllerFeather newPlant = Spawn<Boss02ControllerFeather>(prefabFeather, false);
        newPlant.gameObject.SetActive(false);
        cmdInstall.GetRoutine(newPlant).MoveNext();
        newPlant.SetPositionXY(newPosition);

        return newPlant;
    }

    public Boss02ControllerHat CreateHatController(Vector2 newPosition)
    {
        Boss02ControllerHat.CommandInstall cmdInstall = new Boss02ControllerHat.CommandInstall();
        {
            cmdInstall.atkLevel = atkLevel;
            cmdInstall.hpLevel = hpLevel;
            // Hats get no hp growth per level.
            cmdInstall.rateOfHpPerLevel = 0f;
        }

        Boss02ControllerHat newPlant = Spawn<Boss02ControllerHat>(prefabHat, true);
        newPlant.SetPositionXY(newPosition);

        newPlant.gameObject.SetActive(false);
        cmdInstall.GetRoutine(newPlant).MoveNext();

        return newPlant;
    }

    /// <summary>
    /// Eases x and y from the current position to toPosition, keeping z. t grows by fixedDeltaTime
    /// * speedScale / duration per step: with 0.02, 1 and 0.5 that is 0.04, so 25 steps.
    /// Mathf.SmoothStep clamps t, so the last step lands exactly on toPosition.
    /// </summary>
    public IEnumerator RoutineSmoothStepTo(Vector2 toPosition, float duration)
    {
        Vector2 fromPosition = transform.position;

        Vector3 position = transform.position;
        float t = 0;
        while (t < 1)
        {
            t += Time.fixedDeltaTime * speedScale / duration;
            position.x = Mathf.SmoothStep(fromPosition.x, toPosition.x, t);
            position.y = Mathf.SmoothStep(fromPosition.y, toPosition.y, t);
            transform.position = position;

            yield return new WaitForFixedUpdate();
        }
    }

    public Coroutine StartActionSmoothDampTo(Vector2 destination, float duration)
    {
        // Returns the Coroutine so callers can yield on it to wait for arrival.
        return StartCoroutine(RoutineSmoothDampTo(destination, duration));
    }

    // `smoothTime` is about 1/2 of duration of action.
    public IEnumerator RoutineSmoothDampTo(Vector2 destination, float smoothTime)
    {
        // ===> Main logic.            
        Vector2 velocity = Vector2.zero;
        // Damps toward destination each physics step and stops once speed is 0.1 units per second
        // or less (sqrMagnitude 0.01), snapping onto destination with z kept. If the boss already
        // sits on destination, velocity stays zero and it snaps on the first step.
        while (true)
        {
            yield return new WaitForFixedUpdate();

            Vector3 position = Vector2.SmoothDamp(transform.position, destination, ref velocity, smoothTime);
            position.z = transform.position.z;
            
            if (velocity.sqrMagnitude <= 0.01f)
            {
                position = destination;
                position.z = transform.position.z;

                transform.position = position;
                yield break;
            }

            transform.position = position;
        }
    }

    // ==========================================> Actions <==========================================

    public Coroutine StartControl()
    {
        return StartCoroutine(Control());
    }

    /// <summary>
    /// Runs the entrance, starts the health bar check, then loops patterns: 0 shoot feather all, 1
    /// hat summon, 2 apple rounds. The first pattern is always 0, and afterwards a random pattern
    /// other than the last is picked. The player check runs only between patterns.
    /// </summary>
    public IEnumerator Control()
    {
        yield return StartCoroutine(commands.appear.GetRoutine(this));
        StartCoroutine(CheckShowBossHealthBar());

        int action = 0;
        int actionLast = 0;

        while (true)
        {
            if (transformPlayer == null)
            {
                break;
            }

            switch (action)
            {
                case 0:
                    yield return StartCoroutine(commands.shootFeatherAll.GetRoutine(this));
                    break;

                case 1:
                    yield return StartCoroutine(commands.summonHat.GetRoutine(this));
                    break;

                case 2:
                    // Apple rounds start without being awaited and are spaced 3.5 seconds apart,
                    // so a round that runs longer overlaps the next; all rounds share one command
                    // instance.
                    for (int i = 0; i < commands.summonAppleRow.times; ++i)
                    {
                        StartCoroutine(commands.summonAppleRow.GetRoutine(this));
                        yield return StartCoroutine(WaitForSeconds(3.5f));
                    }
                    break;
            }

            while (true)
            {
                action = Random.Range(0, 3);
                if (action == actionLast)
                {
                    continue;
                }

                actionLast = action;
                break;
            }
        }
    }
}
