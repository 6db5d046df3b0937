/*
 * Drives the pause menu, map, help, quality slider and option controls through key presses, clicks
 * and slider sets, and checks Time.timeScale, the static Settings, the Stats flags and Show's text
 * lines.
 */
using UnityEngine;
using Xunit;

public class MenuTests : ArenaTest
{
    [Fact]
    public void PauseStopsTimeAndResumeRestartsIt()
    {
        Run("wait 0.5", "press Pause");
        // The texts line is saved just after pausing; it must be unchanged after 2 more seconds,
        // because time is stopped.
        string timer = Shown("texts:");
        Run("wait 2");

        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("pause menu", Shown("open:"));
        Assert.Equal(timer, Shown("texts:"));

        Run("press Pause", "wait 2");

        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain("Turpinat", Shown("texts:"));
        // Only the 0.5 s before the pause and the 2 s after it count toward this countdown; the 2
        // s spent paused do not.
        Assert.Contains("TimeTillNextWave: Next attack  1 after 00:57", Shown("texts:"));

        // Clicking Turpinat also resumes the game and re-enables input.
        Run("press Pause", "click Turpinat");

        Assert.Equal(1f, Time.timeScale);
        Assert.False(Stats.inputDisabled);
    }

    [Fact]
    public void RestartGivesAFreshArena()
    {
        // Nauda++ sets cash to 1000000 and plays coinMany.
        Run("press Pause", "click Nauda++");

        Assert.Equal(1000000, Stats.cash);
        Assert.Contains("coinMany", Shown("sounds:"));

        // Restart sets cash back to 0, restores time and closes the pause menu.
        Run("click Restart");

        Assert.Equal(0, Stats.cash);
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain("pause menu", Shown("open:"));
        Assert.Contains("cashText: 0 |", Shown("texts:"));
    }

    [Fact]
    public void TheMapOpensAndClosesButNotOverTheInventory()
    {
        Run("press Map");

        // An open map sets the animator's "open" flag, disables input and shows the default
        // cursor.
        Assert.True(Get<ControlScript>("Control").mapAnimator.GetBool("open"));
        Assert.True(Stats.inputDisabled);
        Assert.Equal("cursor cursor_default (state Default)", Shown("cursor"));

        // The second Map closes the map, and the third does nothing while the inventory is open.
        Run("press Map", "press Inventory", "press Map");

        Assert.False(Stats.mapOpened);
        Assert.Contains("inventory", Shown("open:"));
    }

    [Fact]
    public void HelpOpensWithF1ButNotWhilePaused()
    {
        // F1 is ignored while paused; once unpaused it opens help and hides the pressF1 hint, and
        // Pause then closes help without opening the pause menu.
        Run("press Pause", "press F1");

        Assert.DoesNotContain("help", Shown("open:"));

        Run("press Pause", "press F1");

        Assert.Contains("help", Shown("open:"));
        Assert.DoesNotContain("pressF1", game.Show());

        Run("press Pause");

        Assert.DoesNotContain("help", Shown("open:"));
        Assert.DoesNotContain("pause menu", Shown("open:"));
    }

    [Fact]
    public void TheMSAASliderSetsTheBandAndItsLabel()
    {
        // 0.4 and 0.5 both fall in the 2x band, and 0.9 gives 8x.
        Run("press Pause", "set MSAASlider 0.4");

        Assert.Equal(2, QualitySettings.antiAliasing);
        Assert.Contains("MSAASlider: 2x", Shown("texts:"));

        Run("set MSAASlider 0.5");

        Assert.Equal(2, QualitySettings.antiAliasing);

        Run("set MSAASlider 0.9");

        Assert.Contains("MSAASlider: 8x", Shown("texts:"));
    }

    [Fact]
    public void TheOptionsSetShakeFollowVolumesAndTimeScale()
    {
        // Both toggles start on, so one click turns each off; the sfx volume is seen on the source
        // that plays when Nauda++ is clicked.
        Run("press Pause", "click shakeToggle", "click followToggle", "set musicSlider 0.3", "set sfxSlider 0.4", "set TimeScaleSlider 0.5");

        Assert.False(Settings.cameraShake);
        Assert.False(Settings.cameraFollowCursor);
        Assert.Equal(0.3f, Get<AudioHandler>("AudioHandler").musicVolume);
        Assert.Equal(0.5f, Time.timeScale);

        Run("click Nauda++");

        Assert.Contains(Object.FindObjectsOfType<AudioSource>(false), a => a.isPlaying && a.volume == 0.4f);
    }

    [Fact]
    public void HoveringTheMapButtonStopsAttacksUntilThePointerLeaves()
    {
        // While the pointer is over MapButton, Fire gives no attack: attacks are disabled, the
        // sword collider stays off and no SwordTrail object exists.
        Run("hover MapButton", "press Fire", "wait 0.1");

        Assert.True(Stats.attackDisabled);
        Assert.Equal("cursor cursor_default (state Default)", Shown("cursor"));
        Assert.False(Player.swordTriggerCollider.enabled);
        Assert.Empty(GameObject.FindGameObjectsWithTag("SwordTrail"));

        // After leaving, holding Fire gives exactly one SwordTrail object.
        Run("leave MapButton", "hold Fire", "wait 0.1");

        Assert.False(Stats.attackDisabled);
        Assert.Equal("cursor cursor_attack (state Attack)", Shown("cursor"));
        Assert.Single(GameObject.FindGameObjectsWithTag("SwordTrail"));
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        Run("press Pause", "click Aizvert");

        // Aizvert sets the session's quit flag, which the test can read.
        Assert.True(game.quit);
    }
}
