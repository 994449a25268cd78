/*
 * Drives the launched ball as a Rigidbody. Init applies the hit force and scales drag and
 * bounciness from the values captured in Awake. FixedUpdate then reflects the ball back at the
 * world's x borders, caps its fall speed and detects when it has come to rest, reporting the run's
 * distance or failure to DistanceManager. Collisions arm jumping, which DoJump spends, and
 * DoBouncerJump adds a pickup's push; contacts, jumps and the final stop are logged as BallHit
 * entries in RunData, stamped with the fixed-step count. Fire and destruction modes are switched
 * off once the ball slows to the destruction minimum speed.
 */
using System.Collections;
using UnityEngine;

namespace Alrenix.Baseball
{    
    [RequireComponent(typeof(Rigidbody))]
    public class Ball : MonoBehaviour
    {
        public float rotationSpeed = 1.0f;

        [HideInInspector] public Rigidbody rigid;
        [HideInInspector] public Collider coll;

        public bool isActive { get; private set; }
        public bool isOnFire {
            get {
                return _isOnFire;
            }
            set {
                Debug.Log("Ball on fire: " + value);
                _isOnFire = value;
                if (fireParticles) {
                    fireParticles.gameObject.SetActive(value);
                    if (value) {
                        fireParticles.Play();
                    } else {
                        fireParticles.Stop();
                    }
                }
            }
        }

        public bool canDestroy {
            get {
                return _canDestroy;
            }
            set {
                _canDestroy = value;
            }
        }

        public RunData RunData {
            get {
                return runData;
            }
        }

        /// <summary>
        /// Created once; InitCoroutine calls Setup on it for each launch.
        /// </summary>
        private RunData runData = new RunData();
        private bool stoppedMoving = true;
        /// <summary>
        /// Ensures the stop is handled once per launch; Init clears it.
        /// </summary>
        private bool hasStoppedMovingBefore = false;

        private Vector3 previousPosition;
        private int samePositionStreak = 0;
        private int nearPositionStreak = 0;

        private float baseDrag;
        private float baseBounciness;

        private bool canJump;
        private int jumpCount;
        /// <summary>
        /// Seconds before fire may be turned off; Init gives a one-second grace and each collision
        /// sets it to one fixed step.
        /// </summary>
        private float fireTimer;
        private float jumpTimer;

        private Vector3 baseJumpForce;
        private Vector3 jumpForce;
        public GameObject jumpTrail;
        public ParticleSystem fireParticles;
        public static Ball Instance;

        public Transform cameraPivot, cameraRotationPivot;
        public Transform mesh;
        private bool _isOnFire;
        private bool _canDestroy;

        private int currentFixedFrame;
        private Vector3 vel;

        private GameSettings._BallProperties._BallData ballData;

        public static Vector3 BallPosition;

        void Awake ()
        {
            Instance = this;
            rigid = GetComponent<Rigidbody>();
            coll = GetComponent<Collider>();
            // Captured once so each Init scales from the original values instead of compounding
            // earlier upgrades.
            baseDrag = rigid.drag;
            baseBounciness = coll.material.bounciness;
            // Only the y component (0.5) is used, by DoJump, as the fixed upward part of the jump
            // direction.
            baseJumpForce = new Vector3(0, .5f, 0);
            jumpForce = baseJumpForce;
        }

        public void Reset (bool resetPos = false) 
        {
            if (resetPos) {
                rigid.transform.localPosition = Vector3.zero;
            }
            // Kinematic until Init, so the ball stays put between runs.
            rigid.isKinematic = true;
            isActive = false;
            canDestroy = false;
        }

