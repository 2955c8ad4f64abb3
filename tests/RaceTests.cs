/*
 * Exercises the race scene through the GameTest host. Each test starts a race of a given mission
 * type, drives the vehicle by invoking the HUD pedal buttons' pointer events, pressing keys or
 * setting its velocity and position, then checks wheel-joint motors, HUD texts, gauge-hand angles,
 * sounds and saved preferences. The static helpers look objects up by scene path on every access,
 * so after a restart they find the new vehicle. Frame counts stand for time at 60 frames a second,
 * the rate the test's own second tallies count with.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;
using MissionType = StationManager.MissionEntry.MissionType;
using Mode = VehicleEngine.AccelerationMode;

public class RaceTests : GameTest
{
    static GameObject Vehicle => Find("Vehicle");
    static Rigidbody2D Body => Vehicle.GetComponent<Rigidbody2D>();
    static WheelJoint2D[] Joints => Vehicle.GetComponents<WheelJoint2D>();
    /// <summary>
    /// Invokes onPointerDown and onPointerUp directly, so a pedal stays held across frames until
    /// Release is called, unlike a single click.
    /// </summary>
    static void Press(string pedal) => Get<Button>("HUD/Controls/" + pedal).onPointerDown.Invoke();
    static void Release(string pedal) => Get<Button>("HUD/Controls/" + pedal).onPointerUp.Invoke();
    static void Push(float vx) => Body.velocity = new Vector2(vx, 0);
    /// <summary>
    /// Changes only x and keeps the current y. The two-argument Vector3 sets z to 0.
    /// </summary>
    static void Move(float x) => Vehicle.transform.position = new Vector3(x, Vehicle.transform.position.y);
    /// <summary>
    /// Maps eulerAngles.z from 0..360 into -180..180 so angles can be subtracted. For example, 270
    /// gives (450 % 360) - 180 = -90, and 350 gives -10.
    /// </summary>
    static float Angle(string hand) => (Find("HUD/" + hand + "/Hand").transform.eulerAngles.z + 180) % 360 - 180;
    static string Icon => Get<Image>("HUD/Controls/Boost/Icon").sprite.name;
    static string Tank => Hud("Controls/Boost/Remainder");
    static string Hud(string path) => Text("HUD/" + path);
    static AudioSource Sound(string path) => Find("Vehicle/" + path).GetComponent<AudioSource>();

    // The vehicle hits the first crate hard enough to break it.
    static void HitCrate()
    {
        // The velocity is set before the collision message so the crate sees a moving vehicle. The
        // five frames let the HUD update before callers read the box count.
        Push(10);
        Host.Send(Find("Level/Crate1"), "OnCollisionEnter2D", Vehicle);
        Frames(5);
    }


    // ---- J12 Drive ----
    [Fact]
    public void J12_PedalsSetBothWheelMotorsWithTheGarageUpgrades()
    {
        // Engine level 2 and gearbox level 1 are expected to give 280 torque and a motor speed of
        // -1150. Gas drives with a negative speed and the brake uses +600.
        GamePreferences.preferences.SaveEngineUpgradeLevel(2, "vehicle_pickup");
        GamePreferences.preferences.SaveGearboxUpgradeLevel(1, "vehicle_pickup");
        StartRace(MissionType.CROSS_THE_FINISH_LINE);
        Press("Gas");
        Frames(180);
        // Assert.All covers every WheelJoint2D on the vehicle, so both wheels must carry the same
        // motor.
        Assert.All(Joints, j => Assert.Equal((true, 280f, -1150f), (j.useMotor, j.motor.maxMotorTorque, j.motor.motorSpeed)));
        Assert.True(Find("Vehicle/Exhaust").GetComponent<ParticleSystem>().emission.rateOverTime.constant > 15);
        Assert.True(Sound("Exhaust").pitch > 1.5f);
        Release("Gas");
        Press("Brake");
        Frames(3);
        Assert.All(Joints, j => Assert.Equal((280f, 600f), (j.motor.maxMotorTorque, j.motor.motorSpeed)));
        Release("Brake");
        Frames(3);
        // With no pedal held the motor stays on at 20 torque and speed 0, which holds the wheels.
        Assert.All(Joints, j => Assert.Equal((20f, 0f), (j.motor.maxMotorTorque, j.motor.motorSpeed)));
        Press("LeanRight");
        Frames(10);
        // A negative angular velocity means a clockwise turn in 2D.
        Assert.True(Body.angularVelocity < 0);
    }

    [Fact]
    public void J12_ArrowKeysAreNeverMissedWhateverTheFrame()
    {
        StartRace(MissionType.CROSS_THE_FINISH_LINE);
        var controller = Vehicle.GetComponent<VehicleController>();
        // In each of six rounds the key change must show up in accelerating within one frame, both
        // on press and on release.
        for (int offset = 0; offset < 6; offset++)
        {
            Frames(1);
            Host.PressKey(KeyCode.UpArrow);
            Frames(1);
            Assert.True(controller.accelerating);
            Host.ReleaseKey(KeyCode.UpArrow);
            Frames(1);
            Assert.False(controller.accelerating);
        }
    }

    [Theory]
    [InlineData(Mode.NONE, 1f)]
    [InlineData(Mode.LINEAR, 0.5f)]
    [InlineData(Mode.QUADRATIC, 0.25f)]
    [InlineData(Mode.INVERSE_QUADRATIC, 0.75f)]
    public void J12_TorqueRampsByTheAccelerationModeAtHalfTheTime(Mode mode, float share)
    {
        StartRace(MissionType.CROSS_THE_FINISH_LINE);
        var engine = Vehicle.GetComponent<VehicleEngine>();
        engine.accelerationMode = mode;
        Press("Gas");
        // Waits half the accelerationTime, converted to frames. At that point NONE gives the full
        // 1, LINEAR 0.5, QUADRATIC 0.5² = 0.25 and INVERSE_QUADRATIC 1 - 0.5² = 0.75. The 3%
        // tolerance (6 of 200) absorbs the frame count truncated by the int cast.
        Frames((int)(engine.accelerationTime / 2 * 60));
        Assert.Equal(200 * share, Joints[0].motor.maxMotorTorque, 200 * 0.03f);
    }

    // ---- J13 Boost ----
    [Fact]
    public void J13_HoldingBoostPushesDrainsTanksAndHidesThePedalWhenEmpty()
    {
        // Two boosters start with the pedal shown at full scale, the icon at x2 and the tank at
        // 100%.
        GamePreferences.preferences.SetBoostersPurchased(2);
        StartRace(MissionType.CROSS_THE_FINISH_LINE);
        Assert.Equal((Vector3.one, "booster x2", "100%"), (Find("HUD/Controls/Boost").transform.localScale, Icon, Tank));
        Press("Boost");
        // 90 frames take the tank to 50%, so one tank lasts 180 frames. After 190 frames the first
        // tank is gone (icon x1), and after 390 frames both are spent and the pedal is scaled to
        // zero.
        Frames(90);
        Assert.Equal("50%", Tank);
        Assert.True(Body.velocity.x > 10);
        Assert.True(Find("Vehicle/Booster").GetComponent<ParticleSystem>().isPlaying);
        Assert.True(Sound("Booster").isPlaying);
        // The camera must leave its rest position while boosting.
        Assert.NotEqual(Vector3.zero, Find("CameraRig/Camera").transform.localPosition);
        Frames(100);
        Assert.Equal("booster x1", Icon);
        Frames(200);
        Assert.Equal(0, VehicleBooster.boostersCount);
        Assert.False(Find("Vehicle/Booster").GetComponent<ParticleSystem>().isPlaying);
        Assert.Equal(Vector3.zero, Find("HUD/Controls/Boost").transform.localScale);
    }

    [Fact]
    public void J13_NoBoostersBoughtKeepsThePedalHiddenAndInert()
    {
        StartRace(MissionType.CROSS_THE_FINISH_LINE);
        Press("Boost");
        Frames(60);
        Assert.Equal((Vector3.zero, Vector2.zero), (Find("HUD/Controls/Boost").transform.localScale, Body.velocity));
    }

    [Theory]
    [InlineData(0, 2, false)] // skipped: the boosters left and the partly used tank carry over
    [InlineData(1, 3, false)] // 2 + 1 reaches the cap exactly: tank kept
    [InlineData(2, 3, true)]  // 2 + 2 is capped at three and the tank is refilled
    public void J13_RestartCarriesBoostersOverCappedAtThree(int pack, int boosters, bool refilled)
    {
        GamePreferences.preferences.SaveGems(50);
        GamePreferences.preferences.SetBoostersPurchased(2);
        StartRace(MissionType.DESTROY_OBSTACLES, 1);
        Press("Boost");
        Frames(90);
        Release("Boost");
        // The tank text is captured before the finish so the restarted race can be compared
        // against it.
        string tank = Tank;
        CrossFinish();
        Tap("HUD/Finished/Failed/Restart");
        // Pack 0 means tapping Skip. Otherwise the row's pack number selects Pack1 or Pack2.
        Tap(pack == 0 ? "HUD/ExtraBoost/Skip" : "HUD/ExtraBoost/Pack" + pack, 120);
        Assert.Equal((boosters, refilled ? "100%" : tank), (VehicleBooster.boostersCount, Tank));
    }

    // ---- J14 Fuel ----
    [Fact]
    public void J14_FuelDrainsTheGaugeWarnsOnceAndAnEmptyTankFails()
    {
        StartRace(MissionType.CROSS_THE_FINISH_LINE);
        var warning = Sound("LowFuelSound");
        float full = Angle("Fuel");
        // At 15 s there is no warning yet. At 17 s the warning must play.
        Frames(15 * 60);
        Assert.False(warning.isPlaying);
        Frames(2 * 60);
        Assert.True(warning.isPlaying);
        Frames(3 * 60);
        Assert.Equal(full + 180 * 0.35f / 2, Angle("Fuel"), 0.5f); // 20 s of 40: half of the level-0 gauge
        // By 20 s the warning must have stopped, so it plays once rather than looping.
        Assert.False(warning.isPlaying);
        // 40 s in all, the whole level-0 tank, brings the out-of-fuel popup. The failure board
        // follows 120 frames later.
        Frames(20 * 60);
        Assert.Equal("OUT OF FUEL!", Hud("PopUps/OutOfFuel/Text"));
        Frames(120);
        Assert.Equal("OUT OF FUEL", Hud("Finished/Failed/Reason"));
    }

    [Fact]
    public void J14_RefuelAfterTheWarningWarnsAgainOnTheNextLowTank()
    {
        StartRace(MissionType.CROSS_THE_FINISH_LINE);
        var warning = Sound("LowFuelSound");
        Frames(17 * 60);
        Assert.True(warning.isPlaying);
        // Refilling after the warning must silence it within a frame and re-arm it for the next
        // low tank.
        Vehicle.GetComponent<VehicleFuelController>().ResetFuel();
        Frames(1);
        Assert.False(warning.isPlaying);
        Frames(18 * 60); // 40 s tank: warns past 17.1 s
        Assert.True(warning.isPlaying);
    }

    [Fact]
    public void J14_UpgradedTankLastsLongerAndWarnsLater()
    {
        // Fuel level 10 lets the gauge travel the full 180 degrees, against 180 × 0.35 at level 0.
        // The tank lasts 90 s, with no warning at 17 s and a warning by 72 s.
        GamePreferences.preferences.SaveFuelUpgradeLevel(10, "vehicle_pickup");
        StartRace(MissionType.CROSS_THE_FINISH_LINE);
        var warning = Sound("LowFuelSound");
        float full = Angle("Fuel");
        Frames(17 * 60);
        Assert.False(warning.isPlaying);
        Frames(28 * 60);
        Assert.Equal(full + 90, Angle("Fuel"), 0.5f); // 45 s of 90: half of the full gauge
        Frames(27 * 60);
        Assert.True(warning.isPlaying);
    }

    // ---- J15 Mission HUD ----
    [Fact]
    public void J15_HudShowsDistanceCountdownBoxesSpeedAndFailsTooSlow()
    {
        // The arguments ask for one box and a 30 s limit. At rest the HUD must read 380 M, 30 S
        // and 0 / 1, with the speed hand at 120 degrees.
        StartRace(MissionType.DESTROY_AND_FINISH_IN_SECONDS, 1, 30);
        Frames(120);
        Assert.Equal(("380 M", "30 S", "0 / 1"), (Hud("Tasks/Distance/Value"), Hud("Tasks/Time/Value"), Hud("Tasks/Boxes/Value")));
        Assert.Equal(120f, Angle("Speed"), 0.5f);
        // Driving at 10 for 3 s should take 30 m off the distance, and the speed hand turns below
        // 100 as speed rises.
        Push(10);
        Frames(180);
        Assert.Equal(("350 M", "28 S"), (Hud("Tasks/Distance/Value"), Hud("Tasks/Time/Value")));
        Assert.True(Angle("Speed") < 100);
        HitCrate();
        // A hit box turns the box counter green.
        Assert.Equal(("1 / 1", Color.green), (Hud("Tasks/Boxes/Value"), Get<Text>("HUD/Tasks/Boxes/Value").color));
        Push(0);
        // Standing still, the too-slow warning animator must be in Show after 150 frames, the
        // popup must appear 160 frames later, and the failure reason follows 120 frames after
        // that.
        Frames(150);
        Assert.Equal("Show", Get<Animator>("HUD/TooSlowWarning").state);
        Frames(160);
        Assert.True(Shown("HUD/PopUps/TooSlow"));
        Frames(120);
        Assert.Equal("TOO SLOW", Hud("Finished/Failed/Reason"));
    }

    [Fact]
    public void J15_DistanceShowsKilometresAndNeverRises()
    {
        StartRace(MissionType.CROSS_THE_FINISH_LINE, station: 3);
        // Each check moves the vehicle, waits two frames and reads the distance. Station 3 starts
        // at 1235 m, so x = 45 leaves 1190 m, shown as "1.19 KM".
        void At(float x, string shown) { Move(x); Frames(2); Assert.Equal(shown, Hud("Tasks/Distance/Value")); }
        At(0, "1.24 KM"); // 1235 m
        At(45, "1.19 KM");
        At(0, "1.19 KM"); // backing up never raises it
        // x = 235 leaves exactly 1000 m, shown as "1 KM" with no decimals. One metre further
        // switches to metres: "999 M".
        At(235, "1 KM");
        At(236, "999 M");
    }

    [Fact]
    public void J15_CountdownRoundsUpAndFailsOnlyPastTheLimit()
    {
        StartRace(MissionType.FINISH_IN_SECONDS, seconds: 2);
        Push(10);
        Frames(105);
        // 105 frames into a 2 s limit leaves 0.25 s, which still reads "1 S" because the display
        // rounds up.
        Assert.Equal("1 S", Hud("Tasks/Time/Value"));
        Frames(18);
        // At 123 frames the text is not yet red. By 138 frames it must read 0 S in red.
        Assert.NotEqual(Color.red, Get<Text>("HUD/Tasks/Time/Value").color);
        Frames(15);
        Assert.Equal(("0 S", Color.red), (Hud("Tasks/Time/Value"), Get<Text>("HUD/Tasks/Time/Value").color));
    }

    // ---- J16 Other failures ----
    [Fact]
    public void J16_FiveSecondsInATrapFailsAndGameOverStopsTheRace()
    {
        StartRace(MissionType.FINISH_IN_SECONDS, seconds: 60);
        Push(2.5f);
        // Holds the vehicle inside the trap trigger. Four seconds must pass quietly, and the popup
        // comes 70 frames later, past five seconds.
        Stay(Find("Level/Trap"), Vehicle);
        Frames(4 * 60);
        Assert.False(Shown("HUD/PopUps/Trapped"));
        Frames(70);
        Assert.Equal("TRAPPED!", Hud("PopUps/Trapped/Text"));
        Assert.False(Shown("HUD/Pause"));
        // Fuel and time are captured after the trap fires. They must stay frozen and the exhaust
        // must stop over the next 70 frames, which shows the race halts without the pause screen.
        var (fuel, time) = (Angle("Fuel"), Hud("Tasks/Time/Value"));
        Frames(70);
        Assert.Equal((fuel, time), (Angle("Fuel"), Hud("Tasks/Time/Value")));
        Assert.False(Sound("Exhaust").isPlaying);
        Frames(60);
        Assert.Equal("TRAPPED", Hud("Finished/Failed/Reason"));
    }

    [Fact]
    public void J16_LeavingTheTrapRestartsItsTimer()
    {
        StartRace(MissionType.CROSS_THE_FINISH_LINE);
        Push(2.5f);
        var trap = Find("Level/Trap");
        Stay(trap, Vehicle);
        Frames(4 * 60);
        // Exiting the trap and re-entering must reset its timer. Two 4 s stays then show no popup,
        // and 70 frames more trigger it.
        Host.Send(trap, "OnTriggerExit2D", Vehicle);
        Stay(trap, Vehicle);
        Frames(4 * 60);
        Assert.False(Shown("HUD/PopUps/Trapped"));
        Frames(70);
        Assert.True(Shown("HUD/PopUps/Trapped"));
    }

    [Theory]
    [InlineData(180f, 0f, 84, false)] // 1.4 s: not yet
    [InlineData(180f, 0f, 96, true)]  // 1.6 s upside down and still
    [InlineData(180f, 2f, 150, false)] // upside down but moving
    [InlineData(80f, 0f, 150, false)] // on its side
    [InlineData(360f, 0f, 150, false)] // a full turn lands upright
    public void J16_FlippedOverNeedsUpsideDownStillAndOneAndAHalfSeconds(float rotation, float speed, int frames, bool flipped)
    {
        StartRace(MissionType.CROSS_THE_FINISH_LINE);
        Body.rotation = rotation;
        Push(speed);
        // Keeps the flip detector touching the ground. Each row then varies the rotation, speed or
        // time to cover one condition that must hold.
        Stay(Find("Vehicle/FlipDetector"), Find("Level/Ground1"));
        Frames(frames);
        Assert.Equal(flipped, Shown("HUD/PopUps/FlippedOver"));
    }

    // ---- J17 Finish ----
    [Fact]
    public void J17_CrossingTheFinishTalliesBanksAndSavesProgress()
    {
        StartRace(MissionType.CROSS_THE_FINISH_LINE, payout: 200, station: 2);
        HitCrate();
        CrossFinish();
        string Detail(string d, string t) => Hud("Finished/Completed/Board/" + d + "/" + t);
        Assert.Equal("SUCCESSFULLY", Hud("Finished/Completed/Reason"));
        // 690 m pays 1 035 coins, 1.5 a metre. Thousands are separated by a space.
        Assert.Equal(("690 M", "1 035"), (Detail("Distance", "Description"), Detail("Distance", "Coins")));
        Assert.Equal(("1 BOXES", "35"), (Detail("Boxes", "Description"), Detail("Boxes", "Coins")));
        Assert.Equal(("FINISHED", "200"), (Detail("Mission", "Description"), Detail("Mission", "Coins")));
        // Distance 1035 + box 35 + payout 200 = 1270, which is also banked in the preferences
        // checked below.
        Assert.Equal(("TOTAL COINS:", "1 270"), (Detail("Total", "Description"), Detail("Total", "Coins")));
        var prefs = GamePreferences.preferences;
        Assert.Equal((1270, 1, 1, 1), (prefs.GetCoinsEarned(), prefs.GetCurrentStationUnlocked(), prefs.GetStationMissionCompleted(1), prefs.GetMissionAttempts(2, 1)));
        Assert.Equal("MissionCompleted", Analytics.events.Single().name);
        Frames(30);
        // 30 frames after the finish the time scale must be 0, so the race is stopped behind the
        // board.
        Assert.Equal(0f, Time.timeScale, 0.001f);
        Tap("HUD/Finished/Completed/Next", 90);
        Assert.Equal("Map", Scene);
    }

    [Theory]
    [InlineData(MissionType.DESTROY_OBSTACLES, 1, 60, "1 / 2 BOXES HIT")]
    [InlineData(MissionType.FINISH_IN_SECONDS, 0, 1, "OUT OF TIME")]
    [InlineData(MissionType.DESTROY_AND_FINISH_IN_SECONDS, 0, 1, "TASKS NOT COMPLETED")]
    public void J17_UnmetTasksFailAtTheFinishWithTheirReason(MissionType type, int boxes, int seconds, string reason)
    {
        StartRace(type, 2, seconds);
        if (boxes > 0) HitCrate();
        Push(10);
        Frames(90);
        CrossFinish();
        Assert.Equal(reason, Hud("Finished/Failed/Reason"));
        Assert.Equal(("FAILED", "0"), (Hud("Finished/Failed/Board/Mission/Description"), Hud("Finished/Failed/Board/Mission/Coins")));
        // A failed mission still banks distance and boxes but pays nothing for the mission: 570
        // plus 25 for each box hit. The attempt is counted, but no mission is marked completed.
        Assert.Equal(570 + 25 * boxes, GamePreferences.preferences.GetCoinsEarned());
        var prefs = GamePreferences.preferences;
        Assert.Equal((0, 1), (prefs.GetStationMissionCompleted(0), prefs.GetMissionAttempts(1, 1)));
    }

    // ---- J18 Double coins ----
    [Fact]
    public void J18_RewardedVideoBanksTheTotalAgainAndGivesGems()
    {
        StartRace(MissionType.CROSS_THE_FINISH_LINE, payout: 200);
        CrossFinish();
        Tap("HUD/Finished/Completed/DoubleCoins");
        // The video doubles the 1270 total to 1540 in the saved coins, and the button hides so it
        // can't be used twice.
        Assert.Equal(("TOTAL COINS (X2):", "1 540"), (Hud("Finished/Completed/Board/Total/Description"), Hud("Finished/Completed/Board/Total/Coins")));
        Assert.Equal(1540, GamePreferences.preferences.GetCoinsEarned());
        Assert.False(Shown("HUD/Finished/Completed/DoubleCoins"));
        // The reward text is "+N". The number after the plus must lie between 5 and 10 and equal
        // the gems saved.
        int gems = int.Parse(Hud("ThankYou/Reward").TrimStart('+'));
        Assert.InRange(gems, 5, 10);
        Assert.Equal(gems, GamePreferences.preferences.GetGemsEarned());
    }

    // ---- J19 After a failure ----
    [Fact]
    public void J19_RestartOffersBoostersThenRestartsAndGarageLeaves()
    {
        GamePreferences.preferences.SaveGems(30);
        StartRace(MissionType.DESTROY_OBSTACLES, 1);
        CrossFinish(); // the one box to hit was missed
        Tap("HUD/Finished/Failed/Restart");
        Tap("HUD/ExtraBoost/Pack2", 120);
        // Pack2 costs 18 of the 30 gems. The same station scene reloads with two boosters and a
        // reset box count.
        Assert.Equal(("Station-1", 12), (Scene, GamePreferences.preferences.GetGemsEarned()));
        Assert.Equal(("booster x2", "0 / 1"), (Icon, Hud("Tasks/Boxes/Value")));
        CrossFinish();
        Tap("HUD/Finished/Failed/Garage", 60);
        Assert.Equal("Garage", Scene);
    }

    [Theory]
    [InlineData(0, 0, "123")]
    [InlineData(2, 0, "12")]
    [InlineData(3, 132, "1")]  // three boosters, under 35% of the tank left
    [InlineData(3, 114, null)] // three boosters with over 35% left: straight back
    public void J19_ExtraPacksOfferedByBoostersLeft(int bought, int boostFrames, string offered)
    {
        GamePreferences.preferences.SetBoostersPurchased(bought);
        StartRace(MissionType.DESTROY_OBSTACLES, 1);
        // With a tank lasting 180 frames, 132 boost frames leave 48/180 ≈ 27% and 114 leave 66/180
        // ≈ 37%. That places the two rows on either side of 35%.
        if (boostFrames > 0) { Press("Boost"); Frames(boostFrames); Release("Boost"); }
        CrossFinish();
        Tap("HUD/Finished/Failed/Restart");
        // Builds the digits of the packs whose Normal child is shown, for example "12", or null
        // when the dialogue is hidden.
        Assert.Equal(offered, Shown("HUD/ExtraBoost") ? string.Concat("123".Where(p => Shown("HUD/ExtraBoost/Pack" + p + "/Normal"))) : null);
        if (offered == null)
        {
            // When no packs are offered, the race restarts on its own within 90 frames with three
            // boosters and no boxes hit.
            Frames(90);
            Assert.Equal((3, "0 / 1"), (VehicleBooster.boostersCount, Hud("Tasks/Boxes/Value")));
        }
    }
}
