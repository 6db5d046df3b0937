/*
 * Drives the inventory, the equip panels, the stat tooltips and the shop anvil through hover,
 * click, right-click and drag commands, then reads the panels' items and Show's lines.
 * EnterTheShop holds Right and Up for 3.5 s, lets 3 s pass, then hovers over and clicks kalejs;
 * the cursor test below expects the shop to be open after that walk. Bag slots 5 and 6 start
 * empty, equip slot 0 holds vecteva_zobens and slot 1 holds lazdu_loks.
 */
using UnityEngine;
using Xunit;

public class InventoryTests : ArenaTest
{
    static InventoryHandler Inventory { get { return Get<InventoryHandler>("InventoryHandler"); } }

    void EnterTheShop()
    {
        Run("hold Right", "hold Up", "wait 3.5", "release Right", "release Up", "wait 3", "hover kalejs", "click kalejs");
    }

    [Fact]
    public void RightClickEquipsTheShirtAndRaisesMaximumHealth()
    {
        // Right-clicking bag slot 4 moves linu_krekls to equip slot 3 and raises health from 40 to
        // 50.
        Run("press Inventory", "rightclick bag 4");

        Assert.Equal("linu_krekls", Inventory.equipPanels[3].itemInSlot.name);
        Assert.Equal(0, Inventory.inventoryPanels[4].itemInSlot.type);
        Assert.Equal("stats: health 50, stamina 70, damage 20, attackSpeed 1.67", Shown("stats:"));
        Assert.Contains("wieldCloth", Shown("sounds:"));
        Transform player = Player.transform;
        Assert.NotNull(player.Find("linu_krekls(Clone)"));
        // The torso body part is hidden under the shirt while the head stays visible, and the
        // weapon stays on Hand_L.
        Assert.False(player.Find("body_torso(Clone)").GetComponentInChildren<SkinnedMeshRenderer>().enabled);
        Assert.True(player.Find("body_head(Clone)").GetComponentInChildren<SkinnedMeshRenderer>().enabled);
        Assert.Equal("Hand_L", Inventory.activeInstanceOfWeapon.parent.name);
        Assert.True(Stats.inputDisabled);

        // Right-clicking the shirt in the equip panel puts it back in bag slot 4, and maximum
        // health returns to 40.
        Run("rightclick equip 3");

        Assert.Equal("linu_krekls", Inventory.inventoryPanels[4].itemInSlot.name);
        Assert.Equal(40f, Stats.currentMaxHealth);
        Assert.True(player.Find("body_torso(Clone)").GetComponentInChildren<SkinnedMeshRenderer>().enabled);
    }

    [Fact]
    public void ARefusedDropChangesNothing()
    {
        // linu_kapuce dropped on equip slot 0 is refused, so both panel lines stay exactly as they
        // were; equip slot 2 accepts it.
        Run("press Inventory", "drag bag 0 equip 0");

        Assert.Equal("equip: 0 vecteva_zobens, 1 lazdu_loks, 2 -, 3 -, 4 -, 5 -, 6 -", Shown("equip:"));
        Assert.Equal("bag: 0 linu_kapuce, 1 linu_cimdi, 2 linu_svarki, 3 pastalas, 4 linu_krekls, 5 -, 6 -, 7 brilles", Shown("bag:"));

        Run("drag bag 0 equip 2");

        Assert.Equal("linu_kapuce", Inventory.equipPanels[2].itemInSlot.name);
    }

    [Fact]
    public void ARightClickedWeaponGoesToTheFreeHandElseTheMainHand()
    {
        // The unequipped lazdu_loks lands in bag slot 5, the first empty one, and right-clicking
        // it returns it to the now free equip slot 1.
        Run("press Inventory", "rightclick equip 1");

        Assert.Equal("lazdu_loks", Inventory.inventoryPanels[5].itemInSlot.name);

        Run("rightclick bag 5");

        Assert.Equal("lazdu_loks", Inventory.equipPanels[1].itemInSlot.name);

        // With equip slot 0 emptied and slot 1 filled, the sword goes back into slot 0.
        Run("rightclick equip 0", "rightclick bag 5");

        Assert.Equal("vecteva_zobens", Inventory.equipPanels[0].itemInSlot.name);
    }

