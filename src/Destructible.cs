/*
 * Destructible makes a scene object destructible when a collider tagged Ball enters its trigger,
 * and it hides or shows the object on request. Start decides whether the object takes part, based
 * on its mesh name and a split-test cohort. It then subscribes to scene loads, and each scene load
 * runs Init. Init caches the colliders and renderer, registers the object with DestructionManager
 * and makes it visible. OnDestroy undoes the registration and the subscription.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Destructible : MonoBehaviour {
	private bool isDestructable = false;

	private MeshCollider meshCollider;
	private BoxCollider boxCollider;
	private MeshRenderer meshRenderer;
	private DailyChallenges.UpdateStatOnCollision updateStatOnCollision;
    private MeshFilter meshFilter;
	private bool initialized = false;

	private bool IsDestructible
	{
		get{
			return isDestructable;
		}
	}

	public void EnableDestruction(){
		meshCollider.enabled = false;
	}

	public void DisableDestruction(){
		meshCollider.enabled = true;
	}

    private bool GetDestructible()
    {
        meshFilter = GetComponent<MeshFilter>();
        // Lamps, benches and large trees are destructible only in the "destroyEverything" cohort.
        // Every other mesh is always destructible.
        switch (meshFilter.sharedMesh.name)
        {
            case "lamp_mesh":
            case "bench":
            case "tree_large_mesh":
                if (SplitTestManager.IsInCohort("destroyEverything")) { return true; } else { return false; }


            default:
                return true; 
        }
    }

	void Start()
	{
        isDestructable = GetDestructible();
		updateStatOnCollision = GetComponent<DailyChallenges.UpdateStatOnCollision>();
		// Set first, so this Awake call subscribes to the scene load that registers the object.
		initialized = true;
		Awake();
	}

	void Awake () {
		// Unity's own Awake runs before Start, while initialized is still false, so that call
		// subscribes nothing.
		if (!initialized)
			return;
		if (IsDestructible) {
			SceneManager.sceneLoaded += SceneInit;
		}
	}

	void SceneInit(Scene scene, LoadSceneMode mode)
	{
		Init();
	}

	void Init()
	{
		if(IsDestructible && DestructionManager.Instance)
		{
			meshCollider = GetComponent<MeshCollider>();
			boxCollider = GetComponent<BoxCollider>();
			meshRenderer = GetComponent<MeshRenderer>();
			DestructionManager.Instance.RegisterDestructible(this);
			OnEnable();
		}
	}

	void OnDestroy()
	{
		if(DestructionManager.Instance)
		{
			DestructionManager.Instance.DeregisterDestructible(this);
		}
		if(IsDestructible)
		{
			SceneManager.sceneLoaded -= SceneInit;
		}
	}

	void OnTriggerEnter(Collider collider)
	{
		Debug.Log("OnTriggerEnter:" + collider.tag+ " tryToDestroy:" +(IsDestructible && collider.CompareTag("Ball")));
		if(IsDestructible && collider.CompareTag("Ball"))
		{
			DestroyObject(collider.gameObject);	
		}
	}

	public void DestroyObject(GameObject ball)
	{
		Debug.Log("DestroyObject Called!");
		// The collision stat counts only when TryDestroy reports success and the stat component
		// exists.
		if(IsDestructible && DestructionManager.Instance && DestructionManager.Instance.TryDestroy(this, ball) && updateStatOnCollision)
		{
			updateStatOnCollision.ObjectDestroyed();
		}
	}

	void OnEnable()
	{
		if(IsDestructible && DestructionManager.Instance)
		{
			// Init may not have run yet, so it is tried here. If the renderer is still missing
			// afterwards, the method gives up.
			if(meshRenderer == null)
			{
				Init();
			}
			if(meshRenderer == null)
				return;
			meshRenderer.enabled = true;
			boxCollider.enabled = true;
		}
	}

	public void Disable()
	{
		if(IsDestructible)
		{
			if(meshRenderer == null)
			{
				Init();
			}
			if(meshRenderer == null)
				return;
			meshRenderer.enabled = false;
			// The renderer is hidden even on an inactive object, but the colliders are turned off
			// only while the object is active in the hierarchy.
			if(!gameObject.activeInHierarchy)
				return;
			meshCollider.enabled = false;
			boxCollider.enabled = false;
		}
	}
}