        public void Init(Vector3 force) {
            currentFixedFrame = 0;
            fireTimer = 1f;
            jumpTimer = 0f;
            jumpCount = BalanceSettings.ActiveSettings.jumpProperties.JumpCount;
            canJump = false;
            isActive = true;
            rigid.isKinematic = false;
            rigid.useGravity = true;
            rigid.AddForce(force);

            hasStoppedMovingBefore = false;
            samePositionStreak = 0;
            nearPositionStreak = 0;

            // A drag upgrade of 0.5 gives divisor 1.5, so a base drag of 0.3 becomes 0.2; an
            // upgrade of 0 leaves drag unchanged.
            float dragDivisor = 1 + CharacterManager.Instance.runProperties.dragUpgrade;
            rigid.drag = baseDrag / dragDivisor;
            Debug.Log("Ball drag divided by " + dragDivisor);
            // Used directly as a factor, so 1 keeps the base bounciness.
            float bouncinessMultiplier = CharacterManager.Instance.runProperties.bounceUpgrade;
            coll.material.bounciness = baseBounciness * bouncinessMultiplier;
            Debug.Log("Ball bounciness is multiplied by " + bouncinessMultiplier);

            StartCoroutine(InitCoroutine());
        }

        private IEnumerator InitCoroutine() {
            // Waits one physics step so the force from AddForce has been applied and the velocity
            // handed to PickupManager and RunData reflects the launch.
            yield return new WaitForFixedUpdate();
            PickupManager.Instance.pos = Instance.rigid.position;
            PickupManager.Instance.vel = Instance.rigid.velocity;
            PickupManager.Instance.isDirty = true;
            // ballData comes from the last SwapOutBall call.
            runData.Setup(new BallHit(transform.position, rigid.velocity), rigid.drag, coll.material.bounciness, ballData.name);
            Debug.Log("vel = " + PickupManager.Instance.vel);
        }

        void FixedUpdate ()
        {
            currentFixedFrame++;
            vel = rigid.velocity;
            // The ball may drift up to 10 units past a border; only when beyond that and still
            // moving outward is its x velocity flipped and the ball moved back onto the border
            // line.
            if (rigid.position.x < WorldBorder.MinX - 10f && vel.x < 0) {
                vel.x *= -1;
                rigid.velocity = vel;
                rigid.MovePosition(new Vector3(WorldBorder.MinX, rigid.position.y, rigid.position.z));
            }
            if (rigid.position.x > WorldBorder.MaxX + 10f && vel.x > 0) {
                vel.x *= -1;
                rigid.velocity = vel;
                rigid.MovePosition(new Vector3(WorldBorder.MaxX, rigid.position.y, rigid.position.z));
            }

            // Caps downward speed at 1000.
            if (vel.y < -1000f) {
                vel.y = -1000f;
                rigid.velocity = vel;
            }

            fireTimer -= Time.fixedDeltaTime;
            jumpTimer -= Time.fixedDeltaTime;

            stoppedMoving = HasStoppedMoving();

            // First stop after a launch: a zero-velocity final hit is recorded, jumping ends and
            // the distance is submitted; hasStoppedMovingBefore keeps this from repeating until
            // the next Init.
            if (isActive && stoppedMoving && !hasStoppedMovingBefore) {
                runData.AddBallHit(currentFixedFrame, new BallHit(transform.position, Vector3.zero));
                CharacterManager.Instance.Trajectory.Reset();
                hasStoppedMovingBefore = true;
                isActive = false;
                canJump = false;

                DistanceManager.Instance.RecordDistance();
            }
            else if (isActive) {
                // A ball that falls below y = -100 while still active ends the run as a failure
                // instead.
                if (transform.position.y < -100) {
                    isActive = false;
                    DistanceManager.Instance.RecordFailure();
                }
            }
            
            CameraMovement.Instance.UpdateCamera(rigid.velocity * Time.fixedDeltaTime);

            if (mesh) {
                // Spins the visible mesh about world x in proportion to forward (z) speed.
                mesh.transform.Rotate((rigid.velocity.z * Time.fixedDeltaTime * rotationSpeed), 0f, 0f, Space.World);
            }

            // Fire is kept while fireTimer is running, so it lasts at least one second after
            // launch.
            if (fireTimer < 0 && isOnFire) {
                if (rigid.velocity.magnitude <= GameSettings.DestructionSettings.minimumBallVelocity) {
                    isOnFire = false;
                }
            }

            if (canDestroy) {
                // Zero speed is skipped, so only a moving ball below the minimum speed turns
                // destruction off.
                if (rigid.velocity.magnitude != 0) {
                    if(rigid.velocity.magnitude <= GameSettings.DestructionSettings.minimumBallVelocity) {
                        Debug.Log("Disabling Destruction, magnitude:"+rigid.velocity.magnitude + " minimum:"+GameSettings.DestructionSettings.minimumBallVelocity);
                        canDestroy = false;
                        DestructionManager.Instance.DisableDestruction();
                    }
                }
            }
            
            BallPosition = rigid.position;
        }

