/*
 * Runs the batter for one swing-and-flight round. On start it restores the saved or random bat,
 * character and ball, and builds their models under holder transforms. A tap is accepted only
 * while the CanSwing flags are all clear. It then plays the pitch path and takes a snapshot of the
 * run stats. After Path.duration it launches the ball with the force meter's force. When the meter
 * angle lands in the perfect window, time is slowed along a curve and ramped back at launch. Reset
 * clears the round flag and the perfect-hit state, so CanSwing and perfectHit are shared across
 * the whole round.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DailyChallenges;

namespace Alrenix.Baseball
{
    public class CharacterManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake; the last CharacterManager to wake in a scene wins, and several
        /// methods go through it rather than this.
        /// </summary>
        public static CharacterManager Instance;

        /// <summary>
        /// Filled in each time a swing starts, in _HitStance, so a flight uses the stats that were
        /// in effect at the moment of the swing.
        /// </summary>
        public class RunProperties
        {
            public float strengthUpgrade;
            public float dragUpgrade;
            public float bounceUpgrade;

            public float batStrength;
            public float batCurrencyGain;
        }

        /// <summary>
        /// A swing is allowed only while this is zero. NoIsSwinging is set from the tap until
        /// launch, and NoGameInProgress from launch until Reset. NoCharacterMenu is only read here,
        /// in IsOccupied.
        /// </summary>
        public eCanSwing CanSwing;

        /// <summary>
        /// Set in the inspector to the animated objects; Awake replaces it with every
        /// DOTweenAnimation component found on those objects.
        /// </summary>
        public DOTweenAnimation[] Animators;
        public DOTweenPath Path;

        public Ball Ball;
        public GhostBall GhostBall;
        public ParticleSystem SwingParticles;

        public Transform BatHolder;
        /// <summary>
        /// The getter is private, so only this class reads the bat, for premium checks and for bat
        /// stats on non-levelled runs.
        /// </summary>
        public BalanceSettings.BalanceVersion._BatProperties.Bat SelectedBat { private get;  set; }
        public GameSettings._CharacterProperties._CharacterData SelectedCharacter { get;  set; }
        public GameSettings._BallProperties._BallData SelectedBall { get;  set; }

        public Trajectory Trajectory;

        public RunProperties runProperties = new RunProperties();

        public Transform BodyHolder;
        public Transform FeetHolder;
        public Transform HandLeftHolder;
        public Transform HandRightHolder;
        public Transform HeadHolder;

        public ParticleSystem PerfectHitChargeParticles;

        public Transform PerfectText;

        /// <summary>
        /// Decided in _HitStance from the meter angle, read at launch, and cleared only by Reset.
        /// </summary>
        [HideInInspector]
        public bool perfectHit;

        /// <summary>
        /// Fetched once in Start by key; CurrentValue and level are read again on every swing.
        /// </summary>
        Upgrade strengthUpgrade { get; set; }
        Upgrade dragUpgrade { get; set; }
        Upgrade bounceUpgrade { get; set; }

        private void Awake ()
        {
            Instance = this;

            //get all DOTWeenAnimation components on the character's animated objects
            List<DOTweenAnimation> animators = new List<DOTweenAnimation>();
            // An object with several tweens adds all of them. An object listed twice adds its
            // tweens twice, so each restart then runs twice on them.
            foreach (DOTweenAnimation ani in Animators)
            {
                DOTweenAnimation[] anims = ani.GetComponents<DOTweenAnimation>();
                foreach (DOTweenAnimation anim in anims)
                {
                    animators.Add(anim);
                }
            }

            Animators = animators.ToArray();
        }

        private void Start ()
        {
            // Overrides whatever was assigned in the inspector with the Ball singleton.
            Ball = Ball.Instance;

            strengthUpgrade = BalanceSettings.ActiveSettings.upgradeData.GetUpgrade("strength");
            dragUpgrade = BalanceSettings.ActiveSettings.upgradeData.GetUpgrade("speed");
            bounceUpgrade = BalanceSettings.ActiveSettings.upgradeData.GetUpgrade("bounciness");

            // Each flag stays false when no key was ever saved.
            bool batRandom = false;
            bool ballRandom = false;
            bool characterRandom = false;

            if (ES2.Exists("BatRandom"))
                batRandom = ES2.Load<bool>("BatRandom");


            if (ES2.Exists("BallRandom"))
                ballRandom = ES2.Load<bool>("BallRandom");

            if (ES2.Exists("CharacterRandom"))
                characterRandom = ES2.Load<bool>("CharacterRandom");

            // A random flag wins over a saved ID. The saved ID is used directly as an index into
            // Bats, so a stored ID past the array end would throw. With neither key nor flag set,
            // the bat already under BatHolder stays.
            if (ES2.Exists("BatID") && !batRandom)
            {
                int id = ES2.Load<int>("BatID");

                SwapOutBat(BalanceSettings.ActiveSettings.batProperties.Bats[id]);

                HUDExpandedPanel.instance.UpdateBatSelectionToID(id, true, true);
            }
            else if (batRandom)
            {
                HUDExpandedPanel.instance.selectedPanel = HUDExpandedPanel.instance.randomDiscoveryPanel;

                HUDExpandedPanel.instance.UpdateBatSelection(true);
                HUDExpandedPanel.instance.SelectRandomBat();
            }

            if (ES2.Exists("CharacterID") && !characterRandom)
            {
                int id = ES2.Load<int>("CharacterID");

                SwapOutCharacter(GameSettings.CharacterProperties.GetCharacterByID(id));

                // The UI sync is skipped when the extra panel is absent; the model swap still
                // happens.
                if (HUDExpandedPanelExtra.Instance)
                    HUDExpandedPanelExtra.Instance.UpdateBoySelectionToID(id);
            }
            else if (characterRandom)
            {
                HUDExpandedPanelExtra.Instance.selectedBoyPanel = HUDExpandedPanelExtra.Instance.randomBoyPanel;

                HUDExpandedPanelExtra.Instance.UpdateBoySelection(false);
                HUDExpandedPanelExtra.Instance.SelectRandomBoy();
            }

            if (ES2.Exists("BallID") && !ballRandom)
            {
                int id = ES2.Load<int>("BallID");

                SwapOutBall(GameSettings.BallProperties.GetBallByID(id));

                if (HUDExpandedPanelExtra.Instance)
                    HUDExpandedPanelExtra.Instance.UpdateBallSelectionToID(id);
            }
            else if (ballRandom)
            {
                HUDExpandedPanelExtra.Instance.selectedBallPanel = HUDExpandedPanelExtra.Instance.randomBallPanel;

                HUDExpandedPanelExtra.Instance.UpdateBallSelection(false);
                HUDExpandedPanelExtra.Instance.SelectRandomBall();
            }
        }

        /// <summary>
        /// Falls back to ID 0 for each premium item and syncs its panel. Each swap also saves the
        /// new ID, so the downgrade persists. All three selections must already be set.
        /// </summary>
        public void SwapOutPremium ()
        {
            if (SelectedCharacter.isPremium)
            {
                SwapOutCharacter(GameSettings.CharacterProperties.GetCharacterByID(0));

                HUDExpandedPanelExtra.Instance.UpdateBoySelectionToID(0);
            }

            if (SelectedBall.isPremium)
            {
                SwapOutBall(GameSettings.BallProperties.GetBallByID(0));

                HUDExpandedPanelExtra.Instance.UpdateBallSelectionToID(0);
            }

            if (SelectedBat.isPremium)
            {
                SwapOutBat(BalanceSettings.ActiveSettings.batProperties.Bats[0]);

                HUDExpandedPanel.instance.UpdateBatSelectionToID(0, true, true);
            }

        }

        /// <summary>
        /// Only the game-in-progress bit is cleared; NoIsSwinging is left as it is. The fire and
        /// charge effects are undone only when the last swing was perfect.
        /// </summary>
        public void Reset ()
        {
            Instance.CanSwing = Instance.CanSwing.UnsetBit(eCanSwing.NoGameInProgress);
            
            ForceMeter.Instance.Unpause();

            Trajectory.Reset();
            GhostBall.Reset();

            KTPButton.Instance.Hide();

            if (perfectHit)
            {
                Ball.isOnFire = false;

                if(PerfectHitChargeParticles)
                    PerfectHitChargeParticles.gameObject.SetActive(false);

                perfectHit = false;
            }

        }

        /// <summary>
        /// Also reached by Invoke by name from _HitStance, once the hit animation has finished.
        /// </summary>
        public void IdleStance ()
        {
            foreach (DOTweenAnimation ani in Animators)
            {
                ani.DORestartById("idle");
            }
        }

        public void HitStance ()
        {
            // Any set bit blocks the swing, whether swinging, in flight or a menu is open.
            if (CanSwing != 0)
                return;

            StartCoroutine(_HitStance());
        }

        IEnumerator _HitStance ()
        {
            VoodooSauce.OnGameStarted();

            AudioController.Play("BallThrow");

            HUDExpandedPanel.instance.DisableHUD();
            TopHUD.Instance.OnOpenMenu(TopHUD.MenuType.None);

            // Set before anything else happens, so a second tap during the pitch fails the check
            // in HitStance.
            CanSwing = CanSwing.SetBit(eCanSwing.NoIsSwinging);

            Ball.Reset(true);
            Trajectory.Reset();
            Path.DORestart(false);
            // Invoke counts scaled time, so the launch lands when the pitch path ends. For
            // example, with a 1.5 s path it fires 1.5 game seconds after the tap, which takes
            // longer in real time while a perfect hit has slowed time.
            Invoke("StartBallMovement", Path.duration);

            CameraMovement.Instance.SetCameraToBase();

            ForceMeter.Instance.Pause();

            PickupManager.Instance.OnGameStart();

            KTPButton.Instance.Show();

            float angle = ForceMeter.Instance.angle;
            perfectHit = false;

            // Both bounds are inclusive. For example, with a window of 80 to 100, an angle of 80
            // counts as perfect and 79.9 does not.
            if (angle >= BalanceSettings.ActiveSettings.forceMeter.minPerfectAngle && angle <= BalanceSettings.ActiveSettings.forceMeter.maxPerfectAngle)
                perfectHit = true;

            // With pickups disabled the bat's own stats apply; otherwise strength and currency
            // come from the player's current level, whatever bat is held.
            if (PickupManager.Instance.enabled == false)
            {
                runProperties.batStrength = SelectedBat.BatStrength;
                runProperties.batCurrencyGain = SelectedBat.BatCurrencyBonus;
            }
            else
            {
                int currentLevel = BalanceSettings.ActiveSettings.levelingProperties.GetCurrentLevel();

                runProperties.batStrength = BalanceSettings.ActiveSettings.levelingProperties.GetBatStrength(currentLevel);
                runProperties.batCurrencyGain = BalanceSettings.ActiveSettings.levelingProperties.GetCurrencyBonus(currentLevel);
            }

            runProperties.strengthUpgrade = strengthUpgrade.CurrentValue.ToFloat();
            runProperties.dragUpgrade = dragUpgrade.CurrentValue.ToFloat();
            runProperties.bounceUpgrade = bounceUpgrade.CurrentValue.ToFloat();

            // Playback gets the sum of two levels; strength 3 plus speed 4 passes 7.
            GhostBall.StartPlayBack(strengthUpgrade.level + dragUpgrade.level); 
            
            if (perfectHit)
            {
                // EndPerfectHit shares StartBallMovement's delay, so the slow motion starts right
                // away and begins to unwind at launch.
                Invoke("StartPerfectHit", 0);
                Invoke("EndPerfectHit", Path.duration);

                PerfectHitChargeParticles.gameObject.SetActive(true);
            }

            yield return new WaitForSeconds(GameSettings.GeneralSettings.CharacterSwingDelay);

            float duration = 0;

            // Only the last hit tween in array order sets duration. Every other tween is rewound
            // to its start, which stops idle.
            foreach (DOTweenAnimation ani in Animators)
            {
                if (ani.id == "hit")
                {
                    duration = ani.delay + ani.duration;
                    ani.DORestartById("hit");
                }
                else
                {
                    ani.DORewind();
                }
            }

            Invoke("IdleStance", duration);
        }

        private void StartPerfectHit ()
        {
            PerfectText.gameObject.SetActive(true);

            CameraInstance.Instance.PlayChargeAnimation();

            DailyChallengeManager.UpdateStat(StatOptions.PerfectHit, 1);

            StartCoroutine(StartPerfectHitRoutine());
        }

        /// <summary>
        /// Shared by both time-ramp coroutines so that no new wait object is allocated each frame.
        /// </summary>
        private static WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();
        /// <summary>
        /// Time.deltaTime is scaled. As timeScale falls the timer advances more slowly, so the ramp
        /// takes longer in real time than startDuration. For example, with a slowed scale of 0.2
        /// and a curve value of 0.5, timeScale becomes 0.6.
        /// </summary>
        IEnumerator StartPerfectHitRoutine ()
        {
            float startSpeed = 1;
            float targetSpeed = GameSettings.PerfectHitSettings.slowedTimeScale;

            AnimationCurve curve = GameSettings.PerfectHitSettings.startCurve;

            float duration = GameSettings.PerfectHitSettings.startDuration;
            float timer = 0;

            while (timer < duration)
            {
                Time.timeScale = Mathf.Lerp(startSpeed, targetSpeed, curve.Evaluate(timer / duration));

                timer = timer + Time.deltaTime;

                yield return waitForEndOfFrame;
            }

            // The loop ends before the curve reaches 1, so the target is set exactly here.
            Time.timeScale = targetSpeed;
        }

        private void EndPerfectHit ()
        {
            PerfectText.gameObject.SetActive(false);
            CameraInstance.Instance.PlayHitAnimation();

            StartCoroutine(EndPerfectHitRoutine());
        }

        IEnumerator EndPerfectHitRoutine ()
        {
            float startSpeed = GameSettings.PerfectHitSettings.slowedTimeScale;
            // Ramps towards the trajectory's time multiplier rather than back to 1, so the flight
            // keeps the speed that ScaleTimeToSpeed chose.
            float targetSpeed = Trajectory.TimeMultiplier;

            AnimationCurve curve = GameSettings.PerfectHitSettings.finishCurve;

            float duration = GameSettings.PerfectHitSettings.finishDuration;
            float timer = 0;

            while (timer < duration)
            {
                Time.timeScale = Mathf.Lerp(startSpeed, targetSpeed, curve.Evaluate(timer / duration));

                timer = timer + Time.deltaTime;

                yield return waitForEndOfFrame;
            }

            Time.timeScale = targetSpeed;
        }

        public void StartBallMovement ()
        {
            AudioController.Play("BallHit");

            // Swaps which flag is held: from here until Reset the round counts as in progress, and
            // new swings stay blocked.
            Instance.CanSwing = Instance.CanSwing.UnsetBit(eCanSwing.NoIsSwinging);
            CanSwing = CanSwing.SetBit(eCanSwing.NoGameInProgress);

            // The force is read at launch, after the meter was paused in _HitStance, so it matches
            // the angle used for the perfect check.
            Vector3 force = ForceMeter.Instance.GetForce();

            Ball.Init(force);
            Trajectory.ScaleTimeToSpeed(Ball.rigid, force, 10);

            CameraMovement.Instance.SetCameraToBall();

            if (SwingParticles)
                SwingParticles.Play();

            // Fire and destruction are only switched on here; Reset clears isOnFire, while
            // canDestroy is not touched in this class.
            if (perfectHit)
            {
                Ball.isOnFire = true;
                Ball.canDestroy = true;
                DestructionManager.Instance.EnableDestruction();

                Vibration.Vibrate(Vibration.VibrationType.Heavy);

                AudioController.Play("PerfectHit");
            }
            else
            {
                Vibration.Vibrate(Vibration.VibrationType.Medium);
            }
        }

        /// <summary>
        /// Destroy is deferred until the end of the frame, so the old bat still exists briefly next
        /// to the new one. Start indexes Bats by the saved ID, so saving bat.ID round-trips only
        /// when each bat's ID equals its index.
        /// </summary>
        public void SwapOutBat (BalanceSettings.BalanceVersion._BatProperties.Bat bat)
        {
            SelectedBat = bat;
            GameObject prefab = SelectedBat.BatObject;

            foreach (Transform child in BatHolder)
            {
                Destroy(child.gameObject);
            }

            GameObject newBat = Instantiate(prefab, BatHolder);
            newBat.transform.localPosition = Vector3.zero;
            newBat.transform.localRotation = Quaternion.identity;

            ES2.Save(SelectedBat.ID, "BatID");
        }

        public void SwapOutCharacter (GameSettings._CharacterProperties._CharacterData character)
        {
            // Stored before the loader check, so SelectedCharacter is already correct while the
            // model is still pending.
            SelectedCharacter = character;

            if(CharacterLoader.Instance.LoadFinished == false)
            {
                // Retries the same call once loading finishes; the ID is saved only on that pass.
                StartCoroutine(DelaySwapOutCharacter(character));
                return;
            }

            // The loader's characters list is indexed by the character's ID, so the two must line
            // up.
            SwapOutBodyPart(BodyHolder, CharacterLoader.Instance.characters[character.ID].body);
            SwapOutBodyPart(FeetHolder, CharacterLoader.Instance.characters[character.ID].feet);
            SwapOutBodyPart(HandLeftHolder, CharacterLoader.Instance.characters[character.ID].handLeft);
            SwapOutBodyPart(HandRightHolder, CharacterLoader.Instance.characters[character.ID].handRight);
            SwapOutBodyPart(HeadHolder, CharacterLoader.Instance.characters[character.ID].head);

            ES2.Save(character.ID, "CharacterID");
        }

        IEnumerator DelaySwapOutCharacter (GameSettings._CharacterProperties._CharacterData character)
        {
            yield return new WaitUntil(() => CharacterLoader.Instance.LoadFinished == true);

            SwapOutCharacter(character);
        }

        /// <summary>
        /// Unlike the bat, the new part keeps the local position and rotation from its prefab.
        /// </summary>
        void SwapOutBodyPart (Transform holder, GameObject newPart)
        {
            foreach (Transform child in holder)
            {
                Destroy(child.gameObject);
            }

            Instantiate(newPart, holder);
        }

        public void SwapOutBall (GameSettings._BallProperties._BallData ball)
        {
            SelectedBall = ball;

            // The ball's model is swapped by the Ball singleton itself; this method only records
            // the choice and saves its ID.
            Baseball.Ball.Instance.SwapOutBall(ball);

            ES2.Save(ball.ID, "BallID");
        }

        public bool IsPlaying ()
        {
            // Together the two flags span a whole round: swinging covers tap to launch, and
            // in-progress covers launch to Reset.
            return Instance.CanSwing.GetBit(eCanSwing.NoIsSwinging | eCanSwing.NoGameInProgress);
        }

        public bool IsOccupied ()
        {
            // Adds the menu flag, so an open character menu counts as busy even when no round is
            // running.
            return Instance.CanSwing.GetBit(eCanSwing.NoIsSwinging | eCanSwing.NoGameInProgress | eCanSwing.NoCharacterMenu);
        }

    }

}
