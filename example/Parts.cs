using System.Collections.Generic;
using Crossing.Effects;
using Crossing.Levels;
using Crossing.Levels.Goals;
using Crossing.Levels.Pedestrians;
using Crossing.Levels.Powerups;
using Crossing.Levels.Props;
using Crossing.Levels.Traffic;
using Crossing.Levels.Traffic.Abilities;
using Crossing.Levels.Traffic.Attachments;
using Crossing.Utility.Pools;
using FluffyUnderware.Curvy;
using PlayFab.ClientModels;
using RootMotion.FinalIK;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>Layers of the project's settings.</summary>
    public static class Layers
    {
        public const int Ground = 0, Zone = 2, Player = 8, Traffic = 9, Pedestrian = 10, Prop = 11;
        public static int Mask(params int[] layers) { int m = 0; foreach (var l in layers) m |= 1 << l; return m; }
    }

    /// <summary>
    /// The prefabs the scenes and pools use, with blank placeholder art: a box for a body.
    /// </summary>
    public static class Parts
    {
        public static readonly List<PlayerCar> PlayerCars = new List<PlayerCar>();
        public static readonly List<PlayerMenuCar> MenuCars = new List<PlayerMenuCar>();
        public static readonly List<Attachment> Hats = new List<Attachment>();
        public static SplineCar TrafficCar;
        public static PoliceCar PoliceCar;
        public static Pedestrian Pedestrian;
        public static Coin Coin;
        public static Fuel Fuel;
        public static Repair Wrench;
        public static Prop Bin;
        public static PassGoal Checkpoint;
        public static ParkGoal BusStop;
        public static PedestrianGoal Target;

        /// <summary>The hats the store sells: catalog id, name, price in coins.</summary>
        public static readonly (string Id, string Name, uint Price)[] HatItems =
        {
            ("hat_cone", "Traffic Cone", 10), ("hat_rocket", "Rocket Hat", 50), ("hat_crown", "Crown", 500),
            ("hat_burp", "Burp Hat", 20), ("hat_party", "Party Hat", 30), ("hat_friend", "Friend", 100)
        };

        public const string HatDescription = "A hat for your car.";

        public static void Build()
        {
            PlayerCars.Clear(); MenuCars.Clear(); Hats.Clear();
            foreach (var (name, description, speed) in new[] { ("Hatchback", "Small, quick, dented.", 140f), ("Van", "Slow, but it fits a band.", 110f) })
            {
                PlayerCars.Add(Car<PlayerCar>(name, description, speed));
                MenuCars.Add(Car<PlayerMenuCar>(name, description, speed));
            }
            Hats.Add(Hat<Attachment>(0).Ability<Bouncy>(a =>
            {
                a.Force = new Vector3(0f, 0f, 6000f);
                a.Lines = new[] { "Boing!" };
            }));
            Hats.Add(Hat<Attachment>(1).Ability<Fire>(a =>
            {
                // The rocket leaves the barrel well ahead of the car, clear of its bounds while it turns.
                a.Barrel = Engine.Prefab("Barrel", a.transform).transform;
                a.Barrel.localPosition = new Vector3(0f, -0.8f, 0f);
                a.Barrel.localRotation = Quaternion.Euler(0f, 180f, 0f);
                a.BarrelLength = 5f;
                a.Projectile = Rocket();
            }));
            Hats.Add(Hat<Attachment>(2).Ability<Shockwave>(a =>
            {
                a.ForceMultiplier = 20f;
                a.ForceRadius = 10f;
                a.ForceLayers = Layers.Mask(Layers.Traffic, Layers.Pedestrian, Layers.Prop);
                a.Lines = new[] { "Make way!" };
                a.EffectPrefab = Particle("Shockwave");
                a.EffectOffset = new Vector3(0f, -1f, 0f);
            }));
            Hats.Add(Hat<Attachment>(3).Ability<BurpHat>(a =>
            {
                a.Origin = Engine.Prefab("Mouth", a.transform).transform;
                a.Origin.localPosition = new Vector3(0f, 0.5f, 0f);
                a.Color = Color.green;
                a.Lines = new[] { "*BURP*", "Pardon me." };
            }));
            Hats.Add(Hat<Attachment>(4).Ability<ParticleHat>(a =>
            {
                a.Origin = Engine.Prefab("Top", a.transform).transform;
                a.Origin.localPosition = new Vector3(0f, 0.5f, 0f);
                a.Prefabs = new[] { Particle("Confetti") };
                a.DestroyTime = 3f;
            }));
            Hats.Add(Friend(Hat<FriendHat>(5)));
            TrafficCar = Traffic<SplineCar>("Sedan");
            PoliceCar = Traffic<PoliceCar>("Police");
            PoliceCar.MaxPlayerVisionDistance = 60f;
            PoliceCar.PlayerVisionBlockLayers = Layers.Mask(Layers.Prop);
            Pedestrian = Walker("Jogger");
            Coin = Pickup<Coin>("Coin");
            Coin.Score = 10;
            Coin.ScoreText = "Coin";
            Fuel = Pickup<Fuel>("Fuel");
            Fuel.Amount = 50f;
            Wrench = Pickup<Repair>("Wrench");
            Wrench.Amount = 30f;
            Bin = BinProp("Bin");
            Checkpoint = Goal<PassGoal>("Checkpoint", new Vector3(12f, 4f, 2f));
            Checkpoint.Text = "Pass the checkpoint";
            Checkpoint.Timed = true;
            BusStop = Goal<ParkGoal>("Bus Stop", new Vector3(6f, 4f, 6f));
            BusStop.Text = "Pick up the passengers";
            BusStop.ParkDuration = 1f;
            BusStop.SpeedLimit = 2f;
            BusStop.PedestrianRange = 8f;
            BusStop.PedestrianMask = Layers.Mask(Layers.Pedestrian);
            BusStop.PedestrianCompleteLines = new[] { "Thanks for the ride!" };
            BusStop.DeliveringLine = "Boarding...";
            Target = Goal<PedestrianGoal>("Target", new Vector3(2f, 4f, 2f));
            Target.Text = "Take out the mime";
            Target.Payload = Walker("Mime").transform;
            Target.Payload.SetParent(Target.transform, false);
        }

        public static GameObject Box(string name, Transform parent, Vector3 size, Vector3 position, bool trigger = false, bool asset = true)
        {
            var go = asset ? Engine.Prefab(name, parent) : new GameObject(name);
            if (!asset && parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = position;
            var box = go.AddComponent<BoxCollider>();
            box.size = size;
            box.isTrigger = trigger;
            return go;
        }

        static void Body(Transform parent, Vector3 position)
        {
            Engine.Prefab("Body", parent).transform.localPosition = position;
            parent.Find("Body").gameObject.AddComponent<MeshRenderer>();
        }

        /// <summary>A car: body, box collider, rigidbody, the car controller, zones and score.</summary>
        static T Car<T>(string name, string description, float speed) where T : Car
        {
            var go = Box(name, null, new Vector3(2f, 1.4f, 4f), Vector3.zero);
            go.layer = typeof(T) == typeof(PlayerCar) || typeof(T) == typeof(PlayerMenuCar) ? Layers.Player : Layers.Traffic;
            go.GetComponent<BoxCollider>().center = new Vector3(0f, 0.7f, 0f);
            var body = go.AddComponent<Rigidbody>();
            body.mass = 1200f;
            body.useGravity = false;
            Body(go.transform, new Vector3(0f, 0.7f, 0f));
            var controller = go.AddComponent<RCCCarControllerV2>();
            controller.maxspeed = speed;
            controller.COM = Engine.Prefab("COM", go.transform).transform;
            controller.COM.localPosition = new Vector3(0f, 0.5f, 0f);
            controller.chassis = go.transform.Find("Body").gameObject;
            go.AddComponent<LevelZoneRegisty>();
            var actor = go.AddComponent<ScoreEventActor>();
            actor.Name = name;
            actor.ScoreLayers = Layers.Mask(Layers.Player);
            actor.HitScore = 50;
            actor.HitScoreText = "Fender bender";
            actor.BreakScore = 200;
            actor.BreakScoreText = "Wreck";
            actor.MinHitScoreVelocity = 2f;
            var hat = Engine.Prefab("Hat Position", go.transform);
            hat.transform.localPosition = new Vector3(0f, 1.6f, 0f);
            hat.AddComponent<AttachmentPosition>().Slot = AttachmentSlot.Hat;

            var car = go.AddComponent<T>();
            car.Name = name;
            car.MaxFuel = car.Fuel = 100f;
            car.FuelConsumption = 1f;
            car.ExplodeDamageLimit = 100f;
            car.ExplodeRadius = 6f;
            car.ExplodeForce = 20000f;
            car.ExplodeDamage = 40f;
            car.MinSmokeDuration = 0.5f;
            car.MaxSmokeDuration = 1f;
            car.DespawnDuration = 3f;
            car.DamageLayers = Layers.Mask(Layers.Traffic, Layers.Prop, Layers.Player);
            car.HitEffectLayers = car.DamageLayers;
            car.AttachmentSlots = new[] { AttachmentSlot.Hat };
            car.SmokePrefabs = new[] { Particle("Smoke") };
            car.FirePrefabs = new[] { Particle("Fire") };
            car.DamagePrefabs = new[] { Particle("Dents") };
            car.DialogColor = Color.white;
            if (typeof(T) == typeof(PlayerCar))
            {
                var intro = go.AddComponent<Crossing.Levels.Dialogs.IntroDialog>();
                intro.MinSpeakTime = 1f;
                intro.MaxSpeakTime = 2f;
                intro.Lines = new[] { "Nice day for a drive." };
                intro.ExitLines = new[] { "Let's go!" };
            }
            car.HitLines = new[] { "Hey!", "My paint!" };
            var player = car as PlayerCar;
            if (player != null)
            {
                player.Description = description;
                player.GroundLayers = Layers.Mask(Layers.Ground);
                player.InAirGroundDistance = 2f;
                player.BlockLayers = Layers.Mask(Layers.Traffic, Layers.Prop);
                player.BlockDistance = 3f;
                player.Controllable = true;
                player.GasInterpolation = player.BrakeInterpolation = player.SteeringInterpolation = 10f;
                player.IdleDespawnTime = 20f;
                actor.Important = true;
                actor.AssistScore = 5;
            }
            return car;
        }

        static T Traffic<T>(string name) where T : SplineCar
        {
            var car = Car<T>(name, string.Empty, 60f);
            car.MaxFuel = 0f;
            car.DesiredSpeed = 30f;
            car.CrashDamage = 10f;
            car.StopOnCrash = true;
            car.MaxDistanceFromSpline = 8f;
            car.SplineLookAheadDistance = 4f;
            car.VisionLayers = Layers.Mask(Layers.Traffic, Layers.Player, Layers.Pedestrian);
            car.MaxBrakeTime = 1f;
            car.ExplodeScore = 300;
            car.ExplodeScoreText = "Kaboom";
            var actor = car.GetComponent<ScoreEventActor>();
            actor.BreakOnHit = false;
            actor.ChaosScore = 0.1f;
            actor.ChaosBreakScore = 0.2f;
            return car;
        }

        /// <summary>A hat of HatItems: a body on a joint to the car.</summary>
        static T Hat<T>(int item) where T : Attachment
        {
            var (id, name, _) = HatItems[item];
            var go = Box(name, null, new Vector3(0.6f, 0.6f, 0.6f), Vector3.zero);
            go.layer = Layers.Player;
            Body(go.transform, Vector3.zero);
            var body = go.AddComponent<Rigidbody>();
            body.mass = 5f;
            body.useGravity = false;
            body.drag = 1f;
            go.AddComponent<FixedJoint>().breakForce = 200000f;
            var hat = go.AddComponent<T>();
            hat.Slot = AttachmentSlot.Hat;
            hat.Name = name;
            hat.Description = HatDescription;
            hat.StoreItemId = id;
            return hat;
        }

        /// <summary>A friend who rides on the hat, held by a joint; only traffic can knock him off.</summary>
        static FriendHat Friend(FriendHat hat)
        {
            var friend = Walker("Rider");
            friend.transform.SetParent(hat.transform, false);
            friend.transform.localPosition = new Vector3(0f, 0.3f, 0f);
            friend.KillLayers = Layers.Mask(Layers.Traffic);
            friend.IdleLines = new[] { "Wheee!", "Faster!" };
            var joint = friend.transform.Find("Hips").gameObject.AddComponent<FixedJoint>();
            joint.connectedBody = hat.GetComponent<Rigidbody>();
            hat.PedestrianJoint = joint;
            return hat;
        }

        /// <summary>Gives the hat its ability, ready every two seconds.</summary>
        static Attachment Ability<T>(this Attachment hat, System.Action<T> setup) where T : Ability
        {
            var ability = hat.gameObject.AddComponent<T>();
            ability.Cooldown = 2f;
            setup(ability);
            return hat;
        }

        /// <summary>A rocket that explodes on whatever it hits.</summary>
        static GameObject Rocket()
        {
            var go = Engine.Prefab("Rocket");
            go.AddComponent<SphereCollider>().radius = 0.2f;
            go.AddComponent<Rigidbody>().useGravity = false;
            var rocket = go.AddComponent<Projectile>();
            rocket.StartingVelocity = 80f;
            rocket.ExplosionRadius = 6f;
            rocket.ExplosionForce = 20000f;
            rocket.ExplosionDamage = 60f;
            return go;
        }

        /// <summary>A pedestrian: a trigger around a ragdoll of one bone, head and arm.</summary>
        static Pedestrian Walker(string name)
        {
            var go = Engine.Prefab(name);
            go.layer = Layers.Pedestrian;
            var sphere = go.AddComponent<SphereCollider>();
            sphere.isTrigger = true;
            sphere.radius = 1.2f;
            sphere.center = new Vector3(0f, 1f, 0f);
            var bone = Box("Hips", go.transform, new Vector3(0.5f, 1.8f, 0.5f), new Vector3(0f, 0.9f, 0f));
            bone.layer = Layers.Pedestrian;
            bone.AddComponent<Rigidbody>().useGravity = false;
            bone.AddComponent<PedestrianRigidbody>();
            bone.AddComponent<SkinnedMeshRenderer>();
            Engine.Prefab("Head", bone.transform).transform.localPosition = new Vector3(0f, 0.8f, 0f);
            var arm = Engine.Prefab("LowerArm_Right", bone.transform);
            arm.AddComponent<Rigidbody>().useGravity = false;
            Engine.Prefab("Hand_Right", arm.transform);
            go.AddComponent<Animator>();
            go.AddComponent<AudioSource>();
            go.AddComponent<RagdollUtility>();
            go.AddComponent<LevelZoneRegisty>();
            var actor = go.AddComponent<ScoreEventActor>();
            actor.Name = name;
            actor.ScoreLayers = Layers.Mask(Layers.Player);
            actor.HitScoreText = "Hit and run";
            actor.MinHitScoreVelocity = 2f;
            actor.ChaosScore = 0.15f;
            var balloon = Engine.Prefab("Balloon");
            balloon.AddComponent<Rigidbody>().useGravity = false;
            balloon.AddComponent<SpringJoint>();
            var walker = go.AddComponent<Pedestrian>();
            walker.Name = name;
            walker.KillLayers = walker.EffectLayers = Layers.Mask(Layers.Player, Layers.Traffic);
            walker.GhostLayer = "Ignore Raycast";
            walker.BallonPrefab = balloon;
            walker.DieScore = 100;
            walker.DieScoreText = "Jaywalker";
            walker.WantedLevelOnKill = 1f;
            walker.DieDelay = 1f;
            walker.DissapearDelay = 3f;
            walker.Speaks = true;
            walker.IdleLines = new[] { "Nice weather.", "Where's my bus?" };
            walker.CarEnterLines = new[] { "Drive!" };
            walker.CarIdleLines = new[] { "Are we there yet?" };
            walker.CarPedestrianCollisionLines = new[] { "Watch the pedestrians!" };
            walker.CarCarCollisionLines = new[] { "My neck!" };
            walker.DieLines = new[] { "Ouch!" };
            walker.IdleSpeakMinTime = 2f;
            walker.IdleSpeakMaxTime = 5f;
            walker.DialogColor = Color.white;
            return walker;
        }

        static T Pickup<T>(string name) where T : Powerup
        {
            var go = Box(name, null, new Vector3(1.5f, 1.5f, 1.5f), Vector3.zero, true);
            go.layer = Layers.Zone;
            Body(go.transform, Vector3.zero);
            var pickup = go.AddComponent<T>();
            pickup.Name = name;
            pickup.SpawnChance = 1f;
            return pickup;
        }

        static Prop BinProp(string name)
        {
            var go = Box(name, null, new Vector3(0.8f, 1.2f, 0.8f), new Vector3(0f, 0.6f, 0f));
            go.layer = Layers.Prop;
            Body(go.transform, Vector3.zero);
            var body = go.AddComponent<Rigidbody>();
            body.useGravity = false;
            body.isKinematic = true;
            var actor = go.AddComponent<ScoreEventActor>();
            actor.Name = name;
            actor.ScoreLayers = Layers.Mask(Layers.Player);
            actor.HitScore = 20;
            actor.HitScoreText = "Litterbug";
            actor.ChaosScore = 0.05f;
            actor.ChaosBreakScore = 0.1f;
            var prop = go.AddComponent<Prop>();
            prop.Name = name;
            prop.HitLayers = Layers.Mask(Layers.Player, Layers.Traffic);
            prop.DisappearTime = 3f;
            return prop;
        }

        /// <summary>A goal: its trigger area, title, score, coins and time.</summary>
        static T Goal<T>(string name, Vector3 size) where T : Goal
        {
            var go = Box(name, null, size, new Vector3(0f, size.y / 2f, 0f), true);
            go.layer = Layers.Zone;
            var goal = go.AddComponent<T>();
            goal.Name = name;
            goal.TitleLine = name;
            goal.Score = 250;
            goal.ScoreText = name;
            goal.Coins = 5;
            goal.MinTimeToComplete = 20;
            goal.MaxTimeToComplete = 30;
            return goal;
        }

        /// <summary>The catalog the title sells on the server.</summary>
        public static List<CatalogItem> Catalog()
        {
            var items = new List<CatalogItem>();
            foreach (var item in HatItems)
                items.Add(new CatalogItem
                {
                    ItemId = item.Id, ItemClass = "hat", DisplayName = item.Name, Description = HatDescription,
                    VirtualCurrencyPrices = new Dictionary<string, uint> { { "CO", item.Price } }
                });
            return items;
        }

        /// <summary>A straight spline along the road, for traffic to follow.</summary>
        public static CurvySpline Spline(Transform parent, float x, float length)
        {
            var spline = Engine.Prefab("Spline", parent).AddComponent<CurvySpline>();
            spline.transform.localPosition = new Vector3(x, 0f, 0f);
            for (int i = 0; i <= 4; i++)
            {
                var point = Engine.Prefab("CP" + i, spline.transform);
                point.transform.localPosition = new Vector3(0f, 0f, length * i / 4f);
                point.AddComponent<CurvySplineSegment>();
            }
            return spline;
        }

        /// <summary>A particle effect; blank here.</summary>
        public static GameObject Particle(string name)
        {
            var go = Engine.Prefab(name);
            go.AddComponent<ParticlePooledObject>();
            return go;
        }

        /// <summary>UI effects: score pop-up, speech bubbles and goal labels, each a text on a graphic.</summary>
        public static T Effect<T>(string name) where T : Component
        {
            var go = Ui.Node(name, null, true);
            go.AddComponent<Image>();
            Ui.Label(go.transform, true, string.Empty, "Text");
            return go.AddComponent<T>();
        }
    }
}
