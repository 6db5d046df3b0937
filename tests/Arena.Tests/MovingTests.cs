/*
 * Drives the player with scripted input lines and checks walking, dashing, turning toward the
 * cursor and camera zoom. Each test feeds lines to the inherited Run, then reads Player's
 * transform, Stats or the camera directly.
 */
using UnityEngine;
using Xunit;

public class MovingTests : ArenaTest
{
    [Fact]
    public void WalkingMovesThePlayerAndReleasingStopsIt()
    {
        Run("hold Right", "wait 1");
        float x = Player.transform.position.x;
        Run("wait 1");

        Assert.True(x > 0.5f);
        Assert.True(Player.transform.position.x > x + 2f);

        // Holding Up after the stop must leave x unchanged to three decimals while z passes 2, so
        // walking up adds no sideways drift.
        Run("release Right", "wait 3");
        float stopped = Player.transform.position.x;
        Run("wait 1", "hold Up", "wait 2");

        Assert.Equal(stopped, Player.transform.position.x, 3);
        Assert.True(Player.transform.position.z > 2f);
    }

    [Fact]
    public void ADashSpendsStaminaAndRaisesTheNextCost()
    {
        Run("wait 1", "hold Right", "press Dash", "wait 0.35");

        // From 70 stamina the first dash leaves 50, so it cost 20, and the next cost has risen to
        // 30.
        Assert.Equal(50f, Stats.currentStamina, 0);
        Assert.Equal(30f, Stats.currentDashCost, 0);
        Assert.True(Player.transform.position.x > 4.5f);

        Run("wait 0.3", "press Dash", "wait 0.6");
        float stamina = Stats.currentStamina;
        float x = Player.transform.position.x;
        Run("press Dash", "wait 0.3");

        // The second dash spends 30 of 50, leaving 20 plus what came back since, hence 20 to 30.
        // The next cost now exceeds stamina, so the third press must not dash: stamina keeps
        // rising and x gains under 2.
        Assert.InRange(stamina, 20f, 30f);
        Assert.True(Stats.currentDashCost > stamina);
        Assert.True(Stats.currentStamina > stamina);
        Assert.True(Player.transform.position.x - x < 2f);

        Run("release Right", "wait 5");

        Assert.Equal(70f, Stats.currentStamina);
        Assert.Equal(20f, Stats.currentDashCost);
    }

    [Fact]
    public void WithEndlessStaminaADashCostsNothing()
    {
        Run("wait 1", "press Pause", "click exhaustToggle", "press Pause", "hold Right", "press Dash", "wait 0.2");

        Assert.Equal(70f, Stats.currentStamina);
        Assert.Equal(20f, Stats.currentDashCost);
    }

    [Fact]
    public void ThePlayerTurnsTowardTheCursorsGroundPoint()
    {
        Run("mouse 1920 540", "wait 3");

        Assert.True(Player.transform.forward.x > 0.8f);
        Assert.True(Get<Camera>("Main Camera").transform.position.x > Player.transform.position.x + 0.3f);

        Run("mouse 960 1080", "wait 3");

        Assert.True(Player.transform.forward.z > 0.95f);
    }

    [Fact]
    public void ZoomKeepsTheFieldOfViewWithinItsBounds()
    {
        Camera camera = Get<Camera>("Main Camera");
        Run("hold Zoom -1", "wait 0.5", "release Zoom", "wait 1");

        // Holding Zoom at -1 drives the field of view down to its floor of 1, and ZoomScroll
        // drives it up to its ceiling of 40.
        Assert.Equal(1f, camera.fieldOfView, 1);

        Run("hold ZoomScroll", "wait 1", "release ZoomScroll", "wait 1");

        Assert.Equal(40f, camera.fieldOfView, 1);
    }
}
