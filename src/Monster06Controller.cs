/*
 * A monster on a generic move path that starts moving as soon as Run is called. It sets a Dash
 * animation trigger once DidMoveOnPathAtIndex reports index 0. On death it snaps its animator to
 * Idle and adds one to the Monster06 kill count.
 */
using UnityEngine;

public class Monster06Controller : MonsterWithGenericMovePathController
{
    public AudioClip sfxDash;
    public override IEnemyController.TypeEnemy typeEnemy { get { return IEnemyController.TypeEnemy.Monster_06; } }


    public override void Run()
    {
        base.Run();
        Intro();
    }

    public void Intro()
    {
        StartMove();
    }

    public override void WillMoveOnPathAtIndex(int index)
    {
        base.WillMoveOnPathAtIndex(index);
    }

    public override void DidMoveOnPathAtIndex(int index)
    {
        base.DidMoveOnPathAtIndex(index);

        if (index == 0)
        {
            myAnimator.SetTrigger("Dash");
        }
    }

    public void PlaySoundDash()
    {
        AudioManager.PlaySound(sfxDash, 1);
    }

    public override void SetUpDie()
    {
        myAnimator.Play("Idle");
        // Advancing the animator by 0.1 seconds applies the Idle pose at once, before the base
        // death handling.
        myAnimator.Update(0.1f);
        base.SetUpDie();
    }

    public override void Reset()
    {
        base.Reset();
    }

	public override void CallEventDie ()
	{
		base.CallEventDie ();
		GamePlayManager.instance.collectionInfo.numMonster06Killed++;
	}
}
