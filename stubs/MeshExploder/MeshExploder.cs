// Stand-in for the Mesh Exploder asset: Explode spawns the exploded copy of this object's mesh (a
// separate GameObject, returned) that removes itself once its fragments have faded.
using UnityEngine;

public class MeshExploder : MonoBehaviour
{
    public float fadeWaitTime = 1f;
    public float fadeTime = 1f;

    Mesh mesh;
    Material material;

    // Takes the mesh and material to explode from this object's MeshFilter and MeshRenderer.
    public void SetupMeshExploder()
    {
        mesh = GetComponent<MeshFilter>().mesh;
        material = GetComponent<MeshRenderer>().material;
    }

    public GameObject Explode()
    {
        if (mesh == null) SetupMeshExploder();
        var exploded = new GameObject(gameObject.name + " (Exploded)");
        exploded.transform.position = transform.position;
        exploded.transform.rotation = transform.rotation;
        exploded.transform.localScale = transform.lossyScale;
        exploded.AddComponent<MeshFilter>().mesh = mesh;
        exploded.AddComponent<MeshRenderer>().material = material;
        Destroy(exploded, fadeWaitTime + fadeTime);
        return exploded;
    }
}
