/*
 * Editor tool that copies the stat-updating objects listed in the attached MB3_TextureBaker into a
 * child of the scene prefab named DailyChallengeColliders. The Odin button runs three steps in
 * order: find or create that child, empty it, then fill it with stripped copies. Because of that
 * order, pressing it again replaces the copies rather than adding to them.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

namespace DailyChallenges
{
    public class AddChallengeCollidersToCombinedMesh : MonoBehaviour
    {
        public Transform prefabInScene;
        private Transform parent;

        [Button]
        [ShowIf("ShowButton")]
        void HandleChallengeColliders()
        {
            GetParentObject();
            RemoveOldChildren();
            CopyColliders();
        }

        bool ShowButton()
        {
            // Hides the button until a prefab is assigned, since every step dereferences
            // prefabInScene.
            return prefabInScene != null;
        }

        void GetParentObject()
        {
            // Only direct children are searched, and if several share the name the last one wins.
            foreach( Transform child in prefabInScene.transform)
            {
                if (child.name == "DailyChallengeColliders")
                {
                    parent = child;
                }
            }
            
            if(parent == null)
            {
                parent = new GameObject("DailyChallengeColliders").transform;
                parent.parent = prefabInScene.transform;
                
            }
        }

        void RemoveOldChildren()
        {
            // DestroyImmediate removes the child at once, so childCount drops on each pass; a
            // deferred Destroy would leave it in place and the loop would never end.
            while(parent.childCount > 0)
            {
                DestroyImmediate(parent.GetChild(0).gameObject);
            }
        }

        void CopyColliders()
        {
            List<GameObject> allObjectsInMesh = GetComponent<MB3_TextureBaker>().GetObjectsToCombine();

            foreach( GameObject sourceObject in allObjectsInMesh)
            {
                if(sourceObject.GetComponent<UpdateStatOnCollision>() != null)
                {
                    GameObject duplicate = Instantiate(sourceObject);

                    //Remove any components that aren't transform, mesh filter, mesh collider or UpdateStatOnCollision
                    Component[] allComponents = duplicate.GetComponents<Component>();
                    for(int i = 0; i < allComponents.Length; i++)
                    {

                        // Renderers and any other scripts are destroyed too, so the copy only
                        // carries its mesh, its collider and the stat reporter.
                        if( !(allComponents[i] is Transform) && !(allComponents[i] is MeshFilter) && !(allComponents[i] is MeshCollider) && !(allComponents[i] is UpdateStatOnCollision))
                        {
                            //Remove Component
                            DestroyImmediate(allComponents[i]);
                        }
                    }

                    //Account for parent offset; an object at the scene root has none
                    if(sourceObject.transform.parent != null && sourceObject.transform.parent.position != Vector3.zero)
                    {
                        // Adds the immediate parent's position; for example, a copy at (1,0,0)
                        // under a parent at (0,5,0) moves to (1,5,0).
                        duplicate.transform.position += sourceObject.transform.parent.position;
                    }
                    
                    duplicate.layer = 12;
                    // Assigning parent keeps the world position, so the offset above survives
                    // reparenting.
                    duplicate.transform.parent = parent;
                }
            }
        }
    }
}
