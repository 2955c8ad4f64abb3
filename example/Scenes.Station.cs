/*
 * Builds a station's play scene in one pass. Per-station numbers come from parallel arrays indexed
 * by station − 1. A chain of 100 m ground segments is laid to 60 m past the finish, and every
 * obstacle is set on the terrain by evaluating the same height profile the segments' edge
 * colliders use. After the level come the spawn point, the camera rig and a HUD whose parts hold
 * direct references to one another, so anything referenced must be built before what refers to it.
 * The play vehicles and one ground segment template are built apart from any scene and cached in
 * static fields.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using MissionType = StationManager.MissionEntry.MissionType;

/// <summary>
/// The play scenes "Station-1".."Station-3": one builder, the stations differing only in the level
/// designer's plain values below. Also the play-scene vehicle prefabs the garage hands over.
/// </summary>
public static partial class Scenes
{
    // Per station (index station - 1): finish x, crates' x, barrel x (it explodes), fence x, rock x, trap x, crate reward.
    static readonly float[] StationFinishX = { 380, 690, 1235 };
    /// <summary>
    /// Each row holds one station's crate positions, and its length sets how many crates are built:
    /// 6, 8 and 9. The third and fourth values sit 6 m on either side of that station's barrel (114
    /// and 126 around 120), so the barrel stands between two crates.
    /// </summary>
    static readonly float[][] StationCrateX =
    {
        new float[] { 40, 70, 114, 126, 200, 260 },
        new float[] { 50, 90, 204, 216, 300, 380, 450, 520 },
        new float[] { 60, 110, 404, 416, 500, 640, 800, 900, 1000 },
    };
    /// <summary>
    /// Barrel x per station; the barrel is built as a crate with double the crate reward and a
    /// lower breaking threshold.
    /// </summary>
    static readonly float[] StationBarrelX = { 120, 210, 410 };
    /// <summary>
    /// Fence x per station; the fence is kinematic and carries three hinged planks.
    /// </summary>
    static readonly float[] StationFenceX = { 160, 250, 300 };
    static readonly float[] StationRockX = { 230, 350, 700 };
    /// <summary>
    /// Trap x per station; each trap is a trigger with a 5 s delay.
    /// </summary>
    static readonly float[] StationTrapX = { 300, 600, 1100 };
    /// <summary>
    /// Reward each crate pays; the barrel pays twice this, so 50, 70 or 100.
    /// </summary>
    static readonly int[] StationCrateReward = { 25, 35, 50 };

    /// <summary>Heights every 10 m along a 100 m ground segment; segments start at x = -20 + 100 k.</summary>
    static readonly float[] GroundProfile = { 0, 0.4f, 1.2f, 1.8f, 1.2f, 0.4f, 0, -0.6f, -1f, -0.6f, 0 };
    /// <summary>
    /// Interpolates linearly between the two samples around localX. i is the 10 m step, clamped to
    /// 0-9 so that i + 1 stays inside the array, and the fraction past i is the blend. For localX =
    /// 25, i = 2 and the result lies halfway from 1.2 to 1.8, which is 1.5. For localX = 100, i = 9
    /// with a full blend, which ends on the last sample, 0. Mathf.Lerp clamps the blend to 0-1, so
    /// negative input returns the first sample.
    /// </summary>
    static float ProfileHeight(float localX) { int i = Mathf.Clamp((int)(localX / 10), 0, 9); return Mathf.Lerp(GroundProfile[i], GroundProfile[i + 1], localX / 10 - i); }
    /// <summary>
    /// Shifts x by 20 so that segment starts fall on multiples of 100, then wraps the result into
    /// 0-100. C#'s % keeps the dividend's sign, so the added 100 and the second % bring negative x
    /// into range. Example: x = -30 gives -10, then 90, height -0.6; x = 0 gives 20, height 1.2.
    /// The result repeats every 100 m, matching the edge collider points each segment gets from the
    /// same profile.
    /// </summary>
    static float GroundHeight(float x) => ProfileHeight(((x + 20) % 100 + 100) % 100);

    /// <summary>
    /// Indexed like VehicleNames: the acceleration curve each play vehicle's engine is given.
    /// </summary>
    static readonly VehicleEngine.AccelerationMode[] PlayAccelerationModes =
        { VehicleEngine.AccelerationMode.INVERSE_QUADRATIC, VehicleEngine.AccelerationMode.LINEAR, VehicleEngine.AccelerationMode.QUADRATIC };
    /// <summary>
    /// Acceleration time per vehicle, paired with the curve at the same index.
    /// </summary>
    static readonly float[] PlayAccelerationTimes = { 2f, 1.5f, 2.5f };

    /// <summary>
    /// Cached play vehicle prefabs, one per vehicle name. VehiclePrefabs rebuilds them when the
    /// array is null or any entry has been destroyed.
    /// </summary>
    static GameObject[] vehiclePrefabs;
    /// <summary>
    /// Template segment named by every station's ground. It is built on the first Station call and
    /// rebuilt only if it has been destroyed.
    /// </summary>
    static GameObject groundSegmentPrefab;

    /// <summary>The three play-scene vehicles (built once, kept outside every scene).</summary>
    public static GameObject[] VehiclePrefabs()
    {
        // Unity's overloaded bool test makes !p true for a destroyed object as well as for null.
        // Losing any one prefab therefore rebuilds all of them, together with a new dirt particle.
        if (vehiclePrefabs == null || vehiclePrefabs.Any(p => !p))
        {
            // One dirt particle prefab, handed to the dirt emitters on every vehicle's wheels.
            var dirt = Host.Prefab(() =>
            {
                var g = Obj("Dirt");
                Add<SpriteRenderer>(g, s => s.sprite = Blank);
                Add<Rigidbody2D>(g, r => r.mass = 0.05f);
                Add<DirtParticle>(g, d => { d.minTorque = -10f; d.maxTorque = 10f; d.minLightness = 0.4f; });
                return g;
            });
            // The index chooses the body, mass, name and acceleration settings together, so all
            // per-vehicle arrays must keep the VehicleNames order and length.
            vehiclePrefabs = Enumerable.Range(0, VehicleNames.Length).Select(i => Host.Prefab(() => PlayVehicle(i, dirt))).ToArray();
        }
        return vehiclePrefabs;
    }

    /// <summary>A vehicle body with everything the race drives: input, engine, booster, sounds, effects, flip detector.</summary>
    static GameObject PlayVehicle(int index, GameObject dirt)
    {
        // The shared body already carries the Rigidbody2D, the motion and fuel controllers, both
        // wheels and the low fuel sound child; the steps below rely on those.
        var body = VehicleBody(index);
        body.tag = "Vehicle";
        body.layer = LayerMask.NameToLayer("Vehicle");
        // Read before the booster is configured, since boost force scales with it: 8 × mass gives
        // 80, 120 and 160 for bodies of 10, 15 and 20.
        float mass = body.GetComponent<Rigidbody2D>().mass;
        Add<BoxCollider2D>(body, c => c.size = new Vector2(3f, 1.2f));
        Add<SpriteRenderer>(body, s => s.sprite = Blank);
        Add<Indestructible>(body);
        // Engine curve and time come from the play tables at the vehicle's index.
        Add<VehicleEngine>(body, e => { e.accelerationMode = PlayAccelerationModes[index]; e.accelerationTime = PlayAccelerationTimes[index]; });

        var exhaust = Obj("Exhaust", body.transform);
        exhaust.transform.localPosition = new Vector3(-1.6f, -0.2f);
        Add<AudioSource>(exhaust, a => { a.clip = Clip("Engine", 2f); a.loop = true; });
        // The engine sound gets volume 0.3-1 and pitch 0.8-1.8, with joint speed weighted 1 and
        // vehicle speed 0.6.
        Add<EngineSoundController>(exhaust, e =>
        {
            e.volumeRange = new EngineSoundController.Range { min = 0.3f, max = 1f };
            e.pitchRange = new EngineSoundController.Range { min = 0.8f, max = 1.8f };
            e.jointSpeedWeight = 1f; e.vehicleSpeedWeight = 0.6f;
        });
        Add<ParticleSystem>(exhaust);
        var exhaustController = Add<VehicleExhaustController>(exhaust, x => { x.minimumEmissionRate = 5; x.maximumEmissionRate = 25; x.emissionGainRate = 10; x.emissionLossRate = 5; });
        // Added only once the exhaust controller exists, so it can be handed over; the motion
        // controller it gets is the one the body builder added.
        Add<VehicleController>(body, c => { c.motionController = body.GetComponent<VehicleMotionController>(); c.exhaustController = exhaustController; });

        var booster = Obj("Booster", body.transform);
        booster.transform.localPosition = new Vector3(-1.5f, -0.5f);
        Add<ParticleSystem>(booster);
        var effect = Add<BoosterEffectController>(booster, b => { b.easeInDuration = 0.5f; b.maxParticlesCount = 50; });
        Add<BoosterSoundController>(booster, s => { s.boosterLaunch = Clip("Booster Launch", 0.6f); s.boosterLooped = Clip("Booster Loop", 2f); s.boosterEnd = Clip("Booster End", 0.8f); });
        // Boost force is a multiple of body mass, so every vehicle gets the same push per
        // kilogram. The effect controller must already exist on the booster child.
        Add<VehicleBooster>(body, b => { b.boostForce = 8f * mass; b.boostDuration = 3f; b.effectController = effect; });

        var trail = Obj("SpeedTrail", body.transform);
        Add<ParticleSystem>(trail);
        Add<SpeedTrailController>(trail);

        var flip = Obj("FlipDetector", body.transform);
        flip.transform.localPosition = new Vector3(0, 0.7f);
        Add<BoxCollider2D>(flip, c => { c.isTrigger = true; c.size = new Vector2(1.5f, 0.3f); });
        // A bit mask with only the Ground layer set, the layer every ground segment is created on.
        Add<FlippedOverDetector>(flip, f => f.touchableLayers = 1 << LayerMask.NameToLayer("Ground"));

        // Renames children that the body builder created. Transform.Find returns null for a
        // missing name, so these names must match the ones given there.
        body.transform.Find("Low Fuel Sound").gameObject.name = "LowFuelSound";
        // The x offsets equal the wheel positions the body builder uses, so each suspension sits
        // 0.5 m above its wheel.
        foreach (var (wheelName, name, x) in new[] { ("Rear Wheel", "Rear", -1.1f), ("Front Wheel", "Front", 1.1f) })
        {
            var wheel = body.transform.Find(wheelName);
            wheel.gameObject.name = name + "Wheel";
            Add<WheelDirtEmitter>(wheel.gameObject, w =>
            {
                // Every wheel emitter shares the single dirt prefab built in VehiclePrefabs.
                w.dirtParticlePrefab = dirt; w.maxParticleCount = 15; w.slipThreshold = 0.1f; w.particleLifeModifier = 0.3f;
                w.velocityModifier = new Vector2(0.4f, 0.6f); w.offsetMinX = -1; w.offsetMaxX = 1; w.offsetMinY = 0.5f; w.offsetMaxY = 2f;
                w.minScale = 0.1f; w.maxScale = 0.25f;
            });
            var suspension = Obj(name + "Suspension", body.transform);
            suspension.transform.localPosition = new Vector3(x, -0.1f);
            Add<SpriteRenderer>(suspension, s => s.sprite = new Sprite { name = "suspension", size = new Vector2(0.15f, 0.8f) });
            // Each suspension is bound to the wheel transform found under the matching name.
            Add<Suspension>(suspension, s => s.wheelTransform = wheel);
        }
        return body;
    }

    /// <summary>A 100 m ground segment: terrain, its edge collider, and trees (on the ground, or still to be put on it by the duplicator).</summary>
    static GameObject GroundSegment(string name, Transform parent, GameObject prefab, EdgeCollider2D previous, bool treesOnGround)
    {
        // Segments go on the Ground layer, which the flip detectors on the vehicles are limited
        // to.
        var g = Obj(name, parent, null, "Ground");
        Add<Rigidbody2D>(g, r => r.bodyType = RigidbodyType2D.Static);
        // Eleven points, one per profile sample at local x = 0, 10 … 100. A segment placed at x0
        // spans x0 to x0 + 100, and its surface follows GroundHeight.
        var edge = Add<EdgeCollider2D>(g, e => e.points = GroundProfile.Select((y, i) => new Vector2(10 * i, y)).ToArray());
        Add<TerrainEditor2D>(g, t => { t.RndAmplitude = 0.1f; t.RndHillsCount = 1; t.RndHeight = 0; });
        // When the template itself is built, no prefab is passed, so the segment names itself as
        // its template. Level segments name the shared template and link back to the previous
        // segment's collider, which is null for the first segment.
        Add<GroundSegmentDuplicator>(g, d => { d.segmentPrefab = prefab ?? g; d.groundCollider = edge; d.previousGroundCollider = previous; });
        var trees = Obj("Trees", g.transform);
        Add<TreePopulator>(trees, t => t.groundPath = edge);
        // Three trees at local x 15, 45 and 82. On the ground they sit at profile heights 0.8, 0.8
        // and -0.92; otherwise they are left at y = 5.
        foreach (float x in new[] { 15f, 45f, 82f })
        {
            // Numbered from the current child count, which yields Tree1 to Tree3.
            var tree = Obj("Tree" + (trees.transform.childCount + 1), trees.transform);
            tree.transform.localPosition = new Vector3(x, treesOnGround ? ProfileHeight(x) : 5f);
            Add<SpriteRenderer>(tree, s => s.sprite = Blank);
        }
        return g;
    }

    /// <summary>
    /// Builds the scene for station 1, 2 or 3; each per-station array has three entries, so any
    /// other number is out of range.
    /// </summary>
    static void Station(int station)
    {
        int n = station - 1;
        float finishX = StationFinishX[n];
        // Built once, with no parent and its trees left above the ground, then reused by every
        // later station.
        if (!groundSegmentPrefab) groundSegmentPrefab = Host.Prefab(() => GroundSegment("GroundSegment", null, null, null, false));

        // ---- the level ----
        var level = Obj("Level").transform;
        EdgeCollider2D previous = null;
        // Lays segments until the next start would pass finishX + 60, so the ground continues
        // beyond the finish. For finishX 380 that is five segments covering -20 to 480; for 1235
        // it is fourteen, covering -20 to 1380.
        for (int i = 0; -20 + 100 * i < finishX + 60; i++)
        {
            var segment = GroundSegment("Ground" + (i + 1), level, groundSegmentPrefab, previous, true);
            // Uses the same -20 + 100 k start that GroundHeight assumes; changing one without the
            // other would float or bury every placed object.
            segment.transform.position = new Vector3(-20 + 100 * i, 0);
            // Kept so the next segment's duplicator can link back to this collider.
            previous = segment.GetComponent<EdgeCollider2D>();
        }

        // Places an object under the level at the terrain height at x plus a lift. The height is
        // computed from the profile rather than from physics, so it relies on the segment layout
        // above.
        GameObject Placed(string name, float x, float lift, string tag = null)
        {
            var g = Obj(name, level, tag);
            g.transform.position = new Vector3(x, GroundHeight(x) + lift);
            return g;
        }
        // A 2 kg crate with a DestructibleObstacle, four inactive shard children and a Reward
        // child. The barrel reuses this builder with other numbers.
        GameObject Crate(string name, float x, int reward, float destructionImpulse)
        {
            var c = Placed(name, x, 0.5f);
            Add<Rigidbody2D>(c, r => r.mass = 2f);
            Add<BoxCollider2D>(c);
            Add<SpriteRenderer>(c, r => r.sprite = Blank);
            Add<DestructibleObstacle>(c, d => { d.reward = reward; d.destructionImpulse = destructionImpulse; d.innerExplosionVelocity = 3f; });
            // Shards form a 2 × 2 grid. i % 2 and integer i / 2 each give 0 or 1; subtracting 0.5
            // and scaling by 0.5 puts each shard at ±0.25 on both axes, so i = 3 lands at (0.25,
            // 0.25).
            for (int i = 0; i < 4; i++)
            {
                var shard = Obj("Shard" + (i + 1), c.transform);
                shard.transform.localPosition = new Vector3(i % 2 - 0.5f, i / 2 - 0.5f) * 0.5f;
                Add<Rigidbody2D>(shard, r => r.mass = 0.5f);
                Add<BoxCollider2D>(shard, b => b.size = Vector2.one * 0.5f);
                Add<SpriteRenderer>(shard, r => r.sprite = Blank);
                Add<IndestructableObstaclePart>(shard);
                // Shards are built with the crate but stay inactive until something enables them.
                shard.SetActive(false);
            }
            Add<ObstacleReward>(Obj("Reward", c.transform));
            return c;
        }
        // destructionImpulse × 1000 is the impulse (mass × speed) a hit must pass: 60 breaks a crate hit by a 10 kg vehicle at over 6 m/s.
        var crateX = StationCrateX[n];
        // All crates of a station share its reward and the 0.06 threshold.
        for (int i = 0; i < crateX.Length; i++) Crate("Crate" + (i + 1), crateX[i], StationCrateReward[n], 0.06f);
        // The barrel breaks more easily than a crate: 0.04 means 40 by the scale above, so a 10 kg
        // vehicle above 4 m/s breaks it. It pays double, for example 50 at station 1.
        var barrel = Crate("Barrel", StationBarrelX[n], StationCrateReward[n] * 2, 0.04f);
        // The explosion sits on a child of the barrel, so it belongs to the barrel's object.
        Add<ExplosionHandler>(Obj("Explosion", barrel.transform), e => e.radius = 8f);

        var fence = Placed("Fence", StationFenceX[n], 0.2f);
        Add<SpriteRenderer>(fence, s => s.sprite = Blank);
        // Kinematic, so the fence keeps its place while the planks hang from it.
        Add<Rigidbody2D>(fence, r => r.bodyType = RigidbodyType2D.Kinematic);
        Add<BreakableObstacle>(fence, b => b.breakForce = 400f);
        // Planks stack at local y 0.8, 1.6 and 2.4. Each hinge is added on the fence with its
        // anchor 0.4 below the plank's centre (0.4, 1.2 and 2.0), which is the lower end of a 0.8
        // m plank. Add runs its setter at once, so the lambda reads i for the current plank.
        for (int i = 1; i <= 3; i++)
        {
            var plank = Obj("Plank" + i, fence.transform);
            plank.transform.localPosition = new Vector3(0, 0.8f * i);
            var plankBody = Add<Rigidbody2D>(plank, r => r.mass = 1f);
            Add<BoxCollider2D>(plank, b => b.size = new Vector2(0.3f, 0.8f));
            Add<SpriteRenderer>(plank, s => s.sprite = Blank);
            Add<HingeJoint2D>(fence, j => { j.connectedBody = plankBody; j.anchor = new Vector2(0, 0.8f * i - 0.4f); });
        }

        var rock = Placed("Rock", StationRockX[n], 0f);
        // The outline of a 4 m block with a dip: the sides are 2.5 m high and fall to 1 m in the
        // middle. The origin is the lower left corner, set at the ground height of the rock's x.
        Add<PolygonCollider2D>(rock, p => p.points = new[] { new Vector2(0, 0), new Vector2(4, 0), new Vector2(4, 2.5f), new Vector2(2, 1f), new Vector2(0, 2.5f) });
        Add<MeshObject>(rock);

        var trap = Placed("Trap", StationTrapX[n], 0.5f);
        Add<BoxCollider2D>(trap, c => c.isTrigger = true);
        Add<TrapDetector>(trap, t => t.trapDelay = 5f);
        var finish = Placed("Finish", finishX, 0f, "Finish Mark");
        // A 1 × 10 trigger centred on the ground point, reaching 5 m above and below it.
        Add<BoxCollider2D>(finish, c => { c.isTrigger = true; c.size = new Vector2(1, 10); });
        Add<FinishDetector>(finish);

        // ---- the vehicle shown in the garage, at the start ----
        var start = new Vector3(0, GroundHeight(0) + 1.1f);
        // The spawn point stands 1.1 m above the ground at x = 0, which puts it at 1.2 + 1.1 =
        // 2.3.
        var vehicleStart = Obj("VehicleStart");
        vehicleStart.transform.position = start;
        Add<SelectedVehicleSpawner>(vehicleStart);

        // ---- camera: the rig follows and pulls back, the camera inside it shakes ----
        var rig = Obj("CameraRig");
        // The rig starts at (3, 3.8, -10): 3 m ahead of the spawn, 1.5 m above it and 10 m back
        // along z.
        rig.transform.position = start + new Vector3(3f, 1.5f, -10f);
        // The follower shows the vehicle at (vehicle − smoothed target): a negative x offset and speed scale put the camera ahead, more so with speed.
        Add<CameraFollower>(rig, f => { f.maxOffsetX = 6f; f.speedScale = -4f; f.delayFactor = 0.1f; f.yDelayFactor = 0.1f; f.positionOffset = new Vector3(-3f, 1.5f, 0); });
        // The z distance ranges from 10 to 20; the rig's starting -10 matches the minimum.
        Add<CameraScaler>(rig, s => { s.minDistanceZ = 10f; s.maxDistanceZ = 20f; s.speedScale = 3.5f; s.delayFactor = 0.05f; });
        var cam = Obj("Camera", rig.transform, "MainCamera");
        Add<Camera>(cam);
        Add<CameraShake>(cam);

        // ---- HUD ----
        var hud = Obj("HUD").transform;
        var controls = Ui("Controls", hud);
        // The four drive buttons have no click action; pointer down and up call the handler's
        // pressed and released pair.
        var input = Add<ButtonInputHandler>(controls);
        Btn(controls.transform, "Gas", null, input.GasPressed, input.GasReleased);
        Btn(controls.transform, "Brake", null, input.BrakePressed, input.BrakeReleased);
        Btn(controls.transform, "LeanLeft", null, input.RotateLeftPressed, input.RotateLeftReleased);
        Btn(controls.transform, "LeanRight", null, input.RotateRightPressed, input.RotateRightReleased);

        // The booster pedal starts shrunk away; it grows in when boosters were bought.
        var boost = Ui("Boost", controls.transform);
        boost.tag = "Booster Pedal";
        boost.transform.localScale = Vector3.zero;
        Add<CanvasGroup>(boost, g => g.alpha = 0);
        Add<Image>(boost, i => i.sprite = Blank);
        // The pressed gauge is hidden in the same way, at scale zero and alpha zero.
        var pressedGauge = Ui("Pressed", boost.transform);
        pressedGauge.transform.localScale = Vector3.zero;
        Add<CanvasGroup>(pressedGauge, g => g.alpha = 0);
        // Built before the pedal because the pedal keeps a reference to it.
        var gauge = Add<BoostPedalPressed>(pressedGauge, p => { p.fullAmount = 1f; p.emptyAmount = 0.1f; p.animationDuration = 0.15f; p.indicator = Img(pressedGauge.transform, "Indicator"); });
        var pedal = Add<BoosterPedal>(boost, p =>
        {
            p.icon = Img(boost.transform, "Icon");
            p.iconFill = Img(boost.transform, "Fill");
            p.iconFillReleased = new Sprite { name = "fill released" };
            p.iconFillPressed = new Sprite { name = "fill pressed" };
            (p.booster1, p.booster2, p.booster3) = (new Sprite { name = "booster x1" }, new Sprite { name = "booster x2" }, new Sprite { name = "booster x3" });
            p.remainderText = Label(boost.transform, "Remainder");
            p.releasedColor = Color.white;
            p.pressedColor = new Color(1f, 0.8f, 0f, 1f);
            p.boostHand = Add<GameplayPanelHand>(Ui("Hand", boost.transform), h => { h.minAmountAngle = 90; h.maxAmountAngle = -90; });
            p.pressed = gauge;
            p.animationDuration = 0.15f;
        });
        // Pointer down and pointer up each go to three receivers: the input handler, the pedal and
        // the gauge, which reveals on press and hides on release.
        var boostButton = Add<Button>(boost);
        boostButton.onPointerDown.AddListener(input.BoosterPressed);
        boostButton.onPointerDown.AddListener(pedal.Pressed);
        boostButton.onPointerDown.AddListener(gauge.Reveal);
        boostButton.onPointerUp.AddListener(input.BoosterReleased);
        boostButton.onPointerUp.AddListener(pedal.Released);
        boostButton.onPointerUp.AddListener(gauge.Hide);

        var warning = Ui("TooSlowWarning", hud);
        Anim(warning, ("Show", 0.3f), ("Hide", 0.3f));
        // The notification is built before the speed hand, which holds it as tooSlow. The same
        // hand later goes to the distance task and the pop-up manager.
        var tooSlow = Add<NotificationController>(warning);
        var speedHand = Add<PanelSpeedHand>(Ui("Hand", Ui("Speed", hud).transform), h =>
        {
            h.minAmountAngle = 120; h.maxAmountAngle = -120; h.progressDamping = 0.05f;
            h.minSpeedLimit = 2f; h.minSpeedDelay = 2f; h.minSpeedDuration = 5f; h.tooSlow = tooSlow;
        });
        Add<PanelFuelHand>(Ui("Hand", Ui("Fuel", hud).transform), h => { h.minAmountAngle = 90; h.maxAmountAngle = -90; });

        var money = Ui("Money", hud);
        Img(money.transform, "Icon");
        // Starts at "0"; both finished states receive this counter.
        var moneyCounter = Add<MoneyCounter>(money, m => m.amountText = Label(money.transform, "Amount", "0"));

        var tasks = Ui("Tasks", hud);
        // A cross-the-finish-line mission paying 150, set as the task manager's test mission.
        var taskManager = Add<TaskManager>(tasks, t => t.testMission = new StationManager.MissionEntry { missionType = MissionType.CROSS_THE_FINISH_LINE, payout = 150 });
        // Each task row is an icon plus a Value label under the Tasks object.
        GameObject Task(string name)
        {
            var g = Ui(name, tasks.transform);
            Img(g.transform, "Icon");
            Label(g.transform, "Value");
            return g;
        }
        // The distance task reads the speed hand built above.
        var distanceTask = Add<DistanceTask>(Task("Distance"), d => d.speedHand = speedHand);
        var timeTask = Add<TimeTask>(Task("Time"), t => { t.failedColor = Color.red; t.failedIcon = new Sprite { name = "time failed" }; });
        var boxes = Task("Boxes");
        Add<AudioSource>(boxes, a => a.clip = Clip("Boxes Done", 1f));
        var boxTask = Add<BoxTask>(boxes, b => { b.completeColor = Color.green; b.completeIcon = new Sprite { name = "boxes complete" }; });

        var pausePanel = Ui("PauseDialogue", hud);
        // Pause calls the task manager and shows the panel, and Resume calls it and hides the
        // panel; the panel itself starts inactive.
        var pause = Btn(hud, "Pause", taskManager.PausePressed);
        pause.onClick.AddListener(() => pausePanel.SetActive(true));
        Label(pausePanel.transform, "Title", "PAUSED");
        Btn(pausePanel.transform, "Resume", taskManager.ResumePressed).onClick.AddListener(() => pausePanel.SetActive(false));
        pausePanel.SetActive(false);

        var shot = Btn(hud, "Screenshot", null);
        // The button's only action is to activate this inactive child holding CreateTexture2D.
        var shooter = Obj("Shot", shot.transform);
        Add<CreateTexture2D>(shooter);
        shooter.SetActive(false);
        shot.onClick.AddListener(() => shooter.SetActive(true));

        // ---- dialogues ----
        Button Caption(Button b, string text) { Label(b.transform, "Text", text); return b; }

        var thanks = Ui("ThankYou", hud);
        // DialogueAnim makes the dialogue transparent and non-interactive until its Show or Fly
        // Down clip runs. It is also deactivated, as is every dialogue below.
        DialogueAnim(thanks);
        Label(thanks.transform, "Title", "THANK YOU!");
        var thankYou = Add<ThankYouDialogue>(thanks, t =>
        {
            t.rewardText = Label(thanks.transform, "Reward");
            // Reward ranges 5-11 after a completed run and 2-6 after a failed one.
            t.completedRewardRange = new ThankYouDialogue.Range { min = 5, max = 11 };
            t.failedRewardRange = new ThankYouDialogue.Range { min = 2, max = 6 };
        });
        Caption(Btn(thanks.transform, "Collect", thankYou.OnCollectPressed), "COLLECT");
        thanks.SetActive(false);

        // Only the object is created here. Its packs are added after the missing-gems dialogue
        // exists, since each pack refers to that dialogue.
        var extra = Ui("ExtraBoost", hud);
        DialogueAnim(extra);
        Label(extra.transform, "Title", "EXTRA BOOSTERS");
        var extraDialogue = Add<ExtraBoostDialogue>(extra);
        var gems = Ui("Gems", extra.transform);
        Add<AudioSource>(gems, a => a.clip = Clip("Counting", 0.5f));
        // One gem counter, shared by the shop's pack manager, the missing-gems dialogue and each
        // booster pack.
        var gemController = Add<GarageCurrencyController>(gems, c => { c.currencyType = GarageCurrencyController.CurrencyType.GEMS; c.amountText = Label(gems.transform, "Amount"); c.countDuration = 0.5f; });

        var shopGo = Ui("Shop", hud);
        DialogueAnim(shopGo);
        Label(shopGo.transform, "Title", "SHOP");
        var packs = Ui("Packs", shopGo.transform);
        var packManager = Add<ShopGemPackManager>(packs, m => m.gemController = gemController);
        // A pack button with Normal and Pressed children, of which only Normal starts active;
        // down, up and click are forwarded to the pack.
        ShopGemPack GemPack(int i)
        {
            var b = Btn(packs.transform, "Pack" + i, null);
            var normal = Ui("Normal", b.transform);
            var pressed = Ui("Pressed", b.transform);
            var p = Add<ShopGemPack>(b.gameObject, s =>
            {
                s.normalState = normal; s.pressedState = pressed;
                s.normalPriceText = Label(normal.transform, "Price"); s.pressedPriceText = Label(pressed.transform, "Price");
            });
            pressed.SetActive(false);
            b.onPointerDown.AddListener(p.OnTriggerDown);
            b.onPointerUp.AddListener(p.OnTriggerUp);
            b.onClick.AddListener(p.OnTriggerClick);
            return p;
        }
        (packManager.pack1, packManager.pack2, packManager.pack3, packManager.pack4) = (GemPack(1), GemPack(2), GemPack(3), GemPack(4));
        var shop = Add<ShopDialogue>(shopGo, s => s.packManager = packManager);
        Btn(shopGo.transform, "Close", shop.OnHidePressed);
        shopGo.SetActive(false);

        var missingGo = Ui("MissingGems", hud);
        Img(missingGo.transform, "Background");
        DialogueAnim(missingGo);
        // Built after the shop because it holds the shop dialogue.
        var missing = Add<MissingCoinsDialogue>(missingGo, m =>
        {
            m.gemController = gemController; m.shopDialogue = shop;
            m.title = Label(missingGo.transform, "Title"); m.description = Label(missingGo.transform, "Description"); m.gemsText = Label(missingGo.transform, "Gems");
        });
        Caption(Btn(missingGo.transform, "Buy", missing.OnPurchasePressed), "BUY");
        Btn(missingGo.transform, "Close", () => missing.OnHidePressed());
        missingGo.SetActive(false);

        // A booster pack with four state children: Normal, Pressed, Activated and Skipped. Only
        // Normal starts active.
        ExtraBoosterPack ExtraPack(int id, int cost)
        {
            var b = Btn(extra.transform, "Pack" + id, null);
            GameObject State(string name, string text, bool active)
            {
                var s = Ui(name, b.transform);
                Label(s.transform, "Text", text);
                // Only the two states that show a price get a cost label.
                if (name == "Normal" || name == "Pressed") Add<BoosterPackCost>(s, c => c.costText = Label(s.transform, "Cost"));
                s.SetActive(active);
                return s;
            }
            var p = Add<ExtraBoosterPack>(b.gameObject, x =>
            {
                x.normalState = State("Normal", "BOOSTER X" + id, true);
                x.pressedState = State("Pressed", "BOOSTER X" + id, false);
                x.activatedState = State("Activated", "BOUGHT", false);
                x.skippedState = State("Skipped", "SKIPPED", false);
                x.gemController = gemController; x.missingGemsDialogue = missing; x.cost = cost; x.packId = id;
            });
            b.onPointerDown.AddListener(p.OnPackPointerDown);
            b.onPointerUp.AddListener(p.OnPackPointerUp);
            b.onClick.AddListener(p.OnPackPointerClick);
            return p;
        }
        // Packs 1-3 cost 10, 18 and 25 gems.
        Add<ExtraBoosterManager>(extra, m => { m.pack1 = ExtraPack(1, 10); m.pack2 = ExtraPack(2, 18); m.pack3 = ExtraPack(3, 25); m.dialogue = extraDialogue; });
        Caption(Btn(extra.transform, "Skip", extraDialogue.OnSkipPressed), "SKIP");
        extra.SetActive(false);

        var finished = Ui("Finished", hud);
        DialogueAnim(finished);
        var finishedDialogue = Add<FinishedDialogue>(finished);
        // Builds one finished state of type T: a jingle named after it, a board with Distance,
        // Boxes, Mission and Total rows, and links to the tasks, the money counter and the
        // thank-you dialogue built earlier. Both outcomes share this layout.
        T Result<T>(string name) where T : FinishedState
        {
            var g = Ui(name, finished.transform);
            Add<AudioSource>(g, a => a.clip = Clip(name + " Jingle", 2f));
            var board = Ui("Board", g.transform);
            Add<FinishedBoard>(board);
            FinishedDetail Detail(string detail)
            {
                var d = Ui(detail, board.transform);
                return Add<FinishedDetail>(d, f => { f.descriptionText = Label(d.transform, "Description"); f.coinsText = Label(d.transform, "Coins"); });
            }
            return Add<T>(g, s =>
            {
                s.reasonText = Label(g.transform, "Reason");
                (s.distance, s.boxes, s.mission, s.totalCoins) = (Detail("Distance"), Detail("Boxes"), Detail("Mission"), Detail("Total"));
                (s.distanceTask, s.boxTask, s.moneyCounter, s.thankYouDialogue) = (distanceTask, boxTask, moneyCounter, thankYou);
            });
        }
        // Only the completed state gets the task manager and applause. Only the failed one gets
        // the extra-booster dialogue, with Restart and Garage in place of Next.
        var completed = Result<FinishedStateCompleted>("Completed");
        completed.taskManager = taskManager;
        completed.applause = Add<AudioSource>(Obj("Applause", completed.transform), a => a.clip = Clip("Applause", 3f));
        completed.doubleCoinsButton = Caption(Btn(completed.transform, "DoubleCoins", completed.OnDoubleCoinsPressed), "DOUBLE COINS").gameObject;
        Caption(Btn(completed.transform, "Next", completed.OnNextPressed), "NEXT");
        var failed = Result<FinishedStateFailed>("Failed");
        failed.boosterDialogue = extraDialogue;
        failed.doubleCoinsButton = Caption(Btn(failed.transform, "DoubleCoins", failed.OnDoubleCoinsPressed), "DOUBLE COINS").gameObject;
        Caption(Btn(failed.transform, "Restart", failed.OnRestartPressed), "RESTART");
        Caption(Btn(failed.transform, "Garage", failed.OnGaragePressed), "GARAGE");
        (finishedDialogue.completedState, finishedDialogue.failedState) = (completed, failed);
        finished.SetActive(false);

        // Each failure pop-up's default state is its Show clip, whose length the manager waits.
        var popUps = Ui("PopUps", hud);
        // Each pop-up shows a 1.5 s Show clip and starts inactive.
        Animator PopUp(string name, string text)
        {
            var g = Ui(name, popUps.transform);
            Label(g.transform, "Text", text);
            var a = Anim(g, ("Show", 1.5f));
            a.Play("Show");
            g.SetActive(false);
            return a;
        }
        // The manager takes the four pop-ups together with the finished dialogue, tasks, pause
        // button and speed hand, so it is built after all of them.
        Add<PopUpManager>(popUps, p =>
        {
            (p.trapped, p.outOfFuel, p.flippedOver, p.tooSlow) = (PopUp("Trapped", "TRAPPED!"), PopUp("OutOfFuel", "OUT OF FUEL!"), PopUp("FlippedOver", "FLIPPED OVER!"), PopUp("TooSlow", "TOO SLOW!"));
            (p.finishedDialogue, p.timeTask, p.boxTask, p.pauseButton, p.speedHand) = (finishedDialogue, timeTask, boxTask, pause.gameObject, speedHand);
        });

        // The fade screen is added as the last HUD child, after every dialogue.
        FadeScreen(hud);
    }
}
