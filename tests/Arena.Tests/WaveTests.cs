/*
 * Checks waves, enemy attacks and player death. Waves are started with bringItButton, or enemies
 * are placed with Spawn, and the tests then read tagged scene objects, Stats and the Show text.
 * Two tests set the first WaveSpawner's currentWave before anything runs, to jump to a later wave
 * or past the last one.
 */
using System.Linq;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class WaveTests : ArenaTest
{
    [Fact]
    public void BringItSpawnsWaveOneAtAPodWithItsExclamationAndTheFastMusic()
    {
        Run("wait 0.1", "click bringItButton", "wait 0.1");

        GameObject[] enemies = GameObject.FindGameObjectsWithTag("enemy");
        Assert.Equal(2, enemies.Length);
        Assert.All(enemies, e => Assert.StartsWith("GoblinWarrior", e.name));
        // Both warriors of wave 1 share one position, and the single exclamation points at one of
        // them.
        Assert.Equal(enemies[0].transform.position, enemies[1].transform.position);
        GameObject exclamation = Assert.Single(GameObject.FindGameObjectsWithTag("exclam"));
        Assert.Contains(exclamation.GetComponent<pointToTarget>().target.gameObject, enemies);
        Assert.True(Stats.underAtackInTheLastSecond);
        Assert.True(Get<Animation>("underAttack").isPlaying);
        Assert.StartsWith("metal", Get<AudioHandler>("AudioHandler").musicSource.clip.name);
        Assert.Contains("TimeTillNextWave: Next attack  1 |", Shown("texts:"));
        Assert.Equal("wave 1, bring-it off", Shown("wave"));
    }

    [Fact]
    public void TheThirdWaveBringsNineEnemiesChangingTypeAfterFive()
    {
        // Starting from currentWave 2, bring-it shows wave 3, so a click advances the count by
        // one.
        Object.FindObjectsOfType<WaveSpawner>(false)[0].currentWave = 2;
        Run("wait 0.1", "click bringItButton", "wait 0.1");

        GameObject[] enemies = GameObject.FindGameObjectsWithTag("enemy");
        Assert.Equal(9, enemies.Length);
        Assert.Equal(5, enemies.Count(e => e.name.StartsWith("GoblinWarrior")));
        Assert.Equal(4, enemies.Count(e => e.name.StartsWith("GoblinRanger")));
        Assert.Equal("wave 3, bring-it off", Shown("wave"));
    }

    [Fact]
    public void AClickOnBringItWhileItIsOffDoesNothing()
    {
        Run("wait 0.1", "click bringItButton", "wait 0.1");

        // Once bring-it is off, a second click is refused with this reply and spawns nothing.
        Assert.Equal("bringItButton does not take the pointer now", game.Run("click bringItButton"));
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("enemy").Length);
    }

    [Fact]
    public void AWarriorsChopHurtsThePlayerButNotWithInvincibility()
    {
        Spawn<MovingEnemy>(Player.goblinWar, 0f, 3f);
        Run("wait 1.5");

        // Health starts at 40, so falling below 35 means the warrior 3 units ahead has hit within
        // 1.5 seconds.
        Assert.True(Stats.currentHealth < 35f);
        Assert.True(Get<UnityEngine.UI.Image>("HurtEdge").color.a > 0f);

        Run("press Pause", "click InvincToggle", "press Pause");
        // With invincibility on, health must end above this reading, so no further hit lands in 3
        // seconds.
        float health = Stats.currentHealth;
        Run("wait 3");

        Assert.True(Stats.currentHealth > health);
    }

    [Fact]
    public void AHitLeavesThePlayerInvincibleForAMoment()
    {
        Run("wait 0.2");
        Player.Damage(10f);
        // The second hit, made at once, is ignored: 40 minus one hit of 10 gives 30. After 0.4
        // seconds a third hit lands, and the range allows up to 1 point above 20.
        Player.Damage(10f);

        Assert.Equal(30f, Stats.currentHealth, 0);

        Run("wait 0.4");
        Player.Damage(10f);

        Assert.InRange(Stats.currentHealth, 20f, 21f);
    }

    [Fact]
    public void ARangerInSightShootsAnArrowThatHurts()
    {
        Spawn<MovingEnemy>(Player.goblinRan, 0f, 8f);

        Run("wait 2");

        Assert.True(Stats.currentHealth < 35f);
    }

    [Fact]
    public void AtNoHealthThePlayerDiesGreyWithTheMusicCut()
    {
        Spawn<MovingEnemy>(Player.goblinWar, 0f, 3f);
        Run("wait 1");
        // Dropping health to 1 beside a warrior lets its next hit kill within 1.5 seconds.
        Stats.currentHealth = 1f;
        Run("wait 1.5");

        Assert.True(Stats.isDead);
        Assert.True(Player.GetComponent<Animator>().IsTriggerSet("dead"));
        Assert.True(Get<Grayscale>("UICamera").enabled);
        Assert.False(Get<AudioHandler>("AudioHandler").musicSource.isPlaying);

        Vector3 at = Player.transform.position;
        Run("hold Right", "wait 1");

        Assert.Equal(at, Player.transform.position);
    }

    [Fact]
    public void AfterTheLastWaveTheThankYouShows()
    {
        // currentWave 10 counts as past the last wave: the thank-you panel opens and the countdown
        // text disappears.
        Object.FindObjectsOfType<WaveSpawner>(false)[0].currentWave = 10;

        Run("wait 0.5");

        Assert.Contains("thank-you", Shown("open:"));
        Assert.Contains("ThankYouText: Thank you for playing!", Shown("texts:"));
        Assert.DoesNotContain("TimeTillNextWave", Shown("texts:"));
        Assert.Equal("wave 10, bring-it off", Shown("wave"));
    }

    [Fact]
    public void ASlowAreaHalvesThePlayersSpeed()
    {
        // A ranger 1.5 units ahead puts the player inside its slow area, where movement speed must
        // read 2.5.
        Spawn<MovingEnemy>(Player.goblinRan, 0f, 1.5f);
        Run("wait 0.2");

        Assert.Equal(2.5f, Stats.currentMovementSpeed);
    }

    [Fact]
    public void TheDebugKeysSpawnOnlyWithTheSpawnOption()
    {
        // Without the spawn option, Alpha1 and Alpha4 add no enemies. With spawnToggle on, Alpha2
        // and Alpha4 add one ranger and one ZeltaVilks.
        Run("press Alpha1", "press Alpha4");

        Assert.Empty(GameObject.FindGameObjectsWithTag("enemy"));

        Run("press Pause", "click spawnToggle", "press Pause", "press Alpha2", "press Alpha4");

        GameObject[] enemies = GameObject.FindGameObjectsWithTag("enemy");
        Assert.Equal(2, enemies.Length);
        Assert.Contains(enemies, e => e.name.StartsWith("GoblinRanger"));
        Assert.Contains(enemies, e => e.name.StartsWith("ZeltaVilks"));
    }
}
