/*
 * Builds the body that the garage and play vehicles share, from per-vehicle arrays indexed like
 * VehicleNames. Mass, prices and upgrade values grow with the index, and a strength factor of 1,
 * 1.25 or 1.5 scales torque, speed and rotation force.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// The vehicles as a level designer sets them: names, ids, prices, upgrade tables and stat ranges. The
/// garage shows a body of each; the play scene drives a prefab built on the same body.
/// </summary>
public static partial class Scenes
{
    public static readonly string[] VehicleNames = { "PICKUP", "JEEP", "MONSTER" };
    public static readonly string[] VehicleIds = { "vehicle_pickup", "vehicle_jeep", "vehicle_monster" };
    /// <summary>
    /// The jeep costs coins and the monster gems; the pickup costs neither and is the only one
    /// unlocked.
    /// </summary>
    static readonly int[] VehicleCoinCosts = { 0, 12500, 0 };
    static readonly int[] VehicleGemCosts = { 0, 0, 150 };

    /// <summary>
    /// A vehicle body: meta, upgrade tables, motion and fuel controllers and two wheels on wheel joints.
    /// Each upgrade table has one entry a level of the level's range (engine 0-8, gearbox 0-6,
    /// handling 0-4, tires 0-3, fuel 0-10).
    /// </summary>
    static GameObject VehicleBody(int index, Transform parent = null)
    {
        var body = Obj(VehicleNames[index], parent);
        // Mass is 10, 15 or 20; PlayVehicle reads it to set boost force.
        var rb = Add<Rigidbody2D>(body, r => r.mass = 10f + 5f * index);
        Add<VehicleMeta>(body, m =>
        {
            m.vehicleName = VehicleNames[index];
            m.nonChangeableID = VehicleIds[index];
            m.coinCost = VehicleCoinCosts[index];
            m.gemCost = VehicleGemCosts[index];
            m.isUnlocked = index == 0;
        });
        float strength = 1f + 0.25f * index;
        Add<VehicleUpgrades>(body, u =>
        {
            // Torque at level l is (200 + 40 l) × strength, so the jeep's level 3 gives 320 × 1.25
            // = 400.
            u.upgrades = new VehicleUpgrades.Upgrades
            {
                engineUpgrades = Enumerable.Range(0, 9).Select(l => new VehicleUpgrades.EngineUpgrades { cost = Cost(l, 400, index), torque = (200 + 40 * l) * strength }).ToArray(),
                gearboxUpgrades = Enumerable.Range(0, 7).Select(l => new VehicleUpgrades.GearboxUpgrades { cost = Cost(l, 350, index), speed = (1000 + 150 * l) * strength }).ToArray(),
                handlingUpgrades = Enumerable.Range(0, 5).Select(l => new VehicleUpgrades.HandlingUpgrades { cost = Cost(l, 300, index), rotationForce = (20 + 5 * l) * strength }).ToArray(),
                tireUpgrades = Enumerable.Range(0, 4).Select(l => new VehicleUpgrades.TireUpgrades { cost = Cost(l, 500, index), friction = 0.6f + 0.1f * l }).ToArray(),
                fuelUpgrades = Enumerable.Range(0, 11).Select(l => new VehicleUpgrades.FuelUpgrades { cost = Cost(l, 250, index), duration = 40 + 5 * l }).ToArray(),
            };
            // The stat ranges widen with the index; index / 2f gives engine maxima of 8, 8.5 and
            // 9.
            u.stats = new VehicleUpgrades.UpgradeStats
            {
                engineStat = Stat(2 + index, 8 + index / 2f),
                gearboxStat = Stat(2 + index, 7 + index),
                handlingStat = Stat(3, 6 + index),
                tireStat = Stat(2, 5 + index),
                fuelStat = Stat(3 + index, 9),
            };
            u.upgradesMeta = new VehicleUpgrades.UpgradesMeta { enginePriceFactor = 1, gearboxPriceFactor = 1, handlingPriceFactor = 1, tirePriceFactor = 1, fuelPriceFactor = 1 };
        });
        var motion = Add<VehicleMotionController>(body, m => { m.maxReverseSpeed = 600; m.neutralTorque = 20; });
        // The child is named "Low Fuel Sound"; PlayVehicle finds and renames it by that name.
        Add<VehicleFuelController>(body, f => f.lowFuelSource = Add<AudioSource>(Obj("Low Fuel Sound", body.transform), s => s.clip = Clip("low fuel", 1.5f)));
        // A single material shared by both wheels, with friction 0.6, equal to tire level 0.
        var tireMaterial = new PhysicsMaterial2D { name = "Tire", friction = 0.6f };
        // Puts a wheel on the Vehicle layer at (x, -0.6) and joins it with a joint on the body
        // anchored at that same point.
        WheelJoint2D Wheel(string name, float x)
        {
            var wheel = Obj(name, body.transform, null, "Vehicle");
            wheel.transform.localPosition = new Vector3(x, -0.6f);
            var wheelBody = Add<Rigidbody2D>(wheel, r => r.mass = 1f);
            Add<CircleCollider2D>(wheel, c => { c.radius = 0.45f; c.sharedMaterial = tireMaterial; });
            return Add<WheelJoint2D>(body, j => { j.connectedBody = wheelBody; j.anchor = new Vector2(x, -0.6f); });
        }
        // PlayVehicle looks these wheels up by these names.
        motion.rearWheelJoint = Wheel("Rear Wheel", -1.1f);
        motion.frontWheelJoint = Wheel("Front Wheel", 1.1f);
        return body;
    }

    /// <summary>
    /// Level 0 is free; otherwise base × level × (vehicle + 1), so the jeep's level 3 engine costs
    /// 400 × 3 × 2 = 2400.
    /// </summary>
    static int Cost(int level, int basePrice, int vehicle) => level == 0 ? 0 : basePrice * level * (vehicle + 1);

    static VehicleUpgrades.Stat Stat(float min, float max) => new VehicleUpgrades.Stat { minLevel = min, maxLevel = max };
}
