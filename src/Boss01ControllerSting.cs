/*
 * Controls a sting that drifts down at a fixed speed and fires a spread volley from its gun when
 * destroyed; CommandInstall installs it and scales bullet speed by attack level.
 */
using UnityEngine;
using System;
using System.Collections;

public class Boss01ControllerSting : IBossUnderlingController {
    public Rigidbody2D              body;
    public GunSpreadController      gunController;
    public float                    speed = 1;

    public override void Reset()
    {
        base.Reset();
        gunController.ResetData();
    }

    private void Update() {
        // Translate uses local space, so a rotated sting moves along its own down axis.
        transform.Translate(Vector2.down * speed * Time.deltaTime);
    }

    public override void Install(int level, int index){
        base.Install(level, index);
    }

    public override void DestroyEnemy(){
        gunController.SetUpShot();
        base.DestroyEnemy();
    }

    [Serializable] public class CommandInstall
    {
        [NonSerialized] public int  atkLevel;

        [Range(0, 1f)]
        [Header("Tốc độ đạn tăng theo cấp độ tấn công")]
        public float bulletSpeedPerLevel = 0.01f;

        public IEnumerator GetRoutine(Boss01ControllerSting target)
        {
            target.Install(atkLevel, 0);
            target.gunController.Install(target.gameObject, 1);
            // Attack level 10 with 0.01 per level gives bullets 1.1 times speed.
            target.gunController.speedOfBulletScale = 1 + (bulletSpeedPerLevel * atkLevel);

            yield break;
        }
    }
}
