/*
 * Holds one set of item stat bonuses. A bonus can be built empty, from a few core stats, or as a
 * scaled copy of another, and Add sums one bonus into another field by field so several item
 * bonuses can be combined into a total.
 */
using System.Collections.Generic;

public class Bonus
{
    public string name;
    public int tier;

    public float dmg;
    public float attackSpeedPercent;
    public float health;
    public float stamina;
    public float movespeedPercent;
    public float critPercent;
    public bool emitShockWave;
    public float shockWavePercent;
    public int pierceCount;
    public int numberOfProjectiles;
    public float projectileSizePercent;
    public float projectileVelocityPercent;

    /// <summary>
    /// No constructor here assigns this list, so it starts null.
    /// </summary>
    public List<Bonus> tooltipBonuses;
    public string tooltip;

    public Bonus()
    {
        this.name = string.Empty;
        this.tier = 0;
        this.dmg = 0;
        this.attackSpeedPercent = 0;
        this.health = 0;
        this.stamina = 0;
        this.movespeedPercent = 0;
        this.critPercent = 0;
        this.emitShockWave = false;
        this.shockWavePercent = 0;
        this.pierceCount = 0;
        this.numberOfProjectiles = 0;
        this.projectileSizePercent = 0;
        this.projectileVelocityPercent = 0;

        this.tooltip = string.Empty;
    }

    /// <summary>
    /// Only name, tier, damage, attack speed, health and tooltip are taken; every other stat starts
    /// at zero.
    /// </summary>
    public Bonus(string name, int tier, float dmg, float attackSpeedPercent, float health, string tooltip)
    {
        this.name = name;
        this.tier = tier;
        this.dmg = dmg;
        this.attackSpeedPercent = attackSpeedPercent;
        this.health = health;
        this.stamina = 0;
        this.movespeedPercent = 0;
        this.critPercent = 0;
        this.emitShockWave = false;
        this.shockWavePercent = 0;
        this.pierceCount = 0;
        this.numberOfProjectiles = 0;
        this.projectileSizePercent = 0;
        this.projectileVelocityPercent = 0;

        this.tooltip = tooltip;
    }

    public Bonus(Bonus bonus, float modif)
    {
        this.name = bonus.name;
        this.tier = bonus.tier;
        // Damage, health, stamina, pierce and projectile count are truncated toward zero after
        // scaling, e.g. dmg 7 with modif 1.5 gives 10.5, stored as 10.
        this.dmg = (int)(bonus.dmg * modif);
        this.attackSpeedPercent = bonus.attackSpeedPercent * modif;
        this.health = (int)(bonus.health * modif);
        this.stamina = (int)(bonus.stamina * modif);
        this.movespeedPercent = bonus.movespeedPercent * modif;
        this.critPercent = bonus.critPercent * modif;
        this.emitShockWave = bonus.emitShockWave;
        this.shockWavePercent = bonus.shockWavePercent * modif;
        this.pierceCount = (int)(bonus.pierceCount * modif);
        // Scaling must not erase pierce: pierce 1 with modif 0.5 truncates to 0 and is restored to
        // 1, and a negative value is kept at -1.
        if (this.pierceCount == 0 && bonus.pierceCount > 0)
        {
            this.pierceCount = 1;
        }
        if (this.pierceCount == 0 && bonus.pierceCount < 0)
        {
            this.pierceCount = -1;
        }
        this.numberOfProjectiles = (int)(bonus.numberOfProjectiles * modif);
        // A positive projectile count stays at least 1 after scaling; a negative count is not
        // clamped, so -1 with modif 0.5 becomes 0.
        if (bonus.numberOfProjectiles > 0 && this.numberOfProjectiles < 1)
        {
            this.numberOfProjectiles = 1;
        }
        // Projectile size and velocity are copied unscaled.
        this.projectileSizePercent = bonus.projectileSizePercent;
        this.projectileVelocityPercent = bonus.projectileVelocityPercent;

        this.tooltip = bonus.tooltip;
    }

    /// <summary>
    /// Sums numeric stats in place; name, tier, emitShockWave and tooltip keep this bonus's values.
    /// </summary>
    public void Add(Bonus bonus)
    {
        this.dmg += bonus.dmg;
        this.attackSpeedPercent += bonus.attackSpeedPercent;
        this.health += bonus.health;
        this.stamina += bonus.stamina;
        this.movespeedPercent += bonus.movespeedPercent;
        this.critPercent += bonus.critPercent;
        this.shockWavePercent += bonus.shockWavePercent;
        this.pierceCount += bonus.pierceCount;
        this.numberOfProjectiles += bonus.numberOfProjectiles;
        this.projectileSizePercent += bonus.projectileSizePercent;
        this.projectileVelocityPercent += bonus.projectileVelocityPercent;
    }
}
