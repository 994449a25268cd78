/*
 * Replays the saved best run: StartPlayBack(float) loads the recorded RunData from storage, waits
 * the configured launch delay, then the private overload applies the run's drag, bounciness and
 * ball model. While playing, FixedUpdate copies the recorded position and velocity for each
 * physics step by frame index. The ball model is swapped for a copy using ghost materials, and a
 * best-distance indicator rides along as a child of that copy.
 */
using Alrenix.Baseball;
using Sirenix.OdinInspector;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GhostBall : MonoBehaviour
{
    public RunData runData;
    private bool isPlaying;
    private int currentFrame;
    public Rigidbody rigid;
    public SphereCollider sphereCollider;
    public Transform mesh;
    public TrailRenderer trailRenderer;
    public GameObject bestDistanceIndicator;
    Material sourceMat;
    string currentBall;

    [ReadOnly]
    public string[] ghostMaterialsNames;

    [ReadOnly]
    public Material[] ghostMaterials;
    BallHit ballHit;

    private void Start()
    {
        // The field is replaced with a scene instance, so later code moves the copy, not the
        // prefab.
        bestDistanceIndicator = Instantiate(bestDistanceIndicator);
        bestDistanceIndicator.SetActive(false);
    }

    private void StartPlayBack(RunData runData)
    {
        this.runData = runData;
        rigid.drag = runData.Drag;
        sphereCollider.material.bounciness = runData.Bounciness;
        rigid.useGravity = true;
        currentFrame = 0;
        SwapOutBall(runData.BallName);
        isPlaying = true;
    }

    public void StartPlayBack(float distanceUpgrades)
    {
        if (!GameSettings.Features.GhostBall)
        {
            gameObject.SetActive(false);
            bestDistanceIndicator.SetActive(false);
            return;
        }
        gameObject.SetActive(true);
        bestDistanceIndicator.SetActive(true);

        // With no saved ghost, no new playback is scheduled.
        if (ES2.Exists("BestRunGhost"))
        {
            string bestRunJson = ES2.Load<string>("BestRunGhost");
            runData = JsonUtility.FromJson<RunData>(bestRunJson);
            StartCoroutine(StartPlaybackDelayed(GameSettings.GeneralSettings.GhostBallLaunchDelay));
           
        }
    }

    IEnumerator StartPlaybackDelayed(float delay)
    {
        yield return new WaitForSeconds(delay);
        StartPlayBack(runData);
    }

    private void FixedUpdate()
    {
        if (!GameSettings.Features.GhostBall)
        {
            return;
        }

        if (!isPlaying)
        {
            return;
        }

        if (runData.hasDataForFrame(currentFrame))
        {
            ballHit = runData.GetBallHit(currentFrame);
            transform.position = ballHit.position;
            rigid.velocity = ballHit.velocity;

            // When the recorded velocity is zero, gravity and the trail are turned off so the ball
            // stays at the recorded spot.
            if (ballHit.velocity.Equals(Vector3.zero))
            {
                rigid.useGravity = false;
                trailRenderer.enabled = false;
            }

            if (currentFrame == 0)
            {
                trailRenderer.enabled = true;
            }
        }

        // The counter advances every step, including after the recording runs out, when position
        // and velocity are no longer overwritten.
        currentFrame++;


    }

    public void Reset()
    {
        if (!GameSettings.Features.GhostBall)
        {
            return;
        }

        rigid.useGravity = false;
        trailRenderer.enabled = false;
    }

    public void SwapOutBall(string ballName)
    {
        // An unset currentBall skips the check, so the first call always builds a model.
        if (currentBall != null && currentBall != string.Empty)
        {
            if (currentBall == ballName)
            {
                return;
            }
        }
        
        // Detached first because the indicator sits under the old model and would be destroyed
        // with it.
        bestDistanceIndicator.transform.parent = null;

        GameObject ballPrefab = GameSettings.BallProperties.GetBallByName(ballName).ballPrefab;
        
        if (mesh)
        {
            Destroy(mesh.gameObject);
        }

        GameObject newBall = Instantiate(ballPrefab, transform);
        newBall.transform.localPosition = Vector3.zero;
        newBall.transform.localRotation = Quaternion.identity;
        newBall.transform.localScale = Vector3.one;

        MeshRenderer[] meshes = newBall.GetComponentsInChildren<MeshRenderer>();

        foreach (MeshRenderer meshRenderer in meshes)
        {
            // Each shared material name plus _ghost, for example Leather becoming Leather_ghost,
            // must appear in ghostMaterialsNames, whose index picks the matching entry of
            // ghostMaterials.
            meshRenderer.material = ghostMaterials[System.Array.IndexOf(ghostMaterialsNames, meshRenderer.sharedMaterial.name + "_ghost")];
        }

        bestDistanceIndicator.transform.parent = newBall.transform;
        bestDistanceIndicator.transform.localPosition = Vector3.zero;
        currentBall = ballName;
        mesh = newBall.transform;
    }
}
