/*
 * Keeps a looping track of chunk prefabs laid out along local z around the ball. Start picks a
 * list of resource names and a coroutine loads them, asynchronously or synchronously, then builds
 * a fixed pool of instances in chunkInstances. FixedUpdate waits until loading finishes and
 * GameManager exists, and activates the first chunkMax instances once. On each later physics step
 * it compares the travelled distance with chunkPos: it adds a chunk ahead while the ball moves
 * forward, and restores one behind while it moves back. activeChunks is a sliding window of
 * chunkMax instances, and chunkCounter is a cursor into the pool treated as a ring.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Alrenix.Baseball
{
	public class ChunksManager: MonoBehaviour
	{

		public static ChunksManager Instance;

		public bool Loaded {  get { return this.loaded; } }


		public bool LoadAsync = true;

		[SerializeField] private int chunkMax = 3;

		private int chunkCounter = 0;
		private List<GameObject> chunks;
		private GameObject[] chunkInstances;
		private List<GameObject> activeChunks;
		private float chunkStartPos;
		private float chunkPos;
		private float chunkMinPos;
		private float chunkSize;
		private bool loaded;
		private bool hasInited;
		private Vector3 chunkSpawnPos = Vector3.zero;

		private ResourceRequest[] resourceLoad;
		private int loadMax;
		/// <summary>
		/// Averages the progress of each request. Null slots count as zero but still count in the
		/// divisor, so synchronous loading reports 0.
		/// </summary>
		public float LoadProgress { get { return this.resourceLoad == null ? 0f : this.GetResourceLoadProgress(); } }

		private float GetResourceLoadProgress()
		{
			float progress = 0f;
			int length = resourceLoad.Length;
			for (int i = 0; i < length; i++)
			{
				if (this.resourceLoad[i] != null) progress += this.resourceLoad[i].progress;
			}

			if (length > 0)
			{
				return progress / length;
			}
			return 0f;
		}

		private void Awake()
		{
			if (Instance != null)
			{

				// Only this component is removed, not its GameObject; the first instance stays the
				// singleton.
				DestroyImmediate(this);
				return;
			}

			Instance = this;
			DontDestroyOnLoad(gameObject);
		}

		private void Start()
		{
			if (!SplitTestManager.IsInCohort("ImprovedChunks"))
			{
				LoadChunks(BalanceSettings.ActiveSettings.chunksProperties.Chunks);
			}
			else
			{
				if (BalanceSettings.ActiveSettings.chunksProperties.ImprovedChunks.Length > 0)
				{
					LoadChunks(BalanceSettings.ActiveSettings.chunksProperties.ImprovedChunks);
				}
				else
				{
					Debug.LogWarning("No improved chunks available! Fallback to default.");
					LoadChunks(BalanceSettings.ActiveSettings.chunksProperties.Chunks);
				}
			}
		}

		private void FixedUpdate()
		{
			if (!loaded)
			{
				return;
			}

			if (GameManager.Instance == null)
			{
				return;
			}

			if (!hasInited)
			{
				Init();
			}

			float dist = DistanceManager.Instance.CurrentDistance;

			// Shifts the distance ahead by the extra chunks beyond three. For example, chunkMax 5
			// with chunkSize 100 adds 200, so chunks are requested earlier.
			dist += (chunkMax - 3) * chunkSize;

			if (Ball.Instance.rigid.velocity.z > Mathf.Epsilon)
			{
				// chunkPos is the z where the next chunk ahead goes; a chunk is added once the
				// shifted distance passes it by more than 10.
				if (dist > chunkPos + 10f)
				{
					AddChunk();
				}
			}
			else if (Ball.Instance.rigid.velocity.z < -Mathf.Epsilon && Ball.Instance.isActive)
			{
				// Reverts only beyond 75 and when the distance drops more than 10 below the start
				// of the last window chunk.
				if (dist > 75f && dist < chunkPos - chunkSize - 10f)
				{
					RevertChunk();
				}
			}
		}

		private void Init()
		{
			// These are the instances GenerateChunks positioned; if at least one chunk loaded, the
			// duplication in loading makes the pool at least chunkMax + 1 long.
			for (int i = 0; i < chunkMax; i++)
			{
				chunkInstances[i].SetActive(true);
			}

			hasInited = true;
		}

		public void Reset()
		{
			// Resetting chunkCounter to 0 rebuilds the window from pool instances 0 to chunkMax -
			// 1, which StartChunk activates directly.
			chunkMinPos = chunkPos = chunkStartPos;

			chunkCounter = 0;

			for (int i = 0; i < activeChunks.Count; i++)
			{
				activeChunks[i].SetActive(false);
			}

			activeChunks.Clear();


			for (int i = 0; i < chunkMax; i++)
			{
				StartChunk();
			}
		}

		#region Loading

		private void LoadChunks(string[] chunkNameList)
		{
			// Debug chunk sets replace the configured list, except for the "default" name.
			if (DebugManager.CustomChunkSetsEnabled)
			{
				if (DebugManager.CustomChunkSetName == "mixed chunks")
				{
					chunkNameList = DebugManager.Instance.GetMixedChunkSet();

				}
				else if (DebugManager.CustomChunkSetName != "default")
				{
					chunkNameList = DebugManager.CustomChunkSetArray;
				}
			}

			StartCoroutine(LoadChunksCoroutine(chunkNameList));
		}

		private System.Collections.IEnumerator LoadChunksCoroutine(string[] chunkNameList)
		{
			chunks = new List<GameObject>();

			int chunkCount = chunkNameList.Length;
			resourceLoad = new ResourceRequest[chunkCount];

			for (int i = 0; i < chunkCount; i++)
			{
				string chunkName = chunkNameList[i];

				if (LoadAsync)
				{
					resourceLoad[i] = Resources.LoadAsync(chunkName, typeof(GameObject));
					resourceLoad[i].priority = 0;
				}
				else
				{
					GameObject chunk = Resources.Load(chunkName, typeof(GameObject)) as GameObject;

					if (chunk == null)
					{
						Debug.LogWarning("Chunk not found: " + chunkName + "!");

						continue;
					}
					else
					{

						Debug.Log("Successfully loaded chunk: " + chunkName);
					}

					chunks.Add(chunk);
				}
			}

			if (LoadAsync)
			{
				for (int i = 0; i < chunkCount; i++)
				{
					string chunkName = chunkNameList[i];

					// Requests were all started above, so waiting on them in order lets later ones
					// keep loading meanwhile.
					yield return resourceLoad[i];

					GameObject chunk = resourceLoad[i].asset as GameObject;

					if (chunk == null)
					{
						Debug.LogWarning("Chunk not found: " + chunkName + "!");

						continue;
					}
					else
					{
						Debug.Log("Successfully loaded chunk: " + chunkName);
					}

					chunks.Add(chunk);
				}
			}




			chunkMax = BalanceSettings.ActiveSettings.chunksProperties.ChunkMax;

			int counter = 0;

			// Doubles the list until it holds at least chunkMax + 1 prefabs, e.g. 2 becomes 4 for
			// chunkMax 3. It gives up after nine doublings, and an empty list stays empty.
			while (chunks.Count < chunkMax + 1 && ++counter < 10)
			{
				chunks.AddRange(chunks);
			}

			chunkPos = chunkMinPos = chunkStartPos = BalanceSettings.ActiveSettings.chunksProperties.ChunkStartOffset;
			chunkSize = BalanceSettings.ActiveSettings.chunksProperties.ChunkSize;

			activeChunks = new List<GameObject>();

			// Sized to the duplicated list, so one prefab can have several instances.
			chunkInstances = new GameObject[chunks.Count];

			// Must follow the activeChunks assignment, since Clear uses that list.
			Clear();

			Debug.Log("Done initializing chunks.");

			loaded = true;
		}

		#endregion



		private void Clear()
		{
			chunkMinPos = chunkPos = chunkStartPos;

			foreach (Transform child in transform)
			{
				// A child named "baseChunk" survives clearing.
				if (child.name == "baseChunk")
				{
					continue;
				}

				Destroy(child.gameObject);
			}


			activeChunks.Clear();
			GenerateChunks();
		}

		private void GenerateChunks()
		{
			chunkPos = chunkStartPos;

			int i = 0;

			for (i = 0; i < chunkMax; i++)
			{
				chunkSpawnPos.z = chunkPos;

				// Leaves chunkCounter at chunkMax, so the first AddChunk takes the first unused
				// instance.
				GameObject newChunk = Instantiate(chunks[chunkCounter++], this.transform);
				newChunk.SetActive(false);
				newChunk.transform.localPosition = chunkSpawnPos;

				activeChunks.Add(newChunk);

				chunkPos += chunkSize;

				chunkInstances[i] = newChunk;
			}

			// The rest of the pool is created inactive and unpositioned until AddChunk or
			// RevertChunk places it.
			for (; i < chunks.Count; i++)
			{

				GameObject newChunk = Instantiate(chunks[i], this.transform);
				newChunk.SetActive(false);

				chunkInstances[i] = newChunk;
			}
		}

		private void StartChunk()
		{
			chunkSpawnPos.z = chunkPos;

			GameObject newChunk = chunkInstances[chunkCounter++];
			chunkCounter %= chunkInstances.Length;

			newChunk.SetActive(true);
			newChunk.transform.localPosition = chunkSpawnPos;

			activeChunks.Add(newChunk);

			chunkPos += chunkSize;
		}

		private void AddChunk()
		{
			chunkSpawnPos.z = chunkPos;

			int index = chunkCounter++;

			chunkCounter %= chunkInstances.Length;

			GameObject newChunk = chunkInstances[index];

			// Even when hidden, the instance still joins the window and the cursor still advances,
			// so the ring stays in step.
			if (!BallTooHighForChunk())
			{
				newChunk.SetActive(true);
				newChunk.transform.localPosition = chunkSpawnPos;
			}

			activeChunks.Add(newChunk);

			chunkPos += chunkSize;
			chunkMinPos += chunkSize;

			// Dropping the oldest entry keeps the window at chunkMax.
			if (activeChunks[0].activeSelf)
			{
				activeChunks[0].SetActive(false);
			}

			activeChunks.RemoveAt(0);
		}

		private void RevertChunk()
		{
			chunkSpawnPos.z = chunkMinPos - chunkSize;

			// Picks the instance just before the window front. With pool 6, window 3 and
			// chunkCounter 4 (window 1, 2, 3), chunkCounter becomes 3 and index becomes 0. Adding
			// the pool length keeps a negative result in range.
			int index = --chunkCounter - activeChunks.Count;

			index += chunkInstances.Length;

			index %= chunkInstances.Length;

			GameObject chunkToRevive = chunkInstances[index];

			chunkCounter += chunkInstances.Length;
			chunkCounter %= chunkInstances.Length;


			if (!BallTooHighForChunk())
			{
				chunkToRevive.SetActive(true);
				chunkToRevive.transform.localPosition = chunkSpawnPos;
			}

			activeChunks.Insert(0, chunkToRevive);

			chunkPos -= chunkSize;
			chunkMinPos -= chunkSize;



			// Removing the newest entry frees instance chunkCounter for the next AddChunk.
			if (activeChunks[activeChunks.Count - 1].activeSelf)
			{
				activeChunks[activeChunks.Count - 1].SetActive(false);
			}

			activeChunks.RemoveAt(activeChunks.Count - 1);
		}

		private bool BallTooHighForChunk()
		{
			// True when y exceeds 2500, the downward speed is below the horizontal speed, and that
			// speed exceeds 100.
			return Ball.Instance.rigid.position.y > 2500f && -Ball.Instance.rigid.velocity.y < Mathf.Abs(Ball.Instance.rigid.velocity.z) && Mathf.Abs(Ball.Instance.rigid.velocity.z) > 100f;
		}
	}
}
