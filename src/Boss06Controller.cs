/*
 * Runs the sixth boss as a set of forms that split when destroyed. Install spawns one first form,
 * two second forms and four third forms, plus a shared bullet controller and a shared explosion
 * controller. Appear brings in only the first form, and Control hands the fight to it. Each form
 * reports damage, shots, skill hits and destruction through callbacks. OnDestroyUnderling releases
 * the next forms at the destroyed one's position. The boss dies when a third form is destroyed
 * while the summed hp is zero or below.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss06Controller : IBossController
{
    [Header("[Setup]")]
    public Boss06BulletController prefabBulletController;
    public Boss06FormController1 prefabForm1Controller;
    public Boss06FormController2 prefabForm2Controller;
    public Boss06FormController3 prefabForm3Controller;
    public Boss06ExplosionController prefabExplostionController;
    public Boss06Unit viewObject;

    [Header("Sfx Setting")]
    public AudioClip sfxShot;
    public AudioClip sfxWheelRotate;

    [Header("[Debug]")]
    public Boss06FormController1 form1Controller = null;
    public Boss06BulletController bulletController = null;
    public List<Boss06FormController2> listForm2Controller = null;
    public List<Boss06FormController3> listForm3Controller = null;
    public Boss06ExplosionController explosionController = null;

    #region override methods

    public override IEnemyController.TypeEnemy typeEnemy
    {
        get { return IEnemyController.TypeEnemy.Boss06; }
    }

    public override void Install(int level, int index) 
    {
        base.Install(level, index);

        // The other forms are spawned at this anchor but are not Run until OnDestroyUnderling
        // shows them.
        transform.position = new Vector3(0, 6, 0);
        form1Controller = CreateForm1Controller(new Vector3(0, 8, 0));

        // The counts matter: the hp sum and OnDestroyUnderling index the second forms at 0 and 1
        // and the third forms at 0 to 3.
        listForm2Controller.Add(CreateForm2Controller(transform.position));
        listForm2Controller.Add(CreateForm2Controller(transform.position));

        listForm3Controller.Add(CreateForm3Controller(transform.position));
        listForm3Controller.Add(CreateForm3Controller(transform.position));
        listForm3Controller.Add(CreateForm3Controller(transform.position));
        listForm3Controller.Add(CreateForm3Controller(transform.position));
        explosionController = CreateExplosionController(Vector3.zero);
        bulletController = CreateBulletController(Vector3.zero);
        // 700 matches seven forms at 100 each, the scale OnUnderlingTakeDamage uses.
        this.hpMax = 700;
    }

    public override void Run()
    {
        base.Run();

        StartCoroutine(Show());
    }

    public IEnumerator Show()
    {
        yield return StartAppear();
        yield return StartControl();
    }

    /// <summary>
    /// Clears the live particles, then despawns every spawned instance of each prefab before the
    /// base class finishes the death.
    /// </summary>
    public override void SetUpDie()
    {
        bulletController.StartClearAllBullets();
        explosionController.StartClearAllBullets();
        this.DespawnAll(prefabBulletController);
        this.DespawnAll(prefabForm1Controller);
        this.DespawnAll(prefabForm2Controller);
        this.DespawnAll(prefabForm3Controller);
        this.DespawnAll(prefabExplostionController);
        base.SetUpDie();
    }

    public override void CallEventDie()
    {
        base.CallEventDie();
        GamePlayManager.instance.collectionInfo.numBoss06Killed += 1;
    }

    /// <summary>
    /// Wired as each form's callbackOnSkill, so a skill hitting any form acts on the shared
    /// bullets. An AlchemyBangController on the collider's parent turns them into gold; any other
    /// skill clears them.
    /// </summary>
    public void OnHitBySkill(Collider2D _bodyOfBullet)
    {
        if(_bodyOfBullet.CompareTag("Skill"))
        {
            var gameObject = _bodyOfBullet.transform.parent.gameObject;
            var bangController = gameObject.GetComponent<AlchemyBangController>();

            if(bangController != null)
            {
                if(bulletController != null)
                {
                    bulletController.StartChangeBulletIntoGold(bangController);
                }

                if(explosionController != null)
                {
                    explosionController.StartChangeBulletIntoGold(bangController);
                }
            }
            else
            {
                if(bulletController != null)
                {
                    bulletController.StartClearAllBullets();
                }

                if(explosionController != null)
                {
                    explosionController.StartClearAllBullets();
                }
            }
        }
    }

    public void OnUnderlingTakeDamage()
    {
        // Boss hp is the sum of the seven hpRate values times 100. For example, all seven at 1
        // give 700, and one third form at 0.5 with the rest at 1 gives 650.
        hp = (form1Controller.hpRate + listForm2Controller[0].hpRate + listForm2Controller[1].hpRate + listForm3Controller[0].hpRate + listForm3Controller[1].hpRate + listForm3Controller[2].hpRate + listForm3Controller[3].hpRate) * 100f;
        GamePlayManager.instance.bossHealthBar.SetCurrentHp(hp, true);
    }

    public void OnDestroyUnderling(Boss06FormController form)
    {
        // Each destroyed form emits four explosion particles at its position through the one
        // shared explosion controller.
        explosionController.transform.position = form.transform.position;
        explosionController.Run();
        explosionController.StartEmit(4);

        // The first form splits into both second forms, shown at x -1.5 and 1.5, height 3.
        if (form == form1Controller)
        {
            listForm2Controller[0].transform.position = form.transform.position;
            listForm2Controller[0].Run();
            listForm2Controller[0].StartShow(new Vector2(-1.5f, 3));
            listForm2Controller[1].transform.position = form.transform.position;
            listForm2Controller[1].Run();
            listForm2Controller[1].StartShow(new Vector2(1.5f, 3));
        }
        else if(form == listForm2Controller[0])
        {
            // The left second form releases third forms 0 and 1 to (-1.5, 3) and (-1.5, 1); the
            // right one releases 2 and 3 on the x 1.5 side.
            listForm3Controller[0].transform.position = form.transform.position;
            listForm3Controller[0].Run();
            listForm3Controller[0].StartShow(new Vector2(-1.5f, 3));
            listForm3Controller[1].transform.position = form.transform.position;
            listForm3Controller[1].Run();
            listForm3Controller[1].StartShow(new Vector2(-1.5f, 1));
        }
        else if(form == listForm2Controller[1])
        {
            listForm3Controller[2].transform.position = form.transform.position;
            listForm3Controller[2].Run();
            listForm3Controller[2].StartShow(new Vector2(1.5f, 1));
            listForm3Controller[3].transform.position = form.transform.position;
            listForm3Controller[3].Run();
            listForm3Controller[3].StartShow(new Vector2(1.5f, 3));
        }
        else
        {
            // Reached for a third form. hp is the value last computed by OnUnderlingTakeDamage. At
            // zero or below, the boss moves onto the destroyed form, shows its view and dies.
            if(hp <= 0)
            {
                transform.position = form.transform.position;
                viewObject.gameObject.SetActive(true);
                SetUpDie();
            }
        }
    }

    public void OnUnderlingShoot(Vector3 position)
    {
        if(transformPlayer != null)
        {
            // Aims from the shooting unit to the player. The controller is moved there first
            // because its Shoot caches the position at the start.
            Vector2 direction = ((Vector2)transformPlayer.position - (Vector2)position).normalized;
            bulletController.transform.position = position;
            bulletController.StartShoot(direction);
        }
    }

    public Boss06FormController1 CreateForm1Controller(Vector3 position)
    {
        var controller = this.Spawn(prefabForm1Controller, true);

        controller.transform.position = position;
        controller.Install(atkLevel, 0);

        // All three Create methods wire the same callbacks, so every form reports damage,
        // destruction, shots, skill hits and rotation sound to this boss.
        controller.callbackOnTakeDamage = OnUnderlingTakeDamage;
        controller.callbackOnDestroy = OnDestroyUnderling;
        controller.callbackOnShoot = OnUnderlingShoot;
        controller.callbackOnSkill = OnHitBySkill;
        controller.onPlaySfxRotate = () =>
        {
            AudioManager.PlaySound(sfxWheelRotate, 1f);
        };
        return controller;
    }

    public Boss06FormController2 CreateForm2Controller(Vector3 position)
    {
        var controller = this.Spawn(prefabForm2Controller, true);

        controller.transform.position = position;
        controller.Install(atkLevel, 0);

        controller.callbackOnTakeDamage = OnUnderlingTakeDamage;
        controller.callbackOnDestroy = OnDestroyUnderling;
        controller.callbackOnShoot = OnUnderlingShoot;
        controller.callbackOnSkill = OnHitBySkill;
        controller.onPlaySfxRotate = () =>
        {
            AudioManager.PlaySound(sfxWheelRotate, 1f);
        };
        return controller;
    }

    public Boss06FormController3 CreateForm3Controller(Vector3 position)
    {
        var controller = this.Spawn(prefabForm3Controller, true);

        controller.transform.position = position;
        controller.Install(atkLevel, 0);

        controller.callbackOnTakeDamage = OnUnderlingTakeDamage;
        controller.callbackOnDestroy = OnDestroyUnderling;
        controller.callbackOnShoot = OnUnderlingShoot;
        controller.callbackOnSkill = OnHitBySkill;
        controller.onPlaySfxRotate = () =>
        {
            AudioManager.PlaySound(sfxWheelRotate, 1f);
        };
        return controller;
    }

    public Boss06ExplosionController CreateExplosionController(Vector3 position)
    {
        Boss06ExplosionController controller = this.Spawn(prefabExplostionController, true);

        controller.transform.position = position;
        controller.Install(atkLevel, 0);

        return controller;
    }

    public Boss06BulletController CreateBulletController(Vector3 position)
    {
        Boss06BulletController controller = this.Spawn(prefabBulletController, true);

        // Parented to the boss without keeping world position, then placed by world position on
        // the next line.
        controller.transform.SetParent(transform, false);
        controller.transform.position = position;
        controller.Install(atkLevel, 0);
        controller.onPlaySfxShot = () =>
        {
            AudioManager.PlaySound(sfxShot, 1f);
        };
        return controller;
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

        form1Controller.Run();
        // Only the first form is run and brought in to (0, 3); the health bar is installed after
        // it arrives.
        yield return form1Controller.StartAppear(new Vector3(0, 3, 0));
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
        // The boss loop is the first form's control routine; later forms are started from
        // OnDestroyUnderling.
        yield return form1Controller.StartControl();
    }
    #endregion
}
