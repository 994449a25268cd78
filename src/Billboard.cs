using UnityEngine;

public class Billboard : MonoBehaviour {

	// Update is called once per frame
	void Update () {
        // World down as the up hint leaves the object rolled 180 degrees while facing the camera.
        transform.LookAt(Camera.main.transform.position, -Vector3.up);
	}
}
