// The world of the game and its core, as the scene files held them: scene 1's managers (balance, chunks,
// character parts) and load bar; scene 2's camera, batter, ball, ghost ball, force meter, distance and
// currency bookkeeping, speed-up, fade, tutorial hint and the other singletons the game reaches for.
using System.Linq;
using Alrenix.Baseball;
using DG.Tweening;
using GameSettings;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VacuumShaders.CurvedWorld;

namespace Alrenix.Example
{
    public static partial class Scenes
    {
        /// Ball models: blank, with one material each, so the ghost ball can swap in its "<name>_ghost" look.
        static void RegisterWorldAssets()
        {
            foreach (_BallProperties._BallData data in BallProperties.balls)
            {
                GameObject ball = Kit.Prefab(data.name);
                ball.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { name = data.name };
                EngineHost.RegisterPrefab("Balls/" + data.name, ball);
            }
        }

        /// Scene 1: the managers that outlive it (balance tables, chunk and character loading) and the load bar.
        static void BuildPreload(Scene scene)
        {
            // Managers (ChunksManager keeps this object across scene loads)
            GameObject managers = Kit.Go("Managers", null, false);
            var balance = managers.AddComponent<BalanceSettings>();
            Kit.Json(balance, "BalanceSettings");
            foreach (BalanceSettings.BalanceVersionHolder version in balance.versions)
                foreach (BalanceSettings.BalanceVersion._BatProperties.Bat bat in version.data.batProperties.Bats)
                    bat.BatObject = Kit.Prefab("Bat_" + bat.Name);
            managers.AddComponent<ChunksManager>();
            managers.AddComponent<CharacterLoader>().LoadAsync = true;
            managers.SetActive(true);

            // Load screen
            Transform canvas = Kit.Go("PreloadCanvas").AddComponent<RectTransform>();
            Kit.Make<Preload>("Preload", canvas).displayProgress = Kit.Make<Slider>("LoadProgress", canvas);
        }

        /// Scene 2: the world and the game's core objects.
        static void BuildWorld(GameRefs refs)
        {
            Transform world = refs.World, canvas = refs.Canvas;

            // Main camera: follows the ball (CameraMovement adds itself on first use), sky, world bend, debug colour
            GameObject cam = Kit.Go("Main Camera", world);
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0f, 3f, -8f);
            cam.transform.eulerAngles = new Vector3(10f, 0f, 0f);
            cam.AddComponent<Camera>();
            var sky = cam.AddComponent<Skybox>();
            sky.material = new Material(Shader.Find("Skybox/6 Sided")) { name = "Sky" };
            cam.AddComponent<CurvedWorld_Controller>();
            cam.AddComponent<DebugCustomColor>();
            var cameraInstance = cam.AddComponent<CameraInstance>();
            cameraInstance.skybox = sky;
            cameraInstance.skyboxXSpeed = 0.005f;
            cameraInstance.chargeAnimation = Kit.Anim(cam, "zoomIn", 0.3f);
            cameraInstance.chargeAnimation.animationType = DOTweenAnimation.AnimationType.CameraFieldOfView;
            cameraInstance.chargeAnimation.endValueFloat = 50f;
            cameraInstance.hitAnimation = Kit.Anim(cam, "zoomOut", 0.3f);
            cameraInstance.hitAnimation.animationType = DOTweenAnimation.AnimationType.CameraFieldOfView;
            cameraInstance.hitAnimation.endValueFloat = 60f;

            // The pitch: the ball rides this holder from the pitcher to the bat, then is hit from there
            GameObject pitch = Kit.Go("Pitch", world);
            pitch.transform.position = new Vector3(0f, 1.2f, 18f);
            var path = pitch.AddComponent<DOTweenPath>();
            path.wps.AddRange(new[] { new Vector3(0f, 1.5f, 9f), new Vector3(0f, 1f, 1f) });
            path.duration = 0.5f; // the bat meets it after the swing delay and the 0.2 s hit tween; the ghost starts then too
            path.easeType = Ease.Linear;
            path.autoPlay = path.autoKill = false;

