/*
 * Spawns collectible pickups for a ball flight in two ways. Ground pickups are queued one at a
 * time through AddGroundPickup. The next Update turns them into spawned objects, one spawn per
 * interval of queued entries, and reuses pooled objects before instantiating new ones. Air pickups
 * are placed by tracing the ball's launch position and velocity step by step to the ground,
 * dropping objects along the path at a spacing set by balance settings. Spawn rates and prefab
 * sets depend on upgrade levels read from PickupUpgradeManager, so InitializeAvailableTypes must
 * run again whenever those levels change.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Alrenix.Baseball
{
    using DailyChallenges;

    // Handles loading of pickups
    //  Ground pickups queue them up on ball drop
    //  Air pickups are simulated along ball's trajectory
    public class PickupManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so the most recently woken PickupManager becomes the instance.
        /// </summary>
        public static PickupManager Instance;

        public bool enabled { get { return true; } }

        public GameObject GroundPrefab;
        public GameObject AirPrefab;

        public Transform GroundHolder;
        public Transform AirHolder;

        /// <summary>
        /// Filled by AddGroundPickup and drained completely by ProcessGroundPickupQueue. Each entry
        /// only supplies a position and a parent; the spawned pickup is a separate object.
        /// </summary>
        IList<Pickup> groundPickupQueue;
        List<Pickup> airPickupQueue;

        /// <summary>
        /// Holds the objects spawned by the latest ground batch. ProcessGroundPickupQueue replaces
        /// the list for every batch, so ResetCurrentPickups destroys only that batch.
        /// </summary>
        List<GameObject> activePickups = new List<GameObject>();
        /// <summary>
        /// Deactivated ground pickups handed back through DisablePickup; they are reused front
        /// first before anything new is instantiated.
        /// </summary>
        List<GameObject> pickupPool = new List<GameObject>();

        /// <summary>
        /// Prefab sets that InitializeAvailableTypes filters down to the pickup kinds the player
        /// currently has access to.
        /// </summary>
        GameObject[] groundPickupTypes;
        GameObject[] airPickupTypes;

        /// <summary>
        /// Snapshot of the last batch, taken before shuffling, which ResetCurrentPickups uses to
        /// replay that batch.
        /// </summary>
        List<Pickup> groundPickupQueueCopy = new List<Pickup>();

        /// <summary>
        /// Counts queued ground entries until the next spawn. It is reset only in
        /// InitializeAvailableTypes and after a spawn, so a partial count carries over into the
        /// next batch.
        /// </summary>
        int groundPickupIntervalCounter;
        int groundPickupInterval;

        /// <summary>
        /// Air counterpart of the ground counter, reset to airPickupInterval at the start of every
        /// simulation.
        /// </summary>
        int airPickupIntervalCounter;
        int airPickupInterval;

        [Header("Editor only!")]
        public bool debugForceEnable;

        void Awake()
        {
            debugForceEnable = false;

            Instance = this;

            groundPickupQueue = new List<Pickup>();
            airPickupQueue = new List<Pickup>();
        }

        #region pickupLoading
        // Disable a currency pickup so it can be reused, rather than Instantiating new object
        public void DisablePickup(GameObject pickup)
        {
            // A pooled object keeps its last parent and position until ProcessGroundPickupQueue
            // moves and reactivates it.
            pickupPool.Add(pickup);
            pickup.SetActive(false);
        }

        public void ResetCurrentPickups()
        {
            // Clear the zone if the player changes their perks (so that pickupprefabs are loaded with correct rareness)
            foreach (GameObject p in activePickups)
            {
                Destroy(p);
            }

            InitializeAvailableTypes();

            // Fresh lists drop the pooled objects too, so the replayed batch is instantiated from
            // the rebuilt type set instead of reusing objects of the old types.
            pickupPool = new List<GameObject>();
            activePickups = new List<GameObject>();
            // Queues the last processed batch again so the next Update respawns it with the new
            // types. Before the first batch the copy is empty.
            groundPickupQueue = new List<Pickup>(groundPickupQueueCopy);
        }

        void Start()
        {
            InitializeAvailableTypes();
    
            // Air pickups are parented to AirHolder, so moving AirHolder under the DistanceScaler
            // object makes them follow that object's transform.
            AirHolder.SetParent(DistanceScaler.Instance.transform);
        }

        /// <summary>
        /// Rebuilds the prefab sets and the ground interval from the active balance settings and
        /// current upgrades. The counter is also reset, so the next ground spawn comes only after a
        /// full interval of queued entries.
        /// </summary>
        public void InitializeAvailableTypes()
        {
            if (pickupPool == null)
            {
                pickupPool = new List<GameObject>();
            }

            // Get all types of ground pickups
            var luckPickup = PickupUpgradeManager.Instance.GetPickupUpgrade(PickupUpgradeManager.PickupType.LUCK);
            int luckBonus = 0;
            if (luckPickup.CurrentUpgradeLevel > 0)
            {
                // Upgrade levels index Values from 1, so level 2 reads Values[1], and level 0
                // gives no bonus. Example: a GroundPickupInterval of 5 with a luck value of 2
                // gives an interval of 3, which means a spawn on every third queued entry.
                luckBonus = (int)luckPickup.Values[luckPickup.CurrentUpgradeLevel - 1];
            }

            groundPickupTypes = BalanceSettings.ActiveSettings.pickupProperties.GroundPickups;
            groundPickupInterval = BalanceSettings.ActiveSettings.pickupProperties.GroundPickupInterval - luckBonus;
            groundPickupIntervalCounter = groundPickupInterval;

            // Get all types of air pickups
            airPickupTypes = BalanceSettings.ActiveSettings.pickupProperties.AirPickups;

            // Filtering checks the PickupItem component on each prefab, so a locked kind is
            // removed from every list it appears in while the remaining kinds keep equal random
            // chances.
            if (!PickupBouncerAvailable())
            {
                groundPickupTypes = groundPickupTypes.Where(go => go.GetComponent<PickupItem>().pickupType != PickupItem.PickupType.Bouncer).ToArray();
            }

            if (!PickupSoftCurrencyAvailable())
            {
                airPickupTypes = airPickupTypes.Where(go => go.GetComponent<PickupItem>().pickupType != PickupItem.PickupType.SoftCurrency).ToArray();
                groundPickupTypes = groundPickupTypes.Where(go => go.GetComponent<PickupItem>().pickupType != PickupItem.PickupType.SoftCurrency).ToArray();
            }

            if (!PickupHardCurrencyAvailable())
            {
                airPickupTypes = airPickupTypes.Where(go => go.GetComponent<PickupItem>().pickupType != PickupItem.PickupType.HardCurrency).ToArray();
                groundPickupTypes = groundPickupTypes.Where(go => go.GetComponent<PickupItem>().pickupType != PickupItem.PickupType.HardCurrency).ToArray();
            }
        }

        bool PickupBouncerAvailable()
        {
            // A kind is available when the balance settings enable it, when the player is outside
            // the UpgradeablePickups cohort, or when its upgrade has reached at least level 1.
            return BalanceSettings.ActiveSettings.pickupProperties.enableBouncerPickup
                || !SplitTestManager.IsInCohort("UpgradeablePickups")
                || PickupUpgradeManager.Instance.GetPickupUpgrade(PickupUpgradeManager.PickupType.BOUNCER).CurrentUpgradeLevel > 0;
        }

        bool PickupSoftCurrencyAvailable()
        {
            return BalanceSettings.ActiveSettings.pickupProperties.enableSoftCurrencyPickup
                || !SplitTestManager.IsInCohort("UpgradeablePickups")
                || PickupUpgradeManager.Instance.GetPickupUpgrade(PickupUpgradeManager.PickupType.SOFT_CURRENCY).CurrentUpgradeLevel > 0;
        }

        bool PickupHardCurrencyAvailable()
        {
            // Hard currency has no balance switch, so inside the cohort its availability depends
            // only on its upgrade level.
            return !SplitTestManager.IsInCohort("UpgradeablePickups")
                || PickupUpgradeManager.Instance.GetPickupUpgrade(PickupUpgradeManager.PickupType.HARD_CURRENCY).CurrentUpgradeLevel > 0;
        }


#endregion

        public void OnGameStart()
        {
        }

        public void OnGameEnd()
        {
            if (!enabled) return;

            // Children are destroyed whether active or inactive. A pooled entry destroyed here
            // becomes null and is discarded by the null check the next time the pool is drawn.
            foreach (Transform child in GroundHolder)
            {
                Destroy(child.gameObject);
            }

            foreach (Transform child in AirHolder)
            {
                Destroy(child.gameObject);
            }
        }

        public void AddGroundPickup(Pickup pickup)
        {
            if (enabled)
            {
                // Only queues the entry; spawning waits for the next Update, so several drops in
                // one frame form a single shuffled batch.
                groundPickupQueue.Add(pickup);
            }
            else
            {
                Destroy(pickup.gameObject);
            }
        }

        /// <summary>
        /// These three fields describe the launch to trace. SimulateAirPath reads them only while
        /// isDirty is true and then clears it, so each launch is traced once.
        /// </summary>
        [HideInInspector]
        public bool isDirty = true;
        [HideInInspector]
        public Vector3 vel;
        [HideInInspector]
        public Vector3 pos;

        #region Update
        void Update()
        {
            if (enabled)
            {
                // The type check keeps Random.Range from indexing an empty prefab array when every
                // ground kind has been filtered out; in that case the queued entries simply wait.
                if (groundPickupQueue.Count > 0 && groundPickupTypes.Length > 0)
                {
                    ProcessGroundPickupQueue();
                }
            }
            else
            {
                gameObject.SetActive(false);
            }

            // Called every frame, but it returns at once unless isDirty has been set.
            SimulateAirPath();

            // UPDATE ANIMATIONS
            int count = PickupAnimation.anims.Count;
            for (int i = 0; i < count; i++)
            {
                PickupAnimation.anims[i].DoUpdate();
            }
        }

        GameObject spawnedObject;

        void ProcessGroundPickupQueue()
        {
            activePickups = new List<GameObject>();
            
            // Copied before shuffling, so a replay through ResetCurrentPickups starts from arrival
            // order and is shuffled again.
            groundPickupQueueCopy = new List<Pickup>(groundPickupQueue);

            // Shuffle so that the spacing of pickups feels natural
            groundPickupQueue.Shuffle();

            while (groundPickupQueue.Count > 0)
            {
                // Every queued entry uses up one slot of the interval. Example: with an interval
                // of 3 and the counter at 3, the first entry drops it to 2 and the second to 1.
                // The third spawns and resets the counter to 3, giving one pickup per three
                // entries. An interval of 1 or less spawns on every entry.
                if (groundPickupIntervalCounter <= 1)
                {
                    // The new pickup is placed one unit above the queued entry and shares that
                    // entry's parent.
                    Vector3 spawnPos = groundPickupQueue[0].transform.position + Vector3.up;
                    if (pickupPool.Count > 0)
                    {
                        // A pool entry destroyed elsewhere reads as null. It is removed without
                        // spawning anything, yet the slot is still spent because the counter
                        // resets below.
                        if (pickupPool[0] != null)
                        {
                            pickupPool[0].SetActive(true);
                            pickupPool[0].transform.position = spawnPos;
                            pickupPool[0].transform.SetParent(groundPickupQueue[0].transform.parent);
                            activePickups.Add(pickupPool[0]);
                        }

                        pickupPool.RemoveAt(0);
                    }
                    else
                    {
                        // A new random prefab is used only when the pool is empty; reused objects
                        // keep the type they already had.
                        var pickupToSpawn = groundPickupTypes[Random.Range(0, groundPickupTypes.Length)];
                        if (pickupToSpawn != null)
                        {
                            spawnedObject = Instantiate(pickupToSpawn, spawnPos, Quaternion.identity);
                            spawnedObject.transform.SetParent(groundPickupQueue[0].transform.parent);
                            activePickups.Add(spawnedObject);
                        }
                    }

                    groundPickupIntervalCounter = groundPickupInterval;
                }
                else
                {
                    groundPickupIntervalCounter--;
                }

                // The front entry is removed on every pass, so the loop ends after exactly one
                // pass over the batch.
                groundPickupQueue.RemoveAt(0);
            }
        }

        /// <summary>
        /// Traces the flight twice with the same stepping: first to find the step where the ball
        /// drops below y = 0, then again up to that step to place pickups.
        /// </summary>
        public void SimulateAirPath()
        {
            if (!enabled) return;
            if (!isDirty) return;

            isDirty = false;

            airPickupQueue.Clear();

            if (vel == Vector3.zero) return;

            Vector3 start = pos;

            Vector3 p1 = start;

            Vector3 lastPickupPos = start;

            Vector3 tmpVel = vel;

            float fdtime = Time.fixedDeltaTime;

            // Each fixed step scales the per-step displacement by dragFactor and adds gravity
            // times dt squared, so both loops add displacements directly. Example: dt 0.02 and
            // drag 0.5 give a factor of 0.99.
            float dragFactor = 1f - fdtime * Ball.Instance.rigid.drag;

            Vector3 gravityStep = Physics.gravity * fdtime * fdtime * dragFactor;
            Vector3 stepDisplacement = tmpVel * fdtime;

            // Spacing regulation for air pickups

            // Distance between air pickups
            float minDistance = CharacterManager.Instance.perfectHit ? BalanceSettings.ActiveSettings.pickupProperties.AirPickupMinimumDistancePerfect :
                BalanceSettings.ActiveSettings.pickupProperties.AirPickupMinimumDistance;

            // Distance from ball where pickups start spawning
            float minRadiusDistance = BalanceSettings.ActiveSettings.pickupProperties.AirPickupStartDistance;

            float pickupHeight = BalanceSettings.ActiveSettings.pickupProperties.AirPickupMinimumHeight;

            int pickupCount = 0;

            airPickupInterval = BalanceSettings.ActiveSettings.pickupProperties.AirPickupInterval;

            airPickupIntervalCounter = airPickupInterval;

            // Stays at 10000 if the path never drops below zero within that many steps; in that
            // case p1 is simply the last traced point.
            int stepLimit = 10000;

            for (int i = 0; i < 10000; i++)
            {
                stepDisplacement *= dragFactor;
                stepDisplacement += gravityStep;

                p1 += stepDisplacement;

                if (p1.y < 0f)
                {
                    stepLimit = i;
                    break;
                }
            }

            PickupUpgradeManager.PickupUpgrade luckPickup = PickupUpgradeManager.Instance.GetPickupUpgrade(PickupUpgradeManager.PickupType.LUCK);
            int luckBonus = 0;
            if (luckPickup.CurrentUpgradeLevel > 0)
            {
                luckBonus = (int)luckPickup.Values[luckPickup.CurrentUpgradeLevel - 1];
            }

            int max = BalanceSettings.ActiveSettings.pickupProperties.AirPickupMax + luckBonus;

            // The landing distance is the straight line from the launch point to the first point
            // below ground.
            float dist = Vector3.Distance(p1, start);
            // Example: a landing distance of 100, a start distance of 10 and a max of 9 give a
            // spacing of 10. With a minimum spacing of 6, the spacing becomes 10, spreading the
            // pickups over the whole flight instead of bunching them near the start.
            float evenSpacing = (dist - minRadiusDistance) / max;

            // Adjust next minimum distance dynamically depending on trajectory
            if (evenSpacing > minDistance)
            {
                minDistance = evenSpacing;
            }

            // Restarts the trace from the launch state for the placement pass.
            stepDisplacement = tmpVel * fdtime;
            p1 = start;

            for (int i = 0; i < stepLimit; i++)
            {
                stepDisplacement *= dragFactor;
                stepDisplacement += gravityStep;

                p1 += stepDisplacement;

                // A step qualifies only when it is past the start radius, at least minDistance
                // from the last pickup (the launch point at first), inside the world's x bounds,
                // and at or above the minimum height.
                if (Vector3.Distance(start, p1) >= minRadiusDistance && Vector3.Distance(lastPickupPos, p1) >= minDistance && p1.x >= WorldBorder.MinX && p1.x <= WorldBorder.MaxX && p1.y >= pickupHeight)
                {
                    // Qualifying steps count down like the ground interval, so only every
                    // airPickupInterval-th qualifying step places a pickup.
                    if (airPickupIntervalCounter <= 1)
                    {
                        airPickupIntervalCounter = airPickupInterval;

                        var pickupToSpawn = airPickupTypes[Random.Range(0, airPickupTypes.Length)];

                        var spawnedObject = Instantiate(pickupToSpawn, p1, Quaternion.identity);
                        spawnedObject.transform.SetParent(AirHolder);
                        spawnedObject.name = "AirPickup" + (++pickupCount);

                        lastPickupPos = p1;

                        // Stops once the luck-adjusted maximum has been placed; otherwise
                        // placement ends at the landing step.
                        if (pickupCount >= BalanceSettings.ActiveSettings.pickupProperties.AirPickupMax + luckBonus)
                        {
                            Debug.Log("Placed " + pickupCount + " pickups, done!");
                            break;
                        }
                    }
                    else
                    {
                        airPickupIntervalCounter--;
                    }
                }
            }
        }
#endregion
    }
}
