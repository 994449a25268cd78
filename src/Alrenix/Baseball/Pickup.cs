/*
 * Base class whose Init hides the GameObject's Renderer when one is attached; both pickup
 * subclasses call it on enable.
 */
using UnityEngine;

namespace Alrenix.Baseball
{
    public class Pickup : MonoBehaviour
    {
        public void Init()
        {
            Renderer r = GetComponent<Renderer>();
            if (r != null)
            {
                r.enabled = false;
            }
        }

    }
}
