// Stand-in for Mesh Baker's MB3_TextureBaker: keeps the list of objects to combine (baking itself is art
// work with nothing to show here).
using System.Collections.Generic;
using UnityEngine;

public class MB3_TextureBaker : MonoBehaviour
{
    public List<GameObject> objsToMesh = new List<GameObject>();

    public virtual List<GameObject> GetObjectsToCombine()
    {
        if (objsToMesh == null) objsToMesh = new List<GameObject>();
        return objsToMesh;
    }
}
