/*
 * Checks Bonus arithmetic without a Session: the constructor that copies a bonus scaled by a
 * factor, and Add, which sums another bonus into it. The assembly-wide attribute below runs every
 * test in the assembly one at a time, because the arena tests share Random's seed and the static
 * log event.
 */
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BonusTests
{
    [Fact]
    public void ScalingTruncatesWholeFiguresAndScalesTheRest()
    {
        Bonus bonus = new Bonus("asais", 2, 7f, 0.1f, 15f, "tip") { stamina = 9f, critPercent = 0.05f, projectileSizePercent = 0.3f };

        // At 1.5, dmg 7 gives 10 and health 15 gives 22 (10.5 and 22.5 cut down), stamina 9 gives
        // 13, and 0.1 and 0.05 give 0.15 and 0.075, while projectileSizePercent stays 0.3.
        Bonus scaled = new Bonus(bonus, 1.5f);

        Assert.Equal(10f, scaled.dmg);
        Assert.Equal(22f, scaled.health);
        Assert.Equal(13f, scaled.stamina);
        Assert.Equal(0.15f, scaled.attackSpeedPercent, 5);
        Assert.Equal(0.075f, scaled.critPercent, 5);
        Assert.Equal(0.3f, scaled.projectileSizePercent);
        Assert.Equal("asais", scaled.name);
        Assert.Equal(2, scaled.tier);
    }

    [Fact]
    public void ScalingKeepsPierceAndAPositiveProjectileCount()
    {
        // Pierce 1 and -1 come through a factor of 0.5 unchanged, and 2 at 1.5 becomes 3; a
        // projectile count of 1 stays 1 at 0.5, but -1 becomes 0.
        Assert.Equal(1, new Bonus(new Bonus { pierceCount = 1 }, 0.5f).pierceCount);
        Assert.Equal(-1, new Bonus(new Bonus { pierceCount = -1 }, 0.5f).pierceCount);
        Assert.Equal(3, new Bonus(new Bonus { pierceCount = 2 }, 1.5f).pierceCount);
        Assert.Equal(1, new Bonus(new Bonus { numberOfProjectiles = 1 }, 0.5f).numberOfProjectiles);
        Assert.Equal(0, new Bonus(new Bonus { numberOfProjectiles = -1 }, 0.5f).numberOfProjectiles);
    }

    [Fact]
    public void AddSumsFiguresAndKeepsNameAndTier()
    {
        Bonus total = new Bonus("senais", 3, 2f, 0.1f, 20f, string.Empty);

        // Sums are dmg 2 + -1 = 1, health 20 + -5 = 15 and attack speed 0.1 + 0.05 = 0.15; the
        // added name and tier 0 are dropped.
        total.Add(new Bonus("HP-", 0, -1f, 0.05f, -5f, string.Empty) { pierceCount = 1, numberOfProjectiles = 2, stamina = 4f });

        Assert.Equal(1f, total.dmg);
        Assert.Equal(15f, total.health);
        Assert.Equal(0.15f, total.attackSpeedPercent, 5);
        Assert.Equal(1, total.pierceCount);
        Assert.Equal(2, total.numberOfProjectiles);
        Assert.Equal(4f, total.stamina);
        Assert.Equal("senais", total.name);
        Assert.Equal(3, total.tier);
    }
}
