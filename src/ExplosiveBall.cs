using UnityEngine;

public class ExplosiveBall : MonoBehaviour
{
    public Rigidbody rigid;
    RaycastHit hit;
    int layerMask;
    Vector3 prevPos;
    Vector3 prevPos2;

    Destructible destruct;

    // Start is called before the first frame update
    void Start()
    {
        layerMask = LayerMask.GetMask("ChallengeColliders");
        // The first sweep starts where the ball is, not at the world origin.
        prevPos = transform.position;
    }

    private void LateUpdate()
    {
        Debug.DrawLine(transform.position, prevPos, Color.cyan, 1f);
        // Sweeps a 0.225-radius sphere back along the path since the last LateUpdate, so colliders
        // passed within one fast frame are still hit. Trigger colliders count too.
        if (Physics.SphereCast(transform.position, .225f, prevPos - transform.position, out hit, (transform.position - prevPos).magnitude, layerMask, QueryTriggerInteraction.Collide))
        {
            destruct = hit.transform.GetComponent<Destructible>();
            if (destruct)
            {
                destruct.DestroyObject(this.gameObject);
                
            }
        }
        prevPos2 = prevPos;
        // Stored after the cast, so the next frame sweeps exactly the distance moved since this
        // one.
        prevPos = transform.position;
    }
}
