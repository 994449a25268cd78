/*
 * On enable, once GameManager exists and chunks are loaded, hides the renderer and registers with
 * PickupManager.
 */
using UnityEngine;

namespace Alrenix.Baseball
{ 
	public class GroundPickup : Pickup 
	{
		// Use this for initialization
		void OnEnable () 
		{
			if (GameManager.Instance && ChunksManager.Instance.Loaded)
			{
                Init();
                PickupManager.Instance.AddGroundPickup(this);
            }
            
		}
	}
}
