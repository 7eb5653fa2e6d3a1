/*
 * Drives a hat underling that stays alive through a show phase. Run resets it to a fresh
 * CommandShow with invincibility on. CommandShow then makes it vulnerable, marks the show as
 * begun, and polls each physics step until its state reaches End, when the real base death runs
 * through BaseSetUpDie. Ordinary death requests during the show only set the state to Destroy.
 * CommandMove hops the hat along a half-circle arc to destX.
 */
using System.Collections;
using UnityEngine;
using DarkTonic.MasterAudio;

public class Boss02ControllerHat : IBossUnderlingController {
    [HeaderAttribute("[Variables]")]
    public bool isContainBoss;
    [SerializeField]
    private CommandShow actionShow;

    public override void Run ()
    {
        // Reset runs first, so base.Run starts with a fresh show command and invincibility on.
        Reset ();
        base.Run ();
        canBeDamaged = true;
    }
    public override void Reset ()
    {
        base.Reset ();
        actionShow = new CommandShow ();
        isInvincible = true;
    }
    public override void SetUpDie ()
    {
        // Death is only recorded while the show is in Begin; in any other state the request is
        // dropped. This path never reaches the base death.
        if (actionShow.state == CommandShow.State.Begin)
        {
            actionShow.state = CommandShow.State.Destroy;
        }
    }

    /// <summary>
    /// Gives CommandShow access to the base death, since SetUpDie is overridden.
    /// </summary>
    public void BaseSetUpDie()
    {
        base.SetUpDie ();
    }

    [System.Serializable]
    public class CommandInstall {
        [System.NonSerialized]
        public int index;
        [System.NonSerialized]
        public int atkLevel;
        [System.NonSerialized]
        public int hpLevel;
        [System.NonSerialized]
        public float rateOfHpPerLevel;
        public IEnumerator GetRoutine (Boss02ControllerHat target) {
            target.atkLevel = atkLevel;
            target.hpLevel = hpLevel;
            target.rateOfHpPerLevel = rateOfHpPerLevel;
            target.Install (atkLevel,index);
            yield break;
        }

    }

    [System.Serializable]
    public class CommandMove {
        [System.NonSerialized]
        public float destX;
        [System.NonSerialized]
        public int sign;
        public float duration = 0.1f;
        public IEnumerator GetRoutine (Boss02ControllerHat target) {

            Transform transform = target.transform;
            Vector3 position = transform.position;
            Vector2 posBegin = position;
            float height = 1;
            float cosX = 0;
            float t = 0;
            while (t < 1) {
                // t advances before it is used, so the first frame already moves. A duration of
                // 0.1 with a 0.02 s step takes 5 steps.
                t += Time.fixedDeltaTime / duration;
                cosX = Mathf.Lerp (-1f, 1f, t);
                position.x = Mathf.SmoothStep (posBegin.x, destX, t);
                // cosX sweeps from -1 to 1, so sqrt(1 - cosX²) traces a half circle: the offset is
                // 0 at both ends and sign × height at t = 0.5. Mathf.Lerp clamps t, so the value
                // under the root never goes negative.
                position.y = posBegin.y + sign * Mathf.Sqrt (1 - cosX * cosX) * height;
                transform.position = position;
                yield return new WaitForFixedUpdate ();
            }

        }
        //need Clone for calling again
        public CommandMove Clone () {
            return (CommandMove) this.MemberwiseClone ();
        }
    }

    [System.Serializable]
    public class CommandShow {
        [System.NonSerialized]
        public Boss02ControllerHat target;
        public State state;
        public Trigger trigger;
        public IEnumerator GetRoutine (Boss02ControllerHat target) {
            this.target = target;
            // Replaces the command stored by Reset, so SetUpDie now sees this instance's state.
            target.actionShow = this;

            target.isInvincible = false;

            target.actionShow.state = State.Begin;

            while (true) {
                yield return Yielders.FixedUpdate;
                // Only State.End ends the wait; a Destroy state set by SetUpDie does not.
                // Trigger.End sets End, so the loop exits on the following physics step.
                if (target.actionShow.state == State.End) {
                    break;
                }
                else if (target.actionShow.trigger == Trigger.End){
                    target.actionShow.state = State.End;
                }
            }
            target.BaseSetUpDie ();
        }
        public CommandShow Clone () {
            return (CommandShow) this.MemberwiseClone ();
        }

        public enum State
        {
            None =0,
            Begin =1,
            Destroy = 2,
            End =3
        }

        public enum Trigger
        {
            None=0,
            End =1,
        }
    }
}
