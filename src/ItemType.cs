/*
 * Item types as the inventory compares them: the bow is the weapon with projectiles, types from
 * amulet up are worn, and boots go on the feet.
 */
public enum ItemType
{
    weapon = 1,
    amulet = 10,
    boots = 14
}
