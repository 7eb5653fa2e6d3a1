using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class WaveTests
{
    // The next GamePlay scene gets an endless mode that brings a magic chest wave soon and the boss after the first wave
    // of monsters.
    internal static void BringChestAndBoss()
    {
        // Declared before it is assigned so the handler can remove itself from sceneLoaded.
        UnityEngine.Events.UnityAction<Scene, LoadSceneMode> parts = null;
        parts = (s, mode) =>
        {
            if (s.name != "GamePlay") return;
            // Unsubscribing here means only the first GamePlay load gets the changed mode; loads
            // of other scenes leave the handler waiting.
            SceneManager.sceneLoaded -= parts;
            GamePlayManager gm = Object.FindObjectOfType<GamePlayManager>();
            gm.endlessModeInfo = Resources.Load<GamePlayModeInfo>("Data/GamePlay/ChestAndBossModeInfo");
        };
        SceneManager.sceneLoaded += parts;
    }

    internal static T Active<T>(string name) where T : Component
    {
        // Uses StartsWith because Unity appends "(Clone)" to instantiated names; returns null
        // while no active match exists.
        return Object.FindObjectsOfType<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy && c.name.StartsWith(name));
    }

    [Fact]
    public void Waves_MagicChestDropsWhenShotAndBossLosesHpByTheGun()
    {
        PlayTests.PlayScene scene = PlayTests.StartPlay(beforeLoad: BringChestAndBoss);
        Assert.True(GameSession.Run(() => scene.Mount.canTouch));
        Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Began, position = new Vector2(200, 300) });

        // The chest wave comes half a second into the game; shot open, it drops its three golds, which the mount collects.
        IMonsterController chest = null;
        Assert.True(GameSession.Run(() => (chest = Active<IMonsterController>("Monster_MagicChest")) != null, 5f), "no magic chest came");
        Assert.True(GameSession.Run(() => !chest.gameObject.activeInHierarchy || chest.hp <= 0, 10f), "the chest was not opened");
        Assert.True(GameSession.Run(() => scene.Collected.gold >= 30, 10f), "the chest's gold was not collected");

        // After the first wave the boss comes (held invincible until it has arrived): its health bar shows it whole.
        Boss04Controller boss = null;
        Assert.True(GameSession.Run(() => (boss = Active<Boss04Controller>("Boss04")) != null, 20f), "no boss came");
        // Keeps early shots off the boss so maxHp is read at full health.
        boss.isInvincible = true;
        float maxHp = boss.hp;
        BossHealthBarController bar = scene.manager.bossHealthBar;
        Assert.True(GameSession.Run(() => bar.myCanvasGroup.alpha == 1f, 5f), "no boss health bar");
        Assert.Equal(1f, bar.imgProgress.fillAmount);
        Assert.Equal(maxHp, boss.hp);

        // Each bullet takes the gun's damage off its hp (with a power-up picked up on the way, a team level-up raises that
        // damage and the super shot's two streams may meet the boss at once), and the bar settles on the hp it has left.
        int hits = 0;
        // Counts only hits while the boss can take damage, so hits matches the hp lost.
        scene.manager.callbackManager.callbackHitEnemy += (kind, enemy, bullet) => { if (enemy == boss.gameObject && !boss.isInvincible) hits++; };
        boss.isInvincible = false;
        Assert.True(GameSession.Run(() => boss.hp < maxHp, 5f), "the boss was not hit");
        float damage = scene.Mount.gunController.currentDamageOfBullet;
        // Allows 0.7 to 1.3 times the damage per hit; for example, damage 10 and 4 hits gives 28
        // to 52.
        Assert.InRange(maxHp - boss.hp, hits * Mathf.Floor(damage * 0.7f), hits * Mathf.Ceil(damage * 1.3f));
        GameSession.Step(0.3f);
        // Freezing hp here lets the next step check that the bar settles on a fixed value.
        boss.isInvincible = true;
        float hp = boss.hp;
        GameSession.Step(0.5f);
        Assert.Equal(hp, boss.hp);
        // Compared to 3 decimal places; 600 of 1000 hp should read 0.6.
        Assert.Equal(hp / maxHp, bar.imgProgress.fillAmount, 3);
        Assert.True(bar.imgProgress.fillAmount < 1f);
    }
}
