/*
 * Checks the arena's opening state through the Show text and the replies game.Run gives to script
 * lines. An accepted line answers with an empty string. An unreadable one answers with "cannot
 * read:" and the line, and the game goes on.
 */
using System.Linq;
using Xunit;

public class StartTests : ArenaTest
{
    [Fact]
    public void StartShowsTheFirstFiguresTheGearAndTheHelpPrompt()
    {
        Run("wait 1");

        string texts = Shown("texts:");
        Assert.Contains("levelText: 1 |", texts);
        Assert.Contains("hpText: 40 |", texts);
        Assert.Contains("xpText: 0/75 |", texts);
        Assert.Contains("cashText: 0 |", texts);
        // One second in, the countdown reads 00:59 for attack 1.
        Assert.Contains("TimeTillNextWave: Next attack  1 after 00:59 |", texts);
        Assert.Contains("pressF1: F1", texts);
        Assert.Equal("stats: health 40, stamina 70, damage 20, attackSpeed 1.67", Shown("stats:"));
        Assert.Equal("equip: 0 vecteva_zobens, 1 lazdu_loks, 2 -, 3 -, 4 -, 5 -, 6 -", Shown("equip:"));
        Assert.Equal("bag: 0 linu_kapuce, 1 linu_cimdi, 2 linu_svarki, 3 pastalas, 4 linu_krekls, 5 -, 6 -, 7 brilles", Shown("bag:"));
        Assert.Equal("cursor cursor_attack (state Attack)", Shown("cursor"));

        // Ten seconds later the F1 prompt is gone from the whole Show output.
        Run("wait 10");

        Assert.DoesNotContain("pressF1", game.Show());
    }

    [Fact]
    public void TheFirstLineMeetsAStartedArenaAndAMistypedLineLeavesItRunning()
    {
        Assert.Equal("", game.Run("click bringItButton"));
        Assert.Equal("cannot read: wait x", game.Run("wait x"));
        Assert.Equal("cannot read: mouse 10", game.Run("mouse 10"));

        Run("press Inventory", "wait 0.1");
        Assert.Equal("cannot read: drag bag 0 shelf 2", game.Run("drag bag 0 shelf 2"));
        // The bag listing holds slots 0 to 7, so slot 9 cannot be read.
        Assert.Equal("cannot read: rightclick bag 9", game.Run("rightclick bag 9"));

        // After the rejected lines, the wave, its two warriors and the bag are unchanged.
        Assert.Equal("wave 1, bring-it off", Shown("wave"));
        Assert.Equal(2, game.Show().Split('\n').Count(line => line.StartsWith("enemy GoblinWarrior")));
        Assert.Equal("bag: 0 linu_kapuce, 1 linu_cimdi, 2 linu_svarki, 3 pastalas, 4 linu_krekls, 5 -, 6 -, 7 brilles", Shown("bag:"));
    }
}
