/*
 * Loads five prefab parts (body, feet, left hand, right hand, head) for every character listed in
 * GameSettings.CharacterProperties.characters from the Resources "Characters/" folder, and files
 * them by character ID. A singleton MonoBehaviour starts the loading coroutine in Start. It either
 * loads each part synchronously or, when LoadAsync is set, first issues every request and then
 * awaits them in order. A final pass logs each missing part and moves each found part's root to
 * the origin. Other code should wait for LoadFinished before it reads characters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Alrenix.Baseball
{
    public class CharacterLoader : MonoBehaviour
    {
        /// <summary>
        /// Set by the first instance to run Awake; any later instance destroys its own GameObject
        /// instead.
        /// </summary>
        public static CharacterLoader Instance;
        public bool LoadAsync;

        /// <summary>
        /// Keyed by character ID. A duplicate ID makes Dictionary.Add throw, which ends the
        /// coroutine before LoadFinished is set.
        /// </summary>
        public Dictionary<int, CharacterMeshCollection> characters;

        /// <summary>
        /// Becomes true only at the very end of LoadCharacters, after the validation pass.
        /// </summary>
        public bool LoadFinished { get; set; }


        private void Awake()
        {
            if (Instance != null)
            {
                // Destroys the whole GameObject, not just this component; the return keeps the
                // existing Instance in place.
                Destroy(gameObject);
                return;
            }

            Instance = this;
        }

        private void Start()
        {
            StartCoroutine(LoadCharacters());
        }


        /// <summary>
        /// Five slots per character at index 5*i + k, where k is 0 body, 1 feet, 2 handLeft, 3
        /// handRight, 4 head. For example, the character at index 2 has its head at slot 14.
        /// </summary>
        ResourceRequest[] resourcesAsync;

        private IEnumerator LoadCharacters()
        {
            int characterCount = GameSettings.CharacterProperties.characters.Length;

            characters = new Dictionary<int, CharacterMeshCollection>(characterCount);

            // Allocated even when LoadAsync is false, though only the async path fills it.
            resourcesAsync = new ResourceRequest[characterCount * 5];

            for (int i = 0; i < characterCount; ++i)
            {
                if (LoadAsync)
                {
                    int ID = GameSettings.CharacterProperties.characters[i].ID;
                    // In async mode the collection is added empty; its fields are filled later,
                    // after each request completes.
                    characters.Add(ID, new CharacterMeshCollection());

                    // The path is "Characters/" plus the character's name plus a part suffix such
                    // as "_body".
                    resourcesAsync[5 * i] = Resources.LoadAsync("Characters/" + GameSettings.CharacterProperties.characters[i].name + "_body", typeof(GameObject));
                    resourcesAsync[5 * i + 1] = Resources.LoadAsync("Characters/" + GameSettings.CharacterProperties.characters[i].name + "_feet", typeof(GameObject));
                    resourcesAsync[5 * i + 2] = Resources.LoadAsync("Characters/" + GameSettings.CharacterProperties.characters[i].name + "_handLeft", typeof(GameObject));
                    resourcesAsync[5 * i + 3] = Resources.LoadAsync("Characters/" + GameSettings.CharacterProperties.characters[i].name + "_handRight", typeof(GameObject));
                    resourcesAsync[5 * i + 4] = Resources.LoadAsync("Characters/" + GameSettings.CharacterProperties.characters[i].name + "_head", typeof(GameObject));

                    // The chained assignment gives all five requests of this character priority 1.
                    resourcesAsync[5 * i].priority = resourcesAsync[5 * i + 4].priority = resourcesAsync[5 * i + 3].priority = resourcesAsync[5 * i + 2].priority = resourcesAsync[5 * i + 1].priority = 1;
                }
                else
                {
                    int ID = GameSettings.CharacterProperties.characters[i].ID;
                    characters.Add(ID, new CharacterMeshCollection());

                    characters[ID].body = Resources.Load("Characters/" + GameSettings.CharacterProperties.characters[i].name + "_body", typeof(GameObject)) as GameObject;
                    characters[ID].feet = Resources.Load("Characters/" + GameSettings.CharacterProperties.characters[i].name + "_feet", typeof(GameObject)) as GameObject;
                    characters[ID].handLeft = Resources.Load("Characters/" + GameSettings.CharacterProperties.characters[i].name + "_handLeft", typeof(GameObject)) as GameObject;
                    characters[ID].handRight = Resources.Load("Characters/" + GameSettings.CharacterProperties.characters[i].name + "_handRight", typeof(GameObject)) as GameObject;
                    characters[ID].head = Resources.Load("Characters/" + GameSettings.CharacterProperties.characters[i].name + "_head", typeof(GameObject)) as GameObject;
                }
            }
            // All requests were already started in the loop above, so they load concurrently. Here
            // the coroutine yields on each one in order, and yielding a ResourceRequest resumes
            // once that request is done.
            if (LoadAsync)
            {
                for (var i = 0; i < characterCount; ++i)
                {
                    int id = GameSettings.CharacterProperties.characters[i].ID;
                    yield return resourcesAsync[i * 5];
                    // The as cast leaves null when the asset is missing or not a GameObject; the
                    // validation pass below reports it.
                    characters[id].body = resourcesAsync[i * 5].asset as GameObject;
                    yield return resourcesAsync[i * 5 + 1];
                    characters[id].feet = resourcesAsync[i * 5 + 1].asset as GameObject;
                    yield return resourcesAsync[i * 5 + 2];
                    characters[id].handLeft = resourcesAsync[i * 5 + 2].asset as GameObject;
                    yield return resourcesAsync[i * 5 + 3];
                    characters[id].handRight = resourcesAsync[i * 5 + 3].asset as GameObject;
                    yield return resourcesAsync[i * 5 + 4];
                    characters[id].head = resourcesAsync[i * 5 + 4].asset as GameObject;
                }
            }

            // Runs for both loading modes, so every part gets the same null check.
            for (int i = 0; i < characterCount; ++i)
            {
                int ID = GameSettings.CharacterProperties.characters[i].ID;
                if (characters[ID].body == null)
                {
                    Debug.LogError("Character body not found: expected Characters/" + GameSettings.CharacterProperties.characters[i].name + "_body.prefab not found - id " + ID);
                }
                else if (characters[ID].body.transform.position != Vector3.zero)
                {
                    characters[ID].body.transform.position = Vector3.zero;
                }

                if (characters[ID].feet == null)
                {
                    Debug.LogError("Character feet not found: expected Characters/" + GameSettings.CharacterProperties.characters[i].name + "_feet.prefab not found - id " + ID);
                }
                else if (characters[ID].feet.transform.position != Vector3.zero)
                {
                    characters[ID].feet.transform.position = Vector3.zero;
                }
                if (characters[ID].handLeft == null)
                {
                    Debug.LogError("Character handLeft not found: expected Characters/" + GameSettings.CharacterProperties.characters[i].name + "_handLeft.prefab not found - id " + ID);
                }
                else if (characters[ID].handLeft.transform.position != Vector3.zero)
                {
                    characters[ID].handLeft.transform.position = Vector3.zero;
                }
                if (characters[ID].handRight == null)
                {
                    Debug.LogError("Character handRight not found: expected Characters/" + GameSettings.CharacterProperties.characters[i].name + "_handRight.prefab not found - id " + ID);
                }
                else if (characters[ID].handRight.transform.position != Vector3.zero)
                {
                    characters[ID].handRight.transform.position = Vector3.zero;
                }
                if (characters[ID].head == null)
                {
                    Debug.LogError("Character head not found: expected Characters/" + GameSettings.CharacterProperties.characters[i].name + "_head.prefab not found - id " + ID);
                }
                else if (characters[ID].head.transform.position != Vector3.zero)
                {
                    characters[ID].head.transform.position = Vector3.zero;
                }
            }

            // Missing parts are only logged, so loading still counts as finished when some fields
            // are null.
            LoadFinished = true;
        }

        /// <summary>
        /// One set of part references per character ID; each field stays null if its prefab was not
        /// found.
        /// </summary>
        public class CharacterMeshCollection
        {
            public GameObject body;
            public GameObject feet;
            public GameObject handLeft;
            public GameObject handRight;
            public GameObject head;
        }
    }
}