        /// <summary>
        /// Two ways to count as stopped: the exact same position for 10 steps, or staying within
        /// 0.01 units for 200 steps (0.2 s and 4 s at a 0.02 s step). An exact match also counts
        /// toward the near streak, and any larger move resets the near streak.
        /// </summary>
        private bool HasStoppedMoving() {
            if (previousPosition == rigid.position) {
                samePositionStreak++;
                if (samePositionStreak >= 10) {
                    return true;
                }
            } else {
                samePositionStreak = 0;
            }
            if (Vector3.Distance(previousPosition, rigid.position) < 0.01f) {
                previousPosition = rigid.position;
                nearPositionStreak++;
                if (nearPositionStreak >= 200) {
                    return true;
                }
            } else {
                nearPositionStreak = 0;
            }

            previousPosition = rigid.position;
            return false;
        }

        void OnCollisionEnter (Collision collision)
        {
            if (isActive && !stoppedMoving) {
                // After FixedUpdate subtracts one step this reaches exactly 0, which fails the < 0
                // test, so the fire check waits one more step.
                fireTimer = Time.fixedDeltaTime;
                AudioController.Play("BallCollide");
                canJump = true;

                Vibration.Vibrate(Vibration.VibrationType.Light);
                // A bouncy ball moving almost straight up and down (under 0.1 on both x and z)
                // loses half its vertical speed.
                if (coll.material.bounciness > 0.5f) {
                    if (Mathf.Abs(rigid.velocity.x) < 0.1f) {
                        if (Mathf.Abs(rigid.velocity.z) < 0.1f) {
                            rigid.velocity = new Vector3(rigid.velocity.x, rigid.velocity.y / 2, rigid.velocity.z);
                        }
                    }
                }
                
            }
            // Recorded for every collision, even after the run is over.
            runData.AddBallHit(currentFixedFrame, new BallHit(transform.position, rigid.velocity));
        }

        void OnCollisionStay (Collision collision)
        {
            if (isActive && !stoppedMoving) {
                canJump = true;
            }
        }

        void OnCollisionExit (Collision collision)
        {
            if (isActive && !stoppedMoving) {
                canJump = false;
            }
        }

        public bool CanJump () 
        {
            // Needs contact, jumps left from Init's JumpCount, and MinimumJumpDelay elapsed since
            // the last jump.
            return canJump && jumpCount > 0 && jumpTimer <= 0;
        }

