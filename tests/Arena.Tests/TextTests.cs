/*
 * Switches the language to LV from the pause menu and back with EN. It checks that menu texts, the
 * wave timer and an item tooltip follow the chosen language.
 */
using Xunit;

public class TextTests : ArenaTest
{
    [Fact]
    public void LatvianAndBackRewritesTheMenuAndTheWaveTimer()
    {
        Run("wait 0.5", "press Pause", "click LV");

        string texts = Shown("texts:");
        Assert.Contains("Turpinat: Turpināt", texts);
        Assert.Contains("TimeTillNextWave: Nākamais uzbrukums  1 pēc 00:59", texts);

        Run("click EN");

        texts = Shown("texts:");
        Assert.Contains("Turpinat: Continue", texts);
        Assert.Contains("TimeTillNextWave: Next attack  1 after 00:59", texts);
    }

    [Fact]
    public void AnItemTooltipNamesTheItemInTheCurrentLanguage()
    {
        // LV stays in force after the pause menu closes and the inventory opens.
        Run("press Pause", "click LV", "press Pause", "press Inventory", "hover bag 4");

        Assert.StartsWith("tooltip: - Linu krekls - |", Shown("tooltip:"));
    }
}
