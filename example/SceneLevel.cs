// The level: the chunk prefabs ChunksManager loads by their Resources paths (ground pickup markers, destructible
// props, scenery), the pickup prefabs, and the game scene's pickup, destruction and debug objects.
using System.Collections.Generic;
using System.Reflection;
using Alrenix.Baseball;
using DailyChallenges;
using UnityEngine;

namespace Alrenix.Example
{
    public static partial class Scenes
    {
        // Prefabs: the pickups the balance tables list, the ground pickup marker, a smashed prop's explosion.
        static GameObject[] groundPickups, airPickups;
        static GameObject groundMarker, explosionPrefab;

        static void RegisterLevelAssets()
        {
            // Air pickups (placed along the predicted flight) and ground pickups (spawned at the chunks' markers).
            airPickups = new[] { PickupPrefab("Gem", PickupItem.PickupType.HardCurrency, true), PickupPrefab("Coin", PickupItem.PickupType.SoftCurrency, true) };
            groundPickups = new[]
            {
                PickupPrefab("Gem", PickupItem.PickupType.HardCurrency, false), PickupPrefab("Coin", PickupItem.PickupType.SoftCurrency, false),
                PickupPrefab("Bouncer", PickupItem.PickupType.Bouncer, false)
            };
            groundMarker = Kit.Prefab("GroundPickupMarker");
            groundMarker.AddComponent<MeshRenderer>();
            groundMarker.AddComponent<GroundPickup>();

            // What a smashed prop leaves: the mesh exploder and the slide tuning MoveExplodingObject copies.
            explosionPrefab = Kit.Prefab("Explosion");
            explosionPrefab.AddComponent<MeshFilter>();
            explosionPrefab.AddComponent<MeshRenderer>();
            explosionPrefab.AddComponent<MeshExploder>();
            var slide = explosionPrefab.AddComponent<MoveExplodingObject>();
            slide.velocityPercentage = 0.5f;
            slide.drag = 2f;

            // The chunks named in BalanceSettings.json (chunksProperties.Chunks / ImprovedChunks), 100 long each.
            for (int i = 0; i < 3; i++)
            {
                EngineHost.RegisterPrefab("Chunks/Chunk_0" + (i + 1), Chunk("Chunk_0" + (i + 1), i, false));
                EngineHost.RegisterPrefab("Chunks/ImprovedChunk_0" + (i + 1), Chunk("ImprovedChunk_0" + (i + 1), i, true));
            }
        }

