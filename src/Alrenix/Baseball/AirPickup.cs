using UnityEngine;

namespace Alrenix.Baseball
{
	/// <summary>
	/// Initialised on every enable, whether or not the level has loaded.
	/// </summary>
	public class AirPickup : Pickup 
	{
		// Use this for initialization
		void OnEnable () 
		{
			Init();
		}

		
	}
}
