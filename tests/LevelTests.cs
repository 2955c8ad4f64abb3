/*
 * Starts races through the shared StartRace helper and then plays the physics engine's part by
 * hand: velocities are set on bodies, and collision, trigger and joint messages are sent to the
 * level's objects. The assertions follow breakable obstacles and the barrel's explosion, the
 * camera rig's follow, pull-back and shake, dirt and speed-trail particles, the suspension sprite,
 * the rock mesh and ground duplication tools, and the screenshot file. Frame counts after each
 * step give timed effects room to start or finish.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using MissionType = StationManager.MissionEntry.MissionType;

public class LevelTests : GameTest
{
    static Rigidbody2D Body(string path) => Get<Rigidbody2D>(path);

    /// <summary>The vehicle, at the given speed, hits the obstacle (the solver's contact).</summary>
    static void Hit(string path, float speed)
    {
        // The speed is set before the message so the obstacle sees the vehicle's velocity while
        // handling the contact.
        Body("Vehicle").velocity = new Vector2(speed, 0);
        Host.Send(Find(path), "OnCollisionEnter2D", Find("Vehicle"));
    }

    [Fact]
    public void J20_ObstaclesBreakPayAndExplode()
    {
        // The crate's first four children are its shards, and every hinge on the fence is expected
        // to break at a force of 400.
        StartRace(MissionType.DESTROY_OBSTACLES, 3);
        var crate = Find("Level/Crate1").transform;
        var shards = Enumerable.Range(0, 4).Select(i => crate.GetChild(i).gameObject).ToList();
        var fence = Find("Level/Fence");
        var plank = Find("Level/Fence/Plank1");
        Assert.All(fence.GetComponents<HingeJoint2D>(), j => Assert.Equal(400f, j.breakForce));

        Hit("Level/Crate1", 8f);
        // The plank's joint break is sent by hand, as no solver runs to break it.
        Host.Send(fence, "OnJointBreak2D", plank);
        Frames(3);
        Assert.Null(Host.Find("Level/Crate1"));
        // Shards are unparented and given a velocity; one crate moves the task to 1 of 3 and pays
        // 25.
        Assert.All(shards, s => { Assert.True(s.activeInHierarchy); Assert.Null(s.transform.parent); Assert.NotEqual(Vector2.zero, s.GetComponent<Rigidbody2D>().velocity); });
        Assert.Equal("1 / 3", Text("HUD/Tasks/Boxes/Value"));
        Assert.Equal("25", Text("HUD/Money/Amount"));
        // The loose plank is tinted red and moved to the Tch Brk Obst layer, and the fence's own
        // sprite is hidden.
        Assert.Equal(Color.red, plank.GetComponent<SpriteRenderer>().color);
        Assert.Equal(LayerMask.NameToLayer("Tch Brk Obst"), plank.layer);
        Assert.False(fence.GetComponent<SpriteRenderer>().enabled);

        // After 270 frames the shards are part way through a fade and the broken plank is gone
        // while its neighbour stays; 60 frames later the shards are destroyed, which the == null
        // check detects.
        Frames(270);
        Assert.All(shards, s => Assert.InRange(s.GetComponent<SpriteRenderer>().color.a, 0.3f, 0.7f));
        Assert.Null(Host.Find("Level/Fence/Plank1"));
        Assert.NotNull(Host.Find("Level/Fence/Plank2"));
        Frames(60);
        Assert.All(shards, s => Assert.True(s == null));

        var camera = Find("CameraRig/Camera").transform;
        Assert.Equal(Vector3.zero, camera.localPosition);
        // The barrel's explosion also breaks Crate3 and Crate4 but leaves Crate2, lifts the task
        // value to 4 and the money to 125, and shakes the camera until it returns to zero within
        // 60 frames.
        Hit("Level/Barrel", 8f);
        Frames(6);
        Assert.NotEqual(Vector3.zero, camera.localPosition);
        Assert.Null(Host.Find("Level/Barrel"));
        Assert.Null(Host.Find("Level/Crate3"));
        Assert.Null(Host.Find("Level/Crate4"));
        Assert.NotNull(Host.Find("Level/Crate2"));
        Assert.Equal("4", Text("HUD/Tasks/Boxes/Value"));
        Assert.Equal("125", Text("HUD/Money/Amount"));
        Frames(60);
        Assert.Equal(Vector3.zero, camera.localPosition);
    }

    /// <summary>
    /// At the comment's rate, 80 at 8 m/s is 10 per m/s, so 5.9 gives 59 and 6.1 gives 61 against a
    /// still crate; the limit lies between them, and 56 stays below it.
    /// </summary>
    [Theory]
    [InlineData(5.9f, 0f, false)]
    [InlineData(6.1f, 0f, true)]
    [InlineData(8f, 12f, false)] // the crate's own 24 takes from the vehicle's 80: a difference of 56
    public void J20_CrateBreaksOnlyPastItsImpulseDifference(float vehicleSpeed, float crateSpeed, bool breaks)
    {
        StartRace(MissionType.DESTROY_OBSTACLES, 3);
        Body("Level/Crate1").velocity = new Vector2(crateSpeed, 0);
        Hit("Level/Crate1", vehicleSpeed);
        Frames(3);
        Assert.Equal(breaks, Host.Find("Level/Crate1") == null);
        Assert.Equal(breaks ? "25" : "0", Text("HUD/Money/Amount"));
    }

    [Theory]
    [InlineData(7.9f, true)]
    [InlineData(8.1f, false)]
    public void J20_ExplosionBreaksOnlyWithinItsRadius(float distance, bool breaks)
    {
        StartRace(MissionType.DESTROY_OBSTACLES, 3);
        var barrel = Find("Level/Barrel").transform.position;
        // The offset (0.6d, −0.8d) has length d because 0.36 + 0.64 = 1, so the crate sits exactly
        // the given distance from the barrel.
        Find("Level/Crate1").transform.position = barrel + new Vector3(distance * 0.6f, -distance * 0.8f);
        Hit("Level/Barrel", 8f);
        Frames(6);
        Assert.Equal(breaks, Host.Find("Level/Crate1") == null);
    }

    [Fact]
    public void J21_CameraFollowsPullsBackAndShakes()
    {
        // After 60 frames the rig sits 3 ahead of and 1.5 above the vehicle, at z −10.
        StartRace(MissionType.CROSS_THE_FINISH_LINE);
        Frames(60);
        var rig = Find("CameraRig").transform;
        var vehicle = Find("Vehicle").transform;
        Assert.Equal(vehicle.position.x + 3f, rig.position.x, 2);
        Assert.Equal(vehicle.position.y + 1.5f, rig.position.y, 2);
        Assert.Equal(-10f, rig.position.z, 2);

        // Lifting the vehicle by 4 leaves the rig lagging for a few frames before it settles back
        // to the 1.5 offset.
        vehicle.position += new Vector3(0, 4f);
        Frames(6);
        Assert.InRange(rig.position.y - vehicle.position.y, -2.5f, 0.5f);
        Frames(120);
        Assert.Equal(vehicle.position.y + 1.5f, rig.position.y, 2);

        Body("Vehicle").velocity = new Vector2(20, 0);
        Frames(200);
        // at most 6 m ahead, placed before the last physics step moved the vehicle 0.4 m
        Assert.Equal(vehicle.position.x - 20 * Time.fixedDeltaTime + 6f, rig.position.x, 2);
        // The pull-back is the speed over 3.5: −10 − 20 / 3.5 ≈ −15.7.
        Assert.Equal(-10f - 20f / 3.5f, rig.position.z, 1);

        var camera = Find("CameraRig/Camera").transform;
        // Holding Space for 5 frames shakes the inner camera, and 60 frames later it is back at
        // its zero offset.
        Host.PressKey(KeyCode.Space);
        Frames(5);
        Host.ReleaseKey(KeyCode.Space);
        Assert.NotEqual(Vector3.zero, camera.localPosition);
        Frames(60);
        Assert.Equal(Vector3.zero, camera.localPosition);
    }

    static int DirtCount => Host.ActiveObjects().Count(g => g.GetComponent<DirtParticle>() != null);

    [Fact]
    public void J22_DirtTrailAndSuspensionFollowTheVehicle()
    {
        StartRace(MissionType.CROSS_THE_FINISH_LINE);
        // The trail is off at rest; at 12 m/s it plays with a start speed of 1.
        var trail = Get<ParticleSystem>("Vehicle/SpeedTrail");
        Assert.False(trail.isPlaying);
        Body("Vehicle").velocity = new Vector2(12, 0);
        Frames(2);
        Assert.True(trail.isPlaying);
        Assert.Equal(1f, trail.main.startSpeed.constant);

        var wheel = Find("Vehicle/RearWheel");
        var ground = Find("Level/Ground1");
        Body("Vehicle/RearWheel").velocity = new Vector2(-2, 0); // a slip of 2 × 0.6 × 0.4: dirt lives 0.144 s
        // Stay keeps dirt spawning while the wheel slips; after Exit and a stop, every particle
        // has died within 60 frames.
        Host.Send(wheel, "OnCollisionStay2D", ground);
        Frames(30);
        Assert.InRange(DirtCount, 5, 9);
        Host.Send(wheel, "OnCollisionExit2D", ground);
        Body("Vehicle/RearWheel").velocity = Vector2.zero;
        Frames(60);
        Assert.Equal(0, DirtCount);

        var suspension = Find("Vehicle/RearSuspension").transform;
        // the mount is the sprite's top at the start: y -0.1 + 0.8 / 2 = 0.3; the sprite spans down to the wheel
        float wheelY = wheel.transform.localPosition.y;
        // The sprite is centred between the mount and the wheel; after the wheel drops 0.3 it
        // stretches by the ratio of the new span to the old, so its bounds height equals the new
        // span.
        Assert.Equal((wheelY + 0.3f) / 2, suspension.localPosition.y, 3);
        float scale = suspension.localScale.y;
        wheel.transform.localPosition += new Vector3(0, -0.3f);
        Frames(1);
        Assert.Equal((wheelY - 0.3f + 0.3f) / 2, suspension.localPosition.y, 3);
        Assert.Equal(scale * (0.6f - wheelY) / (0.3f - wheelY), suspension.localScale.y, 3);
        Assert.Equal(0.3f - (wheelY - 0.3f), suspension.GetComponent<SpriteRenderer>().bounds.size.y, 3);
    }

    [Fact]
    public void J22_DirtIsCappedAtItsMaximumCount()
    {
        StartRace(MissionType.CROSS_THE_FINISH_LINE);
        // A slip of 20 would spawn more dirt than the cap allows, so the count stays within 16 to
        // 26.
        Body("Vehicle/FrontWheel").velocity = new Vector2(-20, 0);
        Host.Send(Find("Vehicle/FrontWheel"), "OnCollisionStay2D", Find("Level/Ground1"));
        Frames(60);
        Assert.InRange(DirtCount, 16, 26);
    }

    [Theory]
    [InlineData(9.9f, false, 0f)]
    [InlineData(10.5f, true, 1f)]
    [InlineData(15f, true, 2f)]
    [InlineData(20f, true, 3f)]
    [InlineData(25f, true, 4f)]
    [InlineData(29.9f, true, 4f)]
    [InlineData(30f, true, 5f)]
    public void J22_SpeedTrailTiers(float speed, bool playing, float startSpeed)
    {
        // By these cases the tiers start at 10, 15, 20, 25 and 30 m/s: 9.9 is off, 29.9 stays at 4
        // and 30 reaches 5; the tier is the start speed and indexes the emission rates 5, 10, 20,
        // 35 and 50.
        StartRace(MissionType.CROSS_THE_FINISH_LINE);
        Body("Vehicle").velocity = new Vector2(speed, 0);
        Frames(2);
        var trail = Get<ParticleSystem>("Vehicle/SpeedTrail");
        Assert.Equal(playing, trail.isPlaying);
        if (!playing) return;
        Assert.Equal(startSpeed, trail.main.startSpeed.constant);
        Assert.Equal(new[] { 0, 5f, 10f, 20f, 35f, 50f }[(int)startSpeed], trail.emission.rateOverTime.constant);
    }

    [Fact]
    public void J23_LevelToolsBuildMeshAndDuplicateGround()
    {
        StartRace(MissionType.CROSS_THE_FINISH_LINE);
        var mesh = Get<MeshFilter>("Level/Rock").mesh;
        var v = mesh.vertices;
        // The rock's mesh takes the polygon collider's points as its vertices in the same order;
        // the index list is then grouped in threes into triangles.
        Assert.Equal(Get<PolygonCollider2D>("Level/Rock").points.Select(p => (Vector3)p), v);
        var triangles = mesh.triangles.Select((index, i) => (index, i)).GroupBy(x => x.i / 3, x => v[x.index]).Select(t => t.ToArray()).ToList();
        Assert.Equal(3, triangles.Count);
        // the concave notch stays out: the triangles cover the polygon's 7 m², all wound the same way
        float Cross(Vector3[] t) => (t[1].x - t[0].x) * (t[2].y - t[0].y) - (t[1].y - t[0].y) * (t[2].x - t[0].x);
        // Cross gives twice a triangle's signed area, so half its absolute values sum to the area,
        // and a single sign means a single winding.
        Assert.Equal(7f, triangles.Sum(t => Math.Abs(Cross(t)) / 2), 3);
        Assert.Single(triangles.Select(t => Math.Sign(Cross(t))).Distinct());

        var last = Find("Level/Ground5");
        var edge = last.GetComponent<EdgeCollider2D>();
        // The last segment's end is lifted to 0.7 first; the clone starts at x 480, links back to
        // this collider and takes 0.7 as its random height.
        edge.points = edge.points.Select((p, i) => i == edge.pointCount - 1 ? new Vector2(p.x, 0.7f) : p).ToArray();
        last.GetComponent<GroundSegmentDuplicator>().DuplicateSegment();
        var segment = Find("Level/GroundSegment(Clone)");
        Assert.Equal(new Vector3(480, 0), segment.transform.position);
        var duplicator = segment.GetComponent<GroundSegmentDuplicator>();
        Assert.Same(edge, duplicator.previousGroundCollider);
        Assert.Same(segment.GetComponent<EdgeCollider2D>(), duplicator.groundCollider);
        var terrain = segment.GetComponent<TerrainEditor2D>();
        Assert.Equal((0.1f, 1, 0.7f), (terrain.RndAmplitude, terrain.RndHillsCount, terrain.RndHeight));
        // Tree heights are rounded to 3 places before comparing.
        Assert.Equal(new[] { 0.8f, 0.8f, -0.92f }, segment.transform.Find("Trees").Cast<Transform>().Select(t => (float)Math.Round(t.position.y, 3)));
    }

    [Fact]
    public void J24_ScreenshotWritesAScreenSizedPng()
    {
        StartRace(MissionType.CROSS_THE_FINISH_LINE);
        Tap("HUD/Screenshot", 2);
        // By the PNG format, the 8-byte signature comes first, IHDR is the first chunk's type at
        // byte 12, and the big-endian width and height follow at bytes 16 and 20.
        byte[] png = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "screenshot.png"));
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, png.Take(8));
        Assert.Equal("IHDR", System.Text.Encoding.ASCII.GetString(png, 12, 4));
        int BigEndian(int at) => png[at] << 24 | png[at + 1] << 16 | png[at + 2] << 8 | png[at + 3];
        Assert.Equal((Screen.width, Screen.height), (BigEndian(16), BigEndian(20)));

        var texture = new Texture2D(2, 1);
        texture.SetPixel(1, 0, new Color(0, 0, 0, 0.5f));
        // FillInClear paints pixel (0, 0), which was never set, green and leaves the
        // half-transparent pixel as it was.
        Get<CreateTexture2D>("HUD/Screenshot/Shot").FillInClear(texture, Color.green);
        Assert.Equal(Color.green, texture.GetPixel(0, 0));
        Assert.Equal(new Color(0, 0, 0, 0.5f), texture.GetPixel(1, 0));
    }
}
