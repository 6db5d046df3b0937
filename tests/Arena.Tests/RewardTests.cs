/*
 * Checks what kills and coins pay out: coin drops and banking, coin expiry, coin merging, and
 * spending a level-up point. CoinValue totals the value of every money-tagged object in the scene,
 * so a test can read all loose coins without tracking them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RewardTests : ArenaTest
{
    static int CoinValue()
    {
        return GameObject.FindGameObjectsWithTag("money").Sum(c => c.GetComponent<CoinScript>().value);
    }

    [Fact]
    public void AKillDropsCoinsAndGivesXPAndWalkingOntoThemBanksThem()
    {
        Run("press Swap", "wait 0.5");
        // A maxHealth of 1 lets the single Fire after Swap kill the ranger placed 12 units ahead
        // along z.
        MovingEnemy enemy = Spawn<MovingEnemy>(Player.goblinRan, 0f, 12f);
        enemy.maxHealth = 1f;
        Run("press Fire", "wait 1");

        int value = CoinValue();
        Assert.InRange(value, 1, 2);
        Assert.Equal(1, Stats.enemiesSlain);
        Assert.Equal(10f, Stats.charXP);
        Assert.Contains("numberOfEnemiesSlain: 1", Shown("texts:"));
        Assert.Contains("xpText: 10/75", Shown("texts:"));

        // Walking up for five seconds carries the player over the drop point; afterwards no coins
        // remain and cash equals what they held.
        Run("hold Up", "wait 5", "release Up", "wait 2");

        Assert.Equal(0, CoinValue());
        Assert.Equal(value, Stats.cash);
        Assert.Contains("cashText: " + value + " |", Shown("texts:"));
    }

    [Fact]
    public void ADeadPlayerCollectsNothingAndAnUnattractedCoinGoesAfterThirtySeconds()
    {
        Run("wait 0.2");
        // Health is zeroed before the coin appears under the player. Cash must stay 0 while the
        // coin's value of 1 remains on the ground.
        Stats.currentHealth = 0f;
        Run("wait 0.2");
        Object.Instantiate(Get<PlayerControl>("player").goblinWar.GetComponent<MovingEnemy>().coin, new Vector3(0f, 0.5f, 0f), Quaternion.identity);
        Run("wait 2");

        Assert.Equal(0, Stats.cash);
        Assert.Equal(1, CoinValue());

        // 29 more seconds, 31 in all since it appeared, must remove the coin on its own.
        Run("wait 29");

        Assert.Equal(0, CoinValue());
    }

    [Fact]
    public void TouchingCoinsMergeIntoOneOfBothValues()
    {
        Transform coin = Player.goblinWar.GetComponent<MovingEnemy>().coin;
        ((Transform)Object.Instantiate(coin, new Vector3(20f, 1f, 0f), Quaternion.identity)).GetComponent<CoinScript>().value = 3;
        ((Transform)Object.Instantiate(coin, new Vector3(20f, 1f, 0.2f), Quaternion.identity)).GetComponent<CoinScript>().value = 4;

        Run("wait 5");

        GameObject merged = Assert.Single(GameObject.FindGameObjectsWithTag("money"));
        Assert.Equal(7, merged.GetComponent<CoinScript>().value);
        // The merged coin's Gravity child is scaled on x by log2 of its value, about 2.81 for 7,
        // and its mesh becomes coin_bag.
        Assert.Equal(new Vector3(Mathf.Log(7, 2), 0f, 0f), merged.transform.Find("Gravity").localScale);
        Assert.Equal("coin_bag", merged.transform.Find("naudina").GetComponent<MeshFilter>().mesh.name);
    }

    [Fact]
    public void SeventyFiveXPGiveLevelTwoAndTenHPSpendsThePoint()
    {
        Run("wait 0.2");
        Stats.charTotalXP += 75f;
        Stats.RecalculateXP();
        Run("wait 0.2");

        Assert.Equal(2, Stats.charLevel);
        Assert.Same(Player.transform, Assert.Single(Object.FindObjectsOfType<FollowPosition>(false)).target);
        Assert.Contains("level-up", Shown("open:"));
        string texts = Shown("texts:");
        Assert.Contains("levelUpText: Level up!", texts);
        Assert.Contains("levelUpCaption3: Points left: 1", texts);

        Run("click 10HPButton");

        Assert.Equal(50f, Stats.currentMaxHealth);
        Assert.Equal(0, Stats.unspentLevel);
        Assert.DoesNotContain("level-up", Shown("open:"));

        // With unspentLevel zeroed, tenStam has no point to spend and max stamina stays at its
        // starting 70.
        Stats.unspentLevel = 0;
        Get<ControlScript>("Control").tenStam();

        Assert.Equal(70f, Stats.currentMaxStamina);
    }
}
