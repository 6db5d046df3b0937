/*
 * Fights through the session. Goblins are spawned from the player's goblinWar prefab at set z
 * distances, Fire or PowerFire is pressed, time is let pass, and then health, death steps, arrows,
 * stamina and effects are checked. An enemy's health is read as its bar scrollbar's size, where 1
 * means untouched.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FightingTests : ArenaTest
{
    [Fact]
    public void ASwingHurtsAnEnemyInReachAndNotOneOutOfReach()
    {
        Run("wait 0.2");
        // The near goblin stands 2 units along z and the far one 9; only the near one is expected
        // to lose health to the swing.
        MovingEnemy near = Spawn<MovingEnemy>(Player.goblinWar, 0f, 2f);
        MovingEnemy far = Spawn<MovingEnemy>(Player.goblinWar, 0f, 9f);

        Run("press Fire", "wait 0.3");

        Assert.True(HealthBar(near) < 1f);
        Assert.Equal(1f, HealthBar(far));
        // A hit also sets a non-zero screen shake on the UI handler.
        Assert.NotEqual(Vector2.zero, Get<UIHandler>("UIHandler").screenShakeVector);
    }

    [Fact]
    public void AKilledEnemyShowsTheSkullSinksAndIsRemoved()
    {
        Run("wait 0.2");
        MovingEnemy enemy = Spawn<MovingEnemy>(Player.goblinWar, 0f, 2f);
        // With maxHealth 1, one swing of 20 damage kills, and the hit number reads 1 because the
        // overkill is left out.
        enemy.maxHealth = 1f;
        Transform bar = enemy.healthbar;

        Run("press Fire", "wait 0.5");

        Assert.False(enemy.GetComponent<BoxCollider>().enabled);
        Assert.True(enemy.GetComponent<Animator>().IsTriggerSet("dead"));
        Assert.True(bar.Find("Skull").gameObject.activeSelf);
        Assert.Equal("1", bar.Find("Damage").GetComponent<Text>().text);

        Run("wait 1");

        // One second after death the body has sunk below ground level.
        Assert.True(enemy.transform.position.y < 0f);

        Run("wait 2");

        // Uses == rather than Assert.Null, because a destroyed Unity object is still a live C#
        // reference and only Object's == operator reports it as null.
        Assert.True(enemy == null);
    }

    [Fact]
    public void TheHitNumberGrowsWithCritsAndLeavesOutTheOverkill()
    {
        MovingEnemy enemy = Spawn<MovingEnemy>(Player.goblinWar, 0f, 20f);
        EnemyHealthBar bar = enemy.healthbar.GetComponent<EnemyHealthBar>();
        Text number = enemy.healthbar.Find("Damage").GetComponent<Text>();

        // Arguments are health left, maximum, damage and two flags; a plain hit shows 30 at size
        // 70, the first flag adds "!" and size 90, and both flags give "!!" and size 120.
        bar.UpdateBar(70f, 100f, 30f, false, false);
        Assert.Equal("30", number.text);
        Assert.Equal(70, number.fontSize);

        bar.UpdateBar(40f, 100f, 30f, true, false);
        Assert.Equal("30!", number.text);
        Assert.Equal(90, number.fontSize);

        bar.UpdateBar(10f, 100f, 30f, true, true);
        Assert.Equal("30!!", number.text);
        Assert.Equal(120, number.fontSize);

        // Health -12 after 30 damage means 12 was overkill, so the number shows 30 - 12 = 18, and
        // negative health shows the skull.
        bar.UpdateBar(-12f, 100f, 30f, false, false);
        Assert.Equal("18", number.text);
        Assert.True(enemy.healthbar.Find("Skull").gameObject.activeSelf);
    }

    [Fact]
    public void AfterSwapAnArrowHitsTheFirstEnemyInLineAndPierceReachesTheNext()
    {
        Run("press Swap", "wait 0.5");

        // After Swap, damage drops from 20 to 12 and attack speed from 1.67 to 1.43, against the
        // starting line checked in the inventory tests.
        Assert.Equal("stats: health 40, stamina 70, damage 12, attackSpeed 1.43", Shown("stats:"));

        MovingEnemy first = Spawn<MovingEnemy>(Player.goblinWar, 0f, 6f);
        MovingEnemy second = Spawn<MovingEnemy>(Player.goblinWar, 0f, 9f);
        // Both goblins stand in one line along z, at 6 and 9; a plain shot is expected to stop at
        // the first.
        Run("press Fire", "wait 0.7");

        Assert.True(HealthBar(first) < 1f);
        Assert.Equal(1f, HealthBar(second));

        // PowerFire reaches the second goblin and costs stamina below the starting 70.
        Run("wait 0.5", "press PowerFire", "wait 0.8");

        Assert.True(HealthBar(second) < 1f);
        Assert.True(Stats.currentStamina < 70f);
    }

    [Fact]
    public void AnArrowSticksIntoAnObstacleAndRustlesInAFir()
    {
        Transform rock = GameObject.Find("akmens").transform;
        Transform fir = GameObject.Find("egle").transform;
        // One arrow starts at x 8 flying toward -z and the other at x -8 flying toward +z; the
        // checks rely on these paths reaching akmens and egle within half a second.
        Object.Instantiate(Player.missile, new Vector3(8f, 1f, -3f), Quaternion.LookRotation(Vector3.back));
        Object.Instantiate(Player.missile, new Vector3(-8f, 1f, 3f), Quaternion.LookRotation(Vector3.forward));

        Run("wait 0.5");

        // Exactly one StuckArrow clone is under akmens and none is under egle, while both "impact"
        // and "lapas" sounds have played.
        Assert.Single(rock.GetComponentsInChildren<Transform>(), t => t.name == "StuckArrow(Clone)");
        Assert.DoesNotContain(fir.GetComponentsInChildren<Transform>(), t => t.name == "StuckArrow(Clone)");
        string sounds = Shown("sounds:");
        Assert.Contains("impact", sounds);
        Assert.Contains("lapas", sounds);
    }

    [Fact]
    public void AnEnemyArrowMeetingASwingTurnsAroundAsThePlayers()
    {
        Run("wait 0.2");
        Transform arrow = (Transform)Object.Instantiate(Player.goblinRan.GetComponent<RangerEnemy>().missile, new Vector3(0f, 1f, 4f), Quaternion.LookRotation(Vector3.back));
        Missile missile = arrow.GetComponent<Missile>();
        // Speed and lifetime are set by hand on the spawned arrow, which starts 4 units out along
        // z and heads toward -z.
        missile.speed = 9f;
        missile.timeLeft = 3f;

        Run("press Fire", "wait 0.3");

        Assert.True(missile.friendly);
        float z = arrow.position.z;
        Run("wait 0.1");

        // After the swing, z grows, so the arrow now flies back out toward +z, and the player's
        // health is still the full 40.
        Assert.True(arrow.position.z > z);
        Assert.Equal(40f, Stats.currentHealth);
    }

    [Fact]
    public void ASwordPowerAttackSpendsStaminaAndLeavesAShockwave()
    {
        Run("wait 1", "press PowerFire", "wait 0.2");

        // Stamina goes from 70 to 50 after one power attack; the last argument compares to 0
        // decimal places.
        Assert.Equal(50f, Stats.currentStamina, 0);
        Assert.Single(Object.FindObjectsOfType<destroyOnEnd>(false));

        Run("wait 1");

        // The single destroyOnEnd object is gone one second later.
        Assert.Empty(Object.FindObjectsOfType<destroyOnEnd>(false));
    }
}