        static void BuildLevel(GameRefs refs)
        {
            // The balance tables (on scene 1's kept Managers object) list the pickup prefabs.
            foreach (BalanceSettings balance in Object.FindObjectsOfType<BalanceSettings>())
                foreach (BalanceSettings.BalanceVersionHolder version in balance.versions)
                {
                    version.data.pickupProperties.GroundPickups = groundPickups;
                    version.data.pickupProperties.AirPickups = airPickups;
                }

            // Pickups: the upgrade levels (first, so their Start seeds the saved levels the manager's Start reads),
            // the manager with its holders, the shared pickup particles.
            Kit.Make<PickupUpgradeManager>("PickupUpgradeManager", refs.World);
            var pickups = Kit.Make<PickupManager>("Pickups", refs.World);
            pickups.GroundPrefab = groundMarker;
            pickups.AirPrefab = airPickups[0];
            pickups.GroundHolder = Kit.Go("GroundPickups", pickups.transform).transform;
            pickups.AirHolder = Kit.Go("AirPickups", pickups.transform).transform;
            var particles = Kit.Make<PickupParticleController>("PickupParticles", refs.World);
            particles.passiveParticles = Particles("PassiveParticles", particles.transform, false);
            Kit.Set(particles, "hardCurrencyPickupParticles", Particles("GemParticles", particles.transform, true));
            Kit.Set(particles, "softCurrencyParticles", Particles("CoinParticles", particles.transform, true));
            Kit.Set(particles, "bouncerParticles", Particles("BouncerParticles", particles.transform, true));
            Kit.Set(particles, "particleDestroyer", Kit.Go("ParticleDestroyer", particles.transform).transform);

            // Destruction: smashes burning-ball hits, spawns the explosion and its particles.
            var destruction = Kit.Make<DestructionManager>("Destruction", refs.World);
            Kit.Set(destruction, "explosionPrefab", explosionPrefab);
            Kit.Set(destruction, "explosionParticles", Particles("ExplosionParticles", destruction.transform, true));

            // Horizon scenery that keeps its distance from the ball.
            var horizon = Kit.Make<FollowBallPosition>("Horizon", refs.World);
            horizon.followZ = true;
            horizon.transform.localPosition = new Vector3(0f, 0f, 600f);
            Kit.Make<Billboard>("Skyline", horizon.transform);

            // Developer tools, idle until used: chunk sets (off in DebugManager.json), the challenge tester's
            // keys (P, M, G), the debug camera view's button.
            var debug = Kit.Go("Debug", refs.World);
            Kit.Json(debug.AddComponent<DebugManager>(), "DebugManager");
            debug.AddComponent<DailyChallengeTester>().messages = new List<MessageTest>
            {
                new MessageTest { keycode = KeyCode.P, statType = StatOptions.PerfectHit },
                new MessageTest { keycode = KeyCode.M, statType = StatOptions.MetersTraveled },
                new MessageTest { keycode = KeyCode.G, statType = StatOptions.GemPickup },
            };
            Kit.Btn("DebugView", refs.Canvas, () => CameraInstance.Instance.SetDebugToggle());
        }

        /// A pickup: trigger, type, pulse animation; air ones carry AirPickup (hides the placeholder renderer).
        static GameObject PickupPrefab(string name, PickupItem.PickupType type, bool air)
        {
            GameObject prefab = Kit.Prefab((air ? "Air" : "Ground") + name);
            GameObject model = Kit.Go("Model", prefab.transform);
            model.AddComponent<MeshRenderer>();
            var pulse = Kit.Anim(model, "pulse", 0.5f);
            pulse.animationType = DG.Tweening.DOTweenAnimation.AnimationType.Scale;
            pulse.endValueFloat = 1.2f;
            pulse.optionalBool0 = true;
            pulse.loops = -1;
            pulse.loopType = DG.Tweening.LoopType.Yoyo;
            prefab.AddComponent<MeshRenderer>();
            prefab.AddComponent<SphereCollider>().isTrigger = true;
            prefab.GetComponent<SphereCollider>().radius = 1.5f;
            prefab.AddComponent<PickupItem>().pickupType = type;
            prefab.AddComponent<PickupAnimation>().dta = pulse;
            if (air) prefab.AddComponent<AirPickup>();
            return prefab;
        }