            // Ball: physics body, bouncy collider, model, fire, jump trail, camera pivots
            GameObject ballGo = Kit.Go("Ball", pitch.transform);
            ballGo.tag = "Ball";
            var body = ballGo.AddComponent<Rigidbody>();
            body.isKinematic = true;
            body.drag = 0.05f;
            ballGo.AddComponent<SphereCollider>().sharedMaterial = new PhysicMaterial("Ball") { bounciness = 0.45f };
            var ball = ballGo.AddComponent<Ball>();
            ball.mesh = Kit.Go("BallModel", ballGo.transform).transform;
            ball.fireParticles = Kit.Make<ParticleSystem>("FireParticles", ballGo.transform, false);
            ball.jumpTrail = Kit.Make<TrailRenderer>("JumpTrail", ballGo.transform, false).gameObject;
            ball.cameraRotationPivot = Kit.Go("CameraRotationPivot", ballGo.transform).transform;
            ball.cameraPivot = Kit.Go("CameraPivot", ball.cameraRotationPivot).transform;

            // Ghost ball: replays the best run beside the next one, with its "best" marker
            GameObject ghostGo = Kit.Go("GhostBall", world);
            ghostGo.transform.position = new Vector3(0f, 1f, 1f);
            var ghost = ghostGo.AddComponent<GhostBall>();
            ghost.rigid = ghostGo.AddComponent<Rigidbody>();
            ghost.rigid.useGravity = false;
            ghost.sphereCollider = ghostGo.AddComponent<SphereCollider>();
            ghost.sphereCollider.sharedMaterial = new PhysicMaterial("Ghost");
            ghost.mesh = Kit.Go("GhostModel", ghostGo.transform).transform;
            ghost.trailRenderer = ghostGo.AddComponent<TrailRenderer>();
            ghost.trailRenderer.enabled = false;
            GameObject marker = Kit.Prefab("BestRunMarker");
            Kit.Make<TextMeshPro>("GhostBestRun", marker.transform).text = "best run";
            ghost.bestDistanceIndicator = marker;
            ghost.ghostMaterialsNames = BallProperties.balls.Select(b => b.name + "_ghost").ToArray();
            ghost.ghostMaterials = ghost.ghostMaterialsNames.Select(n => new Material((Shader)null) { name = n }).ToArray();

            // Batter: body part holders, the bat in the swinging hands, idle and hit tweens, particles
            var batter = Kit.Make<CharacterManager>("Batter", world);
            batter.transform.position = new Vector3(-1f, 0f, 0.5f);
            Transform t = batter.transform;
            batter.BodyHolder = Kit.Go("BodyHolder", t).transform;
            batter.FeetHolder = Kit.Go("FeetHolder", t).transform;
            batter.HeadHolder = Kit.Go("HeadHolder", t).transform;
            GameObject swing = Kit.Go("Swing", t);
            batter.HandLeftHolder = Kit.Go("HandLeftHolder", swing.transform).transform;
            batter.HandRightHolder = Kit.Go("HandRightHolder", swing.transform).transform;
            batter.BatHolder = Kit.Go("BatHolder", swing.transform).transform;
            DOTweenAnimation idle = Kit.Anim(swing, "idle", 0.3f);
            idle.animationType = DOTweenAnimation.AnimationType.LocalRotate;
            idle.endValueV3 = Vector3.zero;
            DOTweenAnimation hit = Kit.Anim(swing, "hit", 0.2f);
            hit.animationType = DOTweenAnimation.AnimationType.LocalRotate;
            hit.endValueV3 = new Vector3(0f, -150f, 0f);
            batter.Animators = new[] { idle };
            batter.Path = path;
            batter.Ball = ball;
            batter.GhostBall = ghost;
            batter.Trajectory = Kit.Make<Trajectory>("Trajectory", world);
            batter.SwingParticles = Kit.Make<ParticleSystem>("SwingParticles", t);
            batter.PerfectHitChargeParticles = Kit.Make<ParticleSystem>("PerfectChargeParticles", t, false);
            batter.PerfectText = Kit.Label("Perfect", canvas, "PERFECT!").transform;
            batter.PerfectText.gameObject.SetActive(false);

            // Force meter: the needle sweeps; it also reads the player's taps on the screen
            var meter = Kit.Make<ForceMeter>("ForceMeter", canvas);
            meter.needle = Kit.Img("ForceMeterNeedle", meter.transform).transform;

