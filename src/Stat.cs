/*
 * The player's figures that the stats panel lists and explains in its tooltip.
 */
public enum Stat
{
    health,
    stamina,
    damage,
    attackSpeed,
    critPercent,
    moveSpeed,
    numOfProjectiles,
    pierceCount
}