        /// One level piece (z 0..100, inactive until ChunksManager starts it): ground pickup markers along the ball's
        /// lane, cars in the lane and roadside props (destructible), far buildings with two levels of detail.
        static GameObject Chunk(string name, int variant, bool improved)
        {
            GameObject chunk = Kit.Prefab(name);
            chunk.SetActive(false);

            // Ground pickup markers, every 10 along the lane (PickupManager spawns on every n-th).
            GameObject markers = Kit.Go("GroundPickupMarkers", chunk.transform);
            for (int i = 0; i < (improved ? 14 : 10); i++)
            {
                GameObject marker = Kit.Go("Marker" + i, markers.transform);
                marker.AddComponent<MeshRenderer>();
                marker.AddComponent<GroundPickup>();
                marker.transform.localPosition = new Vector3((i % 3 - 1) * 1.5f, 0f, 5f + i * (improved ? 7f : 10f));
            }

            // Destructible props (smashed by a burning ball); the trigger boxes were grown once with EnlargeColliders.
            GameObject props = Kit.Go("Destructibles", chunk.transform);
            for (int i = 0; i < 4; i++)
            {
                if (improved && i == 2) Prop(props, "Van", "van_mesh", new Vector3(2.2f, 2.2f, 5f), new Vector3(0f, 0f, 62f));
                else Prop(props, "Car", "car_mesh", new Vector3(2f, 1.5f, 4f), new Vector3(0f, 0f, 12f + i * 25f + variant * 4f));
            }
            Prop(props, "Bench", "bench", new Vector3(2f, 0.8f, 0.8f), new Vector3(-5f, 0f, 40f));
            Prop(props, "Lamp", "lamp_mesh", new Vector3(0.4f, 5f, 0.4f), new Vector3(5f, 0f, 20f));
            Prop(props, "Lamp", "lamp_mesh", new Vector3(0.4f, 5f, 0.4f), new Vector3(5f, 0f, 80f));
            Prop(props, "Tree", "tree_large_mesh", new Vector3(3f, 8f, 3f), new Vector3(-10f, 0f, 60f));
            var enlarge = props.AddComponent<EnlargeColliders>();
            typeof(EnlargeColliders).GetMethod("EnlargeCollidersWithValue", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(enlarge, null);

            // Scenery: bushes facing the camera, buildings far off in low detail.
            for (int side = -1; side <= 1; side += 2)
            {
                Kit.Make<Billboard>("Bush", chunk.transform).transform.localPosition = new Vector3(side * 14f, 0f, 30f + side * 10f);
                var building = Kit.Make<DistanceBasedQuality>("Building", chunk.transform);
                building.transform.localPosition = new Vector3(side * 24f, 0f, 50f);
                building.highQuality = Kit.Go("HighDetail", building.transform);
                building.lowQuality = Kit.Go("LowDetail", building.transform, false);
                building.checkType = DistanceBasedQuality.CheckType.zDistance;
            }

            // Mesh Baker combines the roadside props; the challenge-collider tool keeps stat colliders of this piece.
            GameObject baker = Kit.Go("MeshBaker", chunk.transform);
            var texBaker = baker.AddComponent<MB3_TextureBaker>();
            foreach (Transform prop in props.transform)
                if (prop.localPosition.x != 0f) texBaker.objsToMesh.Add(prop.gameObject);
            baker.AddComponent<AddChallengeCollidersToCombinedMesh>().prefabInScene = chunk.transform;
            return chunk;
        }

        /// A destructible prop: its mesh (with real bounds) as solid collider, a trigger box around it, on the layer
        /// the burning ball's sweep looks at.
        static void Prop(GameObject parent, string name, string meshName, Vector3 size, Vector3 position)
        {
            GameObject prop = Kit.Go(name, parent.transform);
            prop.transform.localPosition = position;
            prop.layer = LayerMask.NameToLayer("ChallengeColliders");
            var mesh = new Mesh { name = meshName, bounds = new Bounds(new Vector3(0f, size.y / 2f, 0f), size) };
            prop.AddComponent<MeshFilter>().sharedMesh = mesh;
            prop.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = name };
            prop.AddComponent<MeshCollider>().sharedMesh = mesh;
            var trigger = prop.AddComponent<BoxCollider>();
            trigger.isTrigger = true;
            trigger.center = mesh.bounds.center;
            trigger.size = size;
            prop.AddComponent<Destructible>();
        }

        /// A world-space particle system; bursts play briefly, the passive one only emits when told.
        static ParticleSystem Particles(string name, Transform parent, bool burst)
        {
            var ps = Kit.Make<ParticleSystem>(name, parent);
            ps.simulationSpace = ParticleSystemSimulationSpace.World;
            ps.loop = false;
            ps.duration = 0.5f;
            ps.startLifetime = burst ? 0.6f : 1.5f;
            ps.enableEmission = burst;
            ps.emissionRate = 60f;
            ps.gameObject.AddComponent<DistanceScalerParticle>();
            return ps;
        }
    }
}
