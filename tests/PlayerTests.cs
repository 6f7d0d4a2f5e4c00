/*
 * Drives the player through scripted input, frame by frame, and checks movement, dash, shooting,
 * reload, heat and quitting. SceneTests gives every test a newly built world and helpers that set
 * keys, cursor and axes and then step the scene. Fire and Press tie input to a number of frames,
 * so the frame counts in the tests are what time each action. The assertions pin the tuning, such
 * as a run speed of 8, a dash speed of 20, 20 heat per shot, a six-round magazine and a vignette
 * that starts above 50 heat.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in keeps static state: one test at a time, each on a scene built anew.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class SceneTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test builds its own world.
    /// </summary>
    protected readonly World w = World.Build();

    protected static void Run(int frames)
    {
        for (var i = 0; i < frames; i++) Scene.Step();
    }

    protected static void Press(KeyCode key, int frames = 1)
    {
        Input.Press(key);
        Run(frames);
    }

    protected static void Aim(float x, float y) => Input.mousePosition = new Vector3(x, y, 0);

    /// <summary>
    /// The two axes are written separately, so a test sets both to give a direction, such as (1, 0)
    /// for running right.
    /// </summary>
    protected static void Move(float horizontal, float vertical)
    {
        Input.axes["Horizontal"] = horizontal;
        Input.axes["Vertical"] = vertical;
    }

    /// <summary>One left click each time the shot cooldown allows it.</summary>
    protected static void Fire(int shots)
    {
        // Each shot takes 8 frames, so Fire(6) spans 48 frames.
        for (var i = 0; i < shots; i++) Press(KeyCode.Mouse0, 8);
    }

    /// <summary>
    /// Filters by the Bullet component and by tag, so player and enemy fire are counted separately.
    /// </summary>
    protected static GameObject[] Bullets(string tag) =>
        Scene.objects.Where(o => o.GetComponent<Bullet>() != null && o.tag == tag).ToArray();
}

public class PlayerTests : SceneTests
{
    [Fact]
    public void RunAcceleratesTowardMaxSpeedAndBrakesOnRelease()
    {
        Move(1, 0);
        Run(25);
        // After 25 frames of holding right, speed sits just under the maximum of 8.
        Assert.InRange(w.player.velocity.x, 7.9f, 8f);
        Move(0, 0);
        Run(25);
        Assert.InRange(w.player.velocity.magnitude, 0f, 0.1f);
    }

    [Fact]
    public void DashFliesTowardTheCursorThenSlowsCoolsDownAndTakesABufferedPress()
    {
        Aim(5, 0);
        Press(KeyCode.Space);
        // A dash toward a cursor at (5, 0) sets speed 20 at once, hides the hitbox and gun, and
        // costs heat.
        Assert.Equal(new Vector2(20, 0), w.player.velocity);
        Assert.False(w.hitbox.gameObject.activeSelf);
        Assert.False(w.gun.gameObject.activeSelf);
        Assert.Equal(29.8f, w.overheat.Heat, 2);
        Run(9);
        // Nine frames later the dash has slowed to 5 and the hitbox is back, ending the unhittable
        // phase.
        Assert.Equal(5, w.player.velocity.x, 3);
        Assert.True(w.hitbox.gameObject.activeSelf);
        while (w.movement.IsDashing) Run(1);
        Assert.True(w.gun.gameObject.activeSelf);
        Run(17);
        // The press comes during the cooldown and starts nothing yet, but it is kept and starts a
        // dash within 12 frames.
        Press(KeyCode.Space);
        Assert.False(w.movement.IsDashing);
        Run(12);
        Assert.True(w.movement.IsDashing);
    }

    [Fact]
    public void DashIsRefusedWhileReloadingOrOverheated()
    {
        Aim(5, 0);
        // Holding the button for 10 frames fires one shot, so the magazine is no longer full and R
        // can reload.
        Press(KeyCode.Mouse0, 10);
        Press(KeyCode.R);
        Assert.True(w.movement.IsReloading);
        Press(KeyCode.Space, 2);
        Assert.False(w.movement.IsDashing);
        Run(60);
        // Six shots at 20 heat each push heat past the overheat limit.
        Fire(6);
        Assert.True(w.overheat.IsOverheat);
        Press(KeyCode.Space, 2);
        Assert.False(w.movement.IsDashing);
    }

    [Fact]
    public void PlayerFacesAndAimsAtTheCursorAndPlaysItsStates()
    {
        Aim(-3, 3);
        Run(2);
        Assert.True(w.player.transform.localScale.x < 0);
        // A cursor at (-3, 3) flips the sprite left and tilts the gun to -45 degrees rather than
        // 135.
        Assert.Equal(-45, w.gun.eulerAngles.z, 2);
        Assert.Equal("PlayerIdleBack", w.animator.state);
        Aim(4, -3);
        Move(1, 0);
        Run(2);
        var toCursor = new Vector2(4, -3) - w.player.position;
        Assert.True(w.player.transform.localScale.x > 0);
        // When facing right, the gun angle is simply the atan2 angle from the player to the
        // cursor.
        Assert.Equal(Mathf.Atan2(toCursor.y, toCursor.x) * Mathf.Rad2Deg, w.gun.eulerAngles.z, 2);
        Assert.Equal("PlayerRun", w.animator.state);
        Press(KeyCode.Space);
        Assert.Equal("DashEnter", w.animator.state);
        Run(3);
        Assert.Equal("DashFlight", w.animator.state);
        while (w.movement.IsDashing) Run(1);
        Run(1);
        Assert.Equal("DashLand", w.animator.state);
    }

    [Fact]
    public void LeftClickFiresAPlayerBulletTowardTheCursor()
    {
        Aim(5, 0);
        Press(KeyCode.Mouse0);
        var bullet = Assert.Single(Bullets("Player")).GetComponent<Rigidbody2D>();
        Assert.Equal(20, bullet.velocity.magnitude, 3);
        Assert.InRange(Vector2.SignedAngle(Vector2.right, bullet.velocity), -2f, 2f);
        Assert.Equal("5", w.ammo.text);
        // One shot takes a round from the six-round magazine and adds 20 heat.
        Assert.Equal(20f, w.overheat.Heat, 2);
        Run(3);
        // Camera shake is at 0.5 three frames after the shot and back to 0 three frames later.
        Assert.Equal(0.5f, w.noise.m_AmplitudeGain);
        Run(3);
        Assert.Equal(0f, w.noise.m_AmplitudeGain);
        Run(17);
        // The bullet still exists 23 frames after firing and is gone by 26.
        Assert.Single(Bullets("Player"));
        Run(3);
        Assert.Empty(Bullets("Player"));
        // With a shorter input buffer, 10 frames of holding still fire only one shot.
        w.playerData.shootBuffferTime = 0.05f;
        Press(KeyCode.Mouse0, 10);
        Assert.Single(Bullets("Player"));
        Assert.Equal("4", w.ammo.text);
    }

    [Fact]
    public void ReloadShowsTheBarCountingDownThenRefills()
    {
        Aim(5, 0);
        Press(KeyCode.Mouse0, 10);
        Press(KeyCode.R);
        Assert.True(w.reloadBar.gameObject.activeSelf);
        var start = w.reloadBar.slider.value;
        Run(10);
        // The reload bar drops 0.2 over 10 frames, and the ammo count only refills when the reload
        // ends.
        Assert.Equal(start - 0.2f, w.reloadBar.slider.value, 3);
        Assert.Equal("5", w.ammo.text);
        Run(45);
        Assert.False(w.reloadBar.gameObject.activeSelf);
        Assert.False(w.movement.IsReloading);
        Assert.Equal("6", w.ammo.text);
    }

    [Fact]
    public void RWithAFullMagazineDoesNothingAndAShotOnAnEmptyOneReloads()
    {
        Press(KeyCode.R);
        Assert.False(w.movement.IsReloading);
        Assert.False(w.reloadBar.gameObject.activeSelf);
        Aim(5, 0);
        Fire(6);
        // The 110 frames let heat drain below the overheat limit, so the next click is refused
        // only because the magazine is empty, and it starts a reload instead.
        Run(110);
        Assert.False(w.overheat.IsOverheat);
        Press(KeyCode.Mouse0);
        Assert.True(w.movement.IsReloading);
        Assert.True(w.reloadBar.gameObject.activeSelf);
        Assert.Equal("0", w.ammo.text);
        Assert.Empty(Bullets("Player"));
    }

    [Fact]
    public void OverheatDrainsOverTheDowntimeRefusingActionsAndSlowingTheRun()
    {
        Aim(5, 0);
        Fire(6);
        Assert.True(w.overheat.IsOverheat);
        var heat = w.overheat.Heat;
        Press(KeyCode.R);
        Press(KeyCode.Mouse0);
        Assert.False(w.movement.IsReloading);
        Assert.Equal("0", w.ammo.text);
        Move(1, 0);
        Run(23);
        // While overheated, running settles near 4, half the normal speed.
        Assert.Equal(4, w.player.velocity.x, 1);
        // The heat was read 25 frames earlier, so the drain while overheated is about 1 per frame.
        Assert.InRange(w.overheat.Heat, heat - 25.5f, heat - 24.5f);
        Assert.Equal(w.overheat.Heat, w.heatBar.slider.value);
        Run(100);
        Assert.False(w.overheat.IsOverheat);
    }

    [Fact]
    public void HeatDrainsAndTheVignetteRisesOnlyAboveFifty()
    {
        Aim(5, 0);
        Fire(2);
        Assert.Equal(0f, w.vignette.intensity.value);
        Fire(1);
        var heat = w.overheat.Heat;
        // At 60 heat, for example, the intensity is (60 - 50) / 50 * 0.2 = 0.04.
        Assert.Equal((heat - 50) / 50 * 0.2f, w.vignette.intensity.value, 4);
        Run(50);
        // Outside overheat, heat drains 10 over 50 frames, which is 0.2 per frame, far slower than
        // during overheat.
        Assert.Equal(heat - 10, w.overheat.Heat, 1);
        Assert.Equal(w.overheat.Heat, w.heatBar.slider.value);
    }

    [Fact]
    public void EscapeAsksTheApplicationToQuit()
    {
        Run(1);
        // An ordinary frame never requests quitting; only Escape does.
        Assert.False(Application.quitRequested);
        Press(KeyCode.Escape);
        Assert.True(Application.quitRequested);
    }
}
