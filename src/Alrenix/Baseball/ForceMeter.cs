using UnityEngine;

namespace Alrenix.Baseball
{
    /// <summary>
    /// The swing meter. Its needle sweeps between minAngle and maxAngle and back along the
    /// balance curve, one way per duration, until a swing pauses it. It also reads the player's
    /// taps on the screen: a tap jumps while the ball can jump, otherwise it asks for a swing.
    /// </summary>
    public class ForceMeter : MonoBehaviour
    {
        public static ForceMeter Instance;

        [Tooltip("Turned to the angle around its local z")]
        public Transform needle;

        /// <summary>
        /// The needle's angle in degrees; it is also the launch angle above the ground.
        /// </summary>
        public float angle { get; private set; }

        bool paused;
        float timer;

        void Awake()
        {
            Instance = this;
        }

        void Update()
        {
            if (!paused)
            {
                BalanceSettings.BalanceVersion._ForceMeter meter = BalanceSettings.ActiveSettings.forceMeter;

                timer += Time.deltaTime;
                float t = meter.curve.Evaluate(Mathf.PingPong(timer / meter.duration, 1f));
                angle = Mathf.Lerp(meter.minAngle, meter.maxAngle, t);

                if (needle)
                {
                    needle.localEulerAngles = new Vector3(0f, 0f, angle);
                }
            }

            if (Input.GetMouseButtonDown(0))
            {
                if (Ball.Instance.CanJump())
                {
                    Ball.Instance.DoJump();
                }
                else
                {
                    // HitStance swings only when no CanSwing bit blocks it.
                    CharacterManager.Instance.HitStance();
                }
            }
        }

        public void Pause()
        {
            paused = true;
        }

        public void Unpause()
        {
            paused = false;
        }

        /// <summary>
        /// The launch force: forward (+z) and up at the needle's angle. Its size runs from minForce
        /// at the farther end of the meter to maxForce in the middle of the perfect range, times
        /// the run's bat strength and strength upgrade. With force 150, bat strength 10 and
        /// upgrade 1.2 at 45 degrees it is (0, 1273, 1273).
        /// </summary>
        public Vector3 GetForce()
        {
            BalanceSettings.BalanceVersion._ForceMeter meter = BalanceSettings.ActiveSettings.forceMeter;
            CharacterManager.RunProperties run = CharacterManager.Instance.runProperties;

            float perfectAngle = (meter.minPerfectAngle + meter.maxPerfectAngle) / 2f;
            float farthest = Mathf.Max(perfectAngle - meter.minAngle, meter.maxAngle - perfectAngle);
            float accuracy = 1f - Mathf.Abs(angle - perfectAngle) / farthest;

            float force = Mathf.Lerp(meter.minForce, meter.maxForce, accuracy) * run.batStrength * run.strengthUpgrade;
            float radians = angle * Mathf.Deg2Rad;

            return new Vector3(0f, Mathf.Sin(radians), Mathf.Cos(radians)) * force;
        }
    }
}