            // Distance: measuring, the coin pop-up prefab, current and best indicators, far-out shifting
            var distance = Kit.Make<DistanceManager>("DistanceManager", world);
            GameObject gain = Kit.Prefab("CurrencyGain");
            gain.AddComponent<CurrencyGain>().text = Kit.Make<TextMeshPro>("CurrencyGained", gain.transform);
            distance.currencyGain = gain;
            Indicator(world, DistanceIndicator.IndicatorType.CurrentIndicator, "CurrentDistance");
            Indicator(world, DistanceIndicator.IndicatorType.BestIndicator, "BestDistance");
            world.gameObject.AddComponent<DistanceScaler>(); // on the root, so the whole world shifts
            var wind = Kit.Make<ParticleSystem>("WindParticles", world);
            wind.simulationSpace = ParticleSystemSimulationSpace.World;
            wind.gameObject.AddComponent<DistanceScalerParticle>();
            Kit.Make<WorldBorder>("WorldBorder", world);

            // Speed-up: the hold button shown while the ball flies
            var speedUp = Kit.Make<SpeedUp>("SpeedUpController", canvas);
            Image buttonImage = Kit.Img("SpeedUp", canvas);
            buttonImage.color = new Color(1f, 1f, 1f, 0f);
            GameObject button = buttonImage.gameObject;
            button.AddComponent<SpeedUpButton>();
            DOTweenAnimation press = Kit.Anim(button, "press", 0.2f);
            press.animationType = DOTweenAnimation.AnimationType.Scale;
            press.endValueV3 = new Vector3(0.9f, 0.9f, 1f);
            DOTweenAnimation show = Kit.Anim(button, "show", 0.25f);
            show.animationType = DOTweenAnimation.AnimationType.Fade;
            show.endValueFloat = 1f;
            speedUp.buttonTransform = button.transform;
            speedUp.buttonAnimations = new[] { press };
            speedUp.outAnimation = show;
            speedUp.arrowAnimation = Kit.Img("SpeedUpArrows", button.transform).transform;
            speedUp.debugForceEnable = true; // the scene turns the speed-up button on

            // Game singletons: session, settings, leaderboard, tutorial hint, fade between runs
            Kit.Make<GameManager>("GameManager", world);
            Kit.Make<Settings>("Settings", world);
            Kit.Make<Leaderboards>("Leaderboards", world);
            Kit.Make<TutorialController>("Tutorial", world).hint = Kit.Label("TutorialHint", canvas, "Tap to swing!").gameObject;
            Image fade = Kit.Img("FadeScreen", canvas);
            fade.color = new Color(0f, 0f, 0f, 0f);
            DOTweenAnimation fadeAnim = Kit.Anim(fade.gameObject, "fade", 0.25f);
            fadeAnim.animationType = DOTweenAnimation.AnimationType.Fade;
            fadeAnim.endValueFloat = 1f;
            fadeAnim.loops = 2;
            fadeAnim.loopType = LoopType.Yoyo;
            Kit.Set(fade.gameObject.AddComponent<FadeScreen>(), "fadeAnimation", fadeAnim);

            // Currencies and their counters
            Kit.Make<Currency>("Currency", world).counterText = Kit.Label("SoftCurrency", canvas);
            Kit.Make<HardCurrency>("HardCurrency", world);
            Text gems = Kit.Label("Gems", canvas);
            var gemCounter = gems.gameObject.AddComponent<HardCurrencyCounter>();
            gemCounter.valueText = gems;
            gemCounter.entryAnimation = Kit.Anim(gems.gameObject, "punch", 0.3f);
            gemCounter.entryAnimation.animationType = DOTweenAnimation.AnimationType.PunchScale;
            gemCounter.entryAnimation.endValueV3 = new Vector3(0.2f, 0.2f, 0.2f);
        }

        /// A distance flag with its number and a pop tween (its length is how long the run end waits).
        static void Indicator(Transform world, DistanceIndicator.IndicatorType type, string textName)
        {
            var indicator = Kit.Make<DistanceIndicator>(type.ToString(), world);
            indicator.indicatorType = type;
            indicator.DistanceText = Kit.Make<TextMeshPro>(textName, indicator.transform);
            indicator.indicatorMeshAnimation = Kit.Anim(Kit.Go("Flag", indicator.transform), "pop", 1f);
            indicator.indicatorMeshAnimation.animationType = DOTweenAnimation.AnimationType.PunchScale;
            indicator.indicatorMeshAnimation.endValueV3 = new Vector3(0.3f, 0.3f, 0.3f);
        }
    }
}
