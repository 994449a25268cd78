/*
 * Inspector button that adds value to every axis of each direct child's BoxCollider size; each
 * press adds again.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class EnlargeColliders : MonoBehaviour
{
	public float value = 0.3f;

	[Button(ButtonSizes.Small)]
	void EnlargeCollidersWithValue()
	{
		for(int i=0; i < transform.childCount; ++i)
        {
			transform.GetChild(i).GetComponent<BoxCollider>().size += new Vector3(value, value, value);
		}
	}
}
