/*
 * Loads the next scene in build order as soon as it starts.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PrePreload : MonoBehaviour {
    // Use this for initialization
    void Start () {
        SceneManager.LoadScene(SceneManager.GetActiveScene ().buildIndex + 1);
    }    
}
