/*
 * Builds the example's scenes from code. Register gives Engine.RegisterScene one builder for the
 * menu and one for each entry of Levels. Every builder starts from LevelRoot, which creates the
 * Level object and looks up its info in LevelParent by scene name. BuildMenu lays out the car
 * showroom. BuildLevel adds score-keeping components, the player spawn, an InfiniteLevelGenerator
 * fed with a single road section from Module, traffic and police controllers, trigger areas,
 * camera positions and the intro path. Module, Zone and Placeholder make prefab pieces parented
 * under the section. Levels[0] is compared by reference to choose the Downtown-only parts.
 */
using System.Collections.Generic;
using Crossing;
using Crossing.Cameras;
using Crossing.Levels;
using Crossing.Levels.Dialogs;
using Crossing.Levels.Pedestrians;
using Crossing.Levels.Generators;
using Crossing.Levels.Goals;
using Crossing.Levels.Traffic;
using Crossing.Services;
using Crossing.Utility.Pools;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The builders of the menu scene and the level scenes, with blank placeholder art.
    /// </summary>
    public static class Scenes
    {
        public const string Menu = "Menu";
        /// <summary>
        /// Ground, zones, spline and end marker are all sized from this value, so each piece spans
        /// local z 0 to 40. For example, the ground is 40 long and centred at z 20.
        /// </summary>
        public const float ModuleLength = 40f;

        /// <summary>
        /// The order matters: Module and BuildLevel test info == Levels[0] to give Downtown its
        /// checkpoints and story characters. Every other entry gets the docks' goals.
        /// </summary>
        public static readonly List<LevelInfo> Levels = new List<LevelInfo>
        {
            new LevelInfo { SceneName = "Downtown", LevelName = "Downtown", LevelDescription = "Rush hour. Everyone is late.", ScoreLeaderboard = LeaderboardName.Score },
            new LevelInfo { SceneName = "Docks", LevelName = "Docks", LevelDescription = "Cranes, crates and nowhere to park.", ScoreLeaderboard = LeaderboardName.Score }
        };

        public static void Register()
        {
            Engine.RegisterScene(Menu, BuildMenu);
            foreach (var level in Levels)
            {
                var info = level;
                // Each lambda captures its own info, so each registered scene name builds its own
                // level.
                Engine.RegisterScene(info.SceneName, () => BuildLevel(info));
            }
        }

        static Level LevelRoot(string sceneName)
        {
            var parent = LevelParent.Instance;
            var level = new GameObject(sceneName).AddComponent<Level>();
            // A scene name that matches none of LevelParent's levels falls back to the menu's
            // info.
            level.Info = parent.Levels.Find(l => l.Instance.SceneName == sceneName) ?? parent.MenuLevel;
            return level;
        }

        /// <summary>The showroom: every car in a row, the spot where the chosen one is shown, and a
        /// camera position looking at each car.</summary>
        static void BuildMenu()
        {
            var level = LevelRoot(Menu);
            // Centred at y -0.5 with a height of 1, so the floor's top face is at y 0.
            Parts.Box("Floor", level.transform, new Vector3(60f, 1f, 60f), new Vector3(0f, -0.5f, 0f), false, false);
            new GameObject("Player Spawn").AddComponent<PlayerMenuSpawn>().transform.SetParent(level.transform, false);
            for (int i = 0; i < Parts.MenuCars.Count; i++)
            {
                // Cars are lined up 5 apart along x, at -8, -13, -18 and so on, all at z 10.
                var car = Object.Instantiate(Parts.MenuCars[i], new Vector3(-8f - 5f * i, 0f, 10f), Quaternion.identity, level.transform);
                // Instantiate names the copy with a "(Clone)" suffix; this restores the prefab's
                // name.
                car.name = Parts.MenuCars[i].name;
                var position = new GameObject(car.Name).AddComponent<CameraPosition>();
                position.transform.SetParent(level.transform, false);
                // Every showroom camera position gets this same spot. LookRotation(-position)
                // turns it toward the world origin, so the positions differ only in Name and
                // Index.
                position.transform.position = new Vector3(4f, 2f, -6f);
                position.transform.rotation = Quaternion.LookRotation(-position.transform.position);
                position.Name = car.Name;
                position.FixedPosition = position.FixedRotation = true;
                // Indices run 20, 21 and so on, clear of the level's camera positions at 10 to 13
                // and 14 plus the group's value.
                position.Index = 20 + i;
            }
        }

        /// <summary>A zone: a trigger box; one that moves with the camera has a kinematic body.</summary>
        public static void Zone(Transform parent, bool asset, LevelZone.ZoneType type, Vector3 size, Vector3 center, bool moving = false)
        {
            // The object is named after the type, e.g. "Bounds Zone". The collider's size and
            // center are set on the next lines.
            var go = Parts.Box(type + " Zone", parent, Vector3.one, Vector3.zero, true, asset);
            var box = go.GetComponent<BoxCollider>();
            box.size = size;
            box.center = center;
            go.layer = Layers.Zone;
            // The call in Module leaves moving false, so its zones get no body.
            if (moving) go.AddComponent<Rigidbody>().isKinematic = true;
            go.AddComponent<LevelZone>().Type = type;
        }

        /// <summary>One straight road section: ground, the zones of the section, a spline for
        /// traffic, spawners, and placeholders for a pedestrian, pick-ups, a prop and a goal.</summary>
        static InfiniteLevelModule Module(LevelInfo info)
        {
            var module = Engine.Prefab("Road").AddComponent<InfiniteLevelModule>();
            var t = module.transform;
            // 14 wide with its top at y 0, running from z 0 to ModuleLength. A MeshRenderer is
            // added to the returned object.
            Parts.Box("Ground", t, new Vector3(14f, 1f, ModuleLength), new Vector3(0f, -0.5f, ModuleLength / 2f))
                .AddComponent<MeshRenderer>();
            module.EndMarker = Engine.Prefab("End", t).transform;
            module.EndMarker.localPosition = new Vector3(0f, 0f, ModuleLength);
            foreach (var type in new[] { LevelZone.ZoneType.Bounds, LevelZone.ZoneType.Camera })
                Zone(t, true, type, new Vector3(14f, 10f, ModuleLength), new Vector3(0f, 5f, ModuleLength / 2f));
            // The 3 is the same x offset the traffic spawner gets below.
            Parts.Spline(t, 3f, ModuleLength).gameObject.AddComponent<TrafficSpline>();

            var traffic = Engine.Prefab("Traffic Spawner", t).AddComponent<TrafficSpawner>();
            // Three quarters along the section: 0.75 × 40 puts the spawner at z 30, 3 to the side.
            traffic.transform.localPosition = new Vector3(3f, 0f, ModuleLength * 0.75f);
            traffic.Spawning = true;
            traffic.Prefabs = new[] { Parts.TrafficCar.gameObject };
            traffic.MinSpawnTime = 4f;
            traffic.MaxSpawnTime = 8f;
            traffic.SpawnBlockRange = 8f;
            traffic.SpawnBlockCount = 2;
            // Equal minimum and maximum ratios leave no range between them.
            traffic.StartingSpeedMinRatio = traffic.StartingSpeedMaxRatio = 0.2f;
            traffic.DesiredSpeed = 30f;

            var police = Engine.Prefab("Police Spawner", t).AddComponent<PoliceSpawner>();
            // On the other side at x -3, near the section's start at z 2, spawning from behind.
            police.transform.localPosition = new Vector3(-3f, 0f, 2f);
            police.Prefabs = new[] { Parts.PoliceCar.gameObject };
            police.Type = PoliceSpawner.PoliceSpawnerType.Back;
            police.MinDelay = 5f;
            police.MinStartingSpeed = police.MaxStartingSpeed = 10f;
            police.BlockLayers = Layers.Mask(Layers.Traffic, Layers.Player);

            // Each placeholder is named after the pooled object it stands for and sits at a fixed
            // spot within the 40-long section.
            Placeholder<PedestrianPlaceholder>(t, Parts.Pedestrian.Name, new Vector3(-1f, 0f, 20f));
            Placeholder<PowerupPlaceholder>(t, Parts.Coin.Name, new Vector3(0f, 0.75f, 12f));
            Placeholder<PowerupPlaceholder>(t, Parts.Fuel.Name, new Vector3(2f, 0.75f, 30f));
            Placeholder<PowerupPlaceholder>(t, Parts.Wrench.Name, new Vector3(-2f, 0.75f, 6f));
            Placeholder<PropPlaceholder>(t, Parts.Bin.Name, new Vector3(-5f, 0f, 25f));
            // Downtown has checkpoints; the docks have a bus stop or a target in each section.
            if (info == Levels[0])
                module.GoalPlaceholders.Add(Placeholder<GoalPlaceholder>(t, Parts.Checkpoint.Name, new Vector3(0f, 0f, 38f)));
            else
            {
                // The docks get two goal placeholders in every section; Downtown gets one
                // checkpoint near the section's end at z 38.
                module.GoalPlaceholders.Add(Placeholder<GoalPlaceholder>(t, Parts.BusStop.Name, new Vector3(-4f, 0f, 20f)));
                // The target stands in the player's lane, out of the traffic's.
                module.GoalPlaceholders.Add(Placeholder<GoalPlaceholder>(t, Parts.Target.Name, new Vector3(-1f, 0f, 30f)));
            }
            return module;
        }

        static T Placeholder<T>(Transform module, string name, Vector3 position) where T : PooledObjectPlaceholder
        {
            // Built as a prefab under the section. Name holds the pooled object's name, which the
            // callers take from Parts.
            var placeholder = Engine.Prefab(name + " Placeholder", module).AddComponent<T>();
            placeholder.transform.localPosition = position;
            placeholder.Name = name;
            return placeholder;
        }

        /// <summary>A level: its info, score-keeping parts, the player's spawn, the road generator
        /// with its pools, traffic and police, an area that ends the run, a slow-motion zone and
        /// the intro's camera path.</summary>
        static void BuildLevel(LevelInfo info)
        {
            var level = LevelRoot(info.SceneName);
            var root = level.transform;
            // Both the starting and the current time are 60.
            var timer = level.gameObject.AddComponent<LevelTimer>();
            timer.StartingTime = 60f;
            timer.CurrentTime = 60f;
            level.gameObject.AddComponent<LevelStats>();
            level.gameObject.AddComponent<LevelGoals>();
            level.gameObject.AddComponent<LevelZoneCache>();

            var spawn = new GameObject("Player Spawn").AddComponent<PlayerSpawn>();
            spawn.transform.SetParent(root, false);
            // The spawn is 5 into the first section and 0.05 above the ground's top face.
            spawn.transform.localPosition = new Vector3(0f, 0.05f, 5f);
            spawn.Delay = 0.2f;
            spawn.ControllableDelay = 0.5f;
            spawn.StartingImpulse = 6000f;
            spawn.UpOffset = 0f;

            var generator = new GameObject("Generator").AddComponent<InfiniteLevelGenerator>();
            generator.transform.SetParent(root, false);
            // One part holding one section built for this level, with RepeatAnchor set.
            generator.Parts.Add(new InfiniteLevelSingleModulePart { Module = Module(info), RepeatAnchor = true });
            generator.SpawnAhead = 3;
            generator.DespawnModulesBehind = 2;
            generator.DespawnZonesBehind = 1;
            // These parents are created at the scene root and moved under the level by the loop
            // below.
            generator.ModuleParent = new GameObject("Modules").transform;
            generator.TrafficParent = new GameObject("Traffic").transform;
            generator.PoliceParent = new GameObject("Police").transform;
            foreach (var parent in new[] { generator.ModuleParent, generator.TrafficParent, generator.PoliceParent })
                parent.SetParent(root, false);
            generator.gameObject.AddComponent<InfiniteModulePoolManager>();

            var traffic = new GameObject("Traffic Controller").AddComponent<TrafficController>();
            traffic.transform.SetParent(root, false);
            traffic.SpawnLimit = 6;
            var police = new GameObject("Police Controller").AddComponent<PoliceController>();
            police.transform.SetParent(root, false);
            police.MaxBustedDistance = 8f;
            police.BustedSpeedPerCar = 0.5f;
            police.BustedReturnSpeed = -0.2f;
            police.BustedPlayerMaxSpeed = 10f;
            for (int i = 0; i < 3; i++)
                police.WantedStars.Add(new PoliceController.WantedStar { Level = 1f + i * 2f, MaxBackPolice = i + 1, Score = 100 * (i + 1), ScoreText = (i + 1) + " star" });

            // With width 40 centred at x 28, the box spans x 8 to 48, just past the ground's x -7
            // to 7. Its 100000 length is centred at z 0.
            var water = Parts.Box("Harbour", root, new Vector3(40f, 10f, 100000f), new Vector3(28f, 0f, 0f), true, false);
            water.layer = Layers.Zone;
            water.AddComponent<GameOverArea>().Reason = "Swimming";
            // A 2-deep box across the 14-wide road at z 100. Only objects on the player layer
            // trigger it.
            var slowmo = Parts.Box("Jump", root, new Vector3(14f, 6f, 2f), new Vector3(0f, 3f, 100f), true, false);
            slowmo.layer = Layers.Zone;
            var zone = slowmo.AddComponent<SlowmoZone>();
            zone.TriggerLayers = Layers.Mask(Layers.Player);
            zone.Timescale = 0.3f;
            zone.Duration = 1f;

            // Camera positions following the player car, in game by default.
            var groups = new[]
            {
                CameraPosition.CameraPositionGroup.CarIngame, CameraPosition.CameraPositionGroup.CarSlomo,
                CameraPosition.CameraPositionGroup.CarPaused, CameraPosition.CameraPositionGroup.CarDead
            };
            // i=0 is CarIngame at offset (0, 3, -8); each next group sits 1 higher and 2 further
            // back, up to CarDead at (0, 6, -14). Indices run 10 to 13.
            for (int i = 0; i < groups.Length; i++)
            {
                var position = new GameObject(groups[i].ToString()).AddComponent<CameraPosition>();
                position.transform.SetParent(root, false);
                position.Name = groups[i].ToString();
                position.Group = groups[i];
                // Only CarIngame, the first group, is the default.
                position.Default = i == 0;
                position.RelativeOffset = new Vector3(0f, 3f + i, -8f - 2f * i);
                position.RelativeLookAtOffset = new Vector3(0f, 1f, 2f);
                position.MoveInterpolation = position.LookInterpolation = 0.05f;
                position.Index = 10 + i;
            }
            // Looking at a dead pedestrian near the car, in slow motion and at the end.
            foreach (var group in new[] { CameraPosition.CameraPositionGroup.CarSlomo, CameraPosition.CameraPositionGroup.CarDead })
            {
                var position = new GameObject("Pedestrian " + group).AddComponent<PedestrianCameraPosition>();
                position.transform.SetParent(root, false);
                // Copies the object's name, e.g. "Pedestrian CarSlomo".
                position.Name = position.name;
                position.Group = group;
                position.MaxRadius = 30f;
                position.MaxDistanceFromTarget = 15f;
                position.PedestrianMask = Layers.Mask(Layers.Pedestrian);
                position.RelativeOffset = new Vector3(4f, 3f, -6f);
                position.MoveInterpolation = position.LookInterpolation = 0.05f;
                // The index depends on the enum's numeric value for each group.
                position.Index = 14 + (int)group;
            }

            if (info == Levels[0])
            {
                // A hitchhiker who gets in when the level starts, and his boss.
                var story = new GameObject("Uncle Bing").AddComponent<UncleBing>();
                story.transform.SetParent(root, false);
                // Guy and Boss are both copies of Parts.Pedestrian under the level root, at (3, 0,
                // 8) and (-3, 0, 12).
                story.Guy = Object.Instantiate(Parts.Pedestrian, new Vector3(3f, 0f, 8f), Quaternion.identity, root);
                story.Guy.name = "Bing";
                var talk = story.Guy.gameObject.AddComponent<ScriptedDialog>();
                // One line shown for 1 after a delay of 2, repeated because Loops is set.
                talk.Lines.Add(new ScriptedDialog.ScriptedDialogLine { Line = "Hey, give me a lift!", Duration = 1f, Delay = 2f });
                talk.Loops = true;
                story.Boss = Object.Instantiate(Parts.Pedestrian, new Vector3(-3f, 0f, 12f), Quaternion.identity, root);
                story.Boss.name = "Boss";
            }

            var intro = new GameObject("Intro").AddComponent<CameraIntro>();
            intro.transform.SetParent(root, false);
            intro.AutoFinish = true;
            for (int i = 0; i < 2; i++)
            {
                var waypoint = new GameObject("Waypoint " + i).AddComponent<CameraIntroWaypoint>();
                waypoint.transform.SetParent(intro.transform, false);
                // Waypoint 0 is at (10, 8, 30) and waypoint 1 at (-10, 8, 30). Both look at (0, 0,
                // 5), beside the player spawn's spot, since the level root is created at the
                // origin.
                waypoint.transform.position = new Vector3(10f - 20f * i, 8f, 30f);
                waypoint.transform.rotation = Quaternion.LookRotation(new Vector3(0f, 0f, 5f) - waypoint.transform.position);
                waypoint.Time = 1.5f;
            }
        }
    }
}