        public void DoJump () 
        {
            AudioController.Play("BallJump");

            if (jumpTrail) {
                jumpTrail.SetActive(true);
            }

            jumpCount -= 1;
            jumpTimer = BalanceSettings.ActiveSettings.jumpProperties.MinimumJumpDelay;
            // Jumps use JumpStrength in order: with JumpCount 3 and three strengths, the first
            // jump leaves 2 and uses index 0, and the last uses index 2. The clamp keeps the index
            // inside the array when JumpCount and the array length differ.
            int index = Mathf.Clamp(BalanceSettings.ActiveSettings.jumpProperties.JumpStrength.Length - 1 - jumpCount, 
                                    0, BalanceSettings.ActiveSettings.jumpProperties.JumpStrength.Length - 1);
            // bounceUpgrade 1.5 with BounceUpgradeEffect 0.4 gives (0.5*0.4)+1 = 1.2;
            // bounceUpgrade 1 gives 1.
            float jumpEffectMultiplier = (CharacterManager.Instance.runProperties.bounceUpgrade - 1) * 
                                         BalanceSettings.ActiveSettings.jumpProperties.BounceUpgradeEffect + 1;
            // Direction follows the current velocity, normalised only when faster than 1 so slow
            // balls give a weaker push, then its y is replaced with 0.5 before scaling.
            jumpForce = rigid.velocity;
            if (jumpForce.sqrMagnitude > 1) {
                jumpForce.Normalize();
            }
            Debug.Log("Jump effect amplified by " + jumpEffectMultiplier);
            jumpForce.y = baseJumpForce.y;
            jumpForce *= BalanceSettings.ActiveSettings.jumpProperties.JumpStrength[index] * jumpEffectMultiplier;
            rigid.AddForce(jumpForce);
            StartCoroutine(RecordHitNextFrame());
            // Recorded before the physics step applies the force; RecordHitNextFrame adds a later
            // sample.
            runData.AddBallHit(currentFixedFrame, new BallHit(transform.position, rigid.velocity));

            // Hides the trail again after half a second.
            Invoke("DelayDisableJumpTrail", .5f);
            Vibration.Vibrate(Vibration.VibrationType.Medium);
        }
        
        public void DoBouncerJump ()
        {
            PickupUpgradeManager.PickupUpgrade upgrade = PickupUpgradeManager.Instance.GetPickupUpgrade(PickupUpgradeManager.PickupType.BOUNCER);
            // Upgrade level 0 gives a factor of 1; level n uses Values[n-1].
            float upgradeFactor = upgrade.CurrentUpgradeLevel > 0? upgrade.Values[upgrade.CurrentUpgradeLevel - 1] : 1;

			// bounceAngle 30 gives weight 1/3 and a direction of (0, 1/3, 2/3) normalised, which
			// is then scaled by bounceStrength and the upgrade factor.
			float weight = (BalanceSettings.ActiveSettings.pickupProperties.bouncerPickupProperties.bounceAngle / 90f);
			Vector3 bouncerForce = new Vector3(0f, weight, 1f - weight).normalized * BalanceSettings.ActiveSettings.pickupProperties.bouncerPickupProperties.bounceStrength * upgradeFactor;
			Debug.Log(currentFixedFrame + "DoBouncerJump before:" + rigid.velocity);
            rigid.AddForce(bouncerForce);
            StartCoroutine(RecordHitNextFrame());
        }

        IEnumerator RecordHitNextFrame()
        {
            // Waits one frame, then records the state stamped with the fixed-step count minus one.
            yield return null;
            runData.AddBallHit(currentFixedFrame - 1, new BallHit(transform.position, rigid.velocity));
			Debug.Log(currentFixedFrame + "DoBouncerJump after:" + rigid.velocity);
        }

        /// <summary>
        /// Replaces the visible child mesh with a fresh instance of the ball prefab at the local
        /// origin with identity rotation and unit scale; FixedUpdate spins whatever mesh holds.
        /// </summary>
        public void SwapOutBall(GameSettings._BallProperties._BallData ball) {
            if (mesh) {
                Destroy(mesh.gameObject);
            }
            ballData = ball;
            GameObject go = Instantiate(ball.ballPrefab, transform);
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            mesh = go.transform;
        }

        private void DelayDisableJumpTrail() {
            if(jumpTrail) {
                jumpTrail.SetActive(false);
            }
        }
    }
}

[System.Serializable]
public class BallHit {
	[SerializeField]
	public Vector3 position;
	[SerializeField]
	public Vector3 velocity;

	public BallHit() {}
	public BallHit(Vector3 position, Vector3 velocity) {
		this.position = position;
		this.velocity = velocity;
	}
}