    [Fact]
    public void HoveringAStatLineShowsItsTooltipAndLeavingHidesIt()
    {
        Run("press Inventory", "hover stat damage");

        // Total damage 20 is weapon damage 20 plus bonus damage 0.
        Assert.StartsWith("tooltip: Damage | Total damage: 20 |  | Weapon damage: 20 | Bonus damage: 0 |", Shown("tooltip:"));

        Run("leave stat damage");

        Assert.DoesNotContain("tooltip:", game.Show());
    }

    [Fact]
    public void EnchantingInTheShopCostsTenAndGivesOneFittingBonus()
    {
        Stats.cash = 15;
        EnterTheShop();
        // In the shop, right-clicking the equipped sword puts it on the anvil panel.
        Run("rightclick equip 0");

        Assert.Equal("vecteva_zobens", Inventory.laktaPanel.itemInSlot.name);

        // One x1 enchant takes 10 of the 15 cash and gives a tier 1 bonus with exactly one part.
        Run("click x1");

        Bonus bonus = Inventory.laktaPanel.itemInSlot.bonus;
        Assert.Equal(5, Stats.cash);
        Assert.Equal(1, bonus.tier);
        Bonus part = Assert.Single(bonus.tooltipBonuses);
        Assert.Contains(part.name, new[] { "DAM", "ASP", "CRT", "DAM-", "ASP-", "CRT-" });
        Assert.Contains("vecteva_zobens [" + bonus.name + " x1: ", Shown("anvil:"));
        Assert.Matches("enchant text: - .+ - \\| .+", Shown("anvil:"));

        // With 5 cash left, a second x1 changes neither the cash nor the bonus object, and plays
        // the "empty" sound.
        Run("click x1");

        Assert.Equal(5, Stats.cash);
        Assert.Same(bonus, Inventory.laktaPanel.itemInSlot.bonus);
        Assert.Contains("empty", Shown("sounds:"));
    }

    [Fact]
    public void AnEmptyAnvilOrAnAnvilOutsideTheShopTakesNoCash()
    {
        Stats.cash = 100;
        EnterTheShop();
        // x2 with nothing on the anvil takes no cash.
        Run("click x2");

        Assert.Equal(100, Stats.cash);

        Run("rightclick equip 0");
        Stats.inShop = false;
        // Calling Enchant_x2 directly with inShop cleared takes no cash and leaves the bonus name
        // empty.
        Get<LaktaHandler>("Shop").Enchant_x2();

        Assert.Equal(100, Stats.cash);
        Assert.Equal(string.Empty, Inventory.laktaPanel.itemInSlot.bonus.name);
    }

    [Fact]
    public void TheCursorShowsTheSmithsOnlyInTheTriggerWithTheMouseOnTheSmith()
    {
        // Hovering kalejs from the start position still shows the attack cursor.
        Run("hover kalejs", "wait 0.1");

        Assert.Equal("cursor cursor_attack (state Attack)", Shown("cursor"));

        Run("hold Right", "hold Up", "wait 3.5", "release Right", "release Up", "wait 3");

        Assert.Contains("shop", Shown("open:"));
        // Once the walk has brought the shop up, the same hover shows the smith cursor.
        Assert.Equal("cursor cursor_smith (state Smith)", Shown("cursor"));

        Run("leave kalejs");

        Assert.Equal("cursor cursor_attack (state Attack)", Shown("cursor"));

        // After the pointer has left, clicking kalejs does not open the inventory.
        Run("click kalejs");

        Assert.DoesNotContain("inventory", Shown("open:"));
    }
}
