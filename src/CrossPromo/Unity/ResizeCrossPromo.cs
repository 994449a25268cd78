using UnityEngine;

namespace CrossPromo.Unity
{
    /// <summary>
    /// Put this on the panel's container so its lifetime drives the panel.
    /// </summary>
    public class ResizeCrossPromo : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            // Signals the container is ready once this object starts.
            CrossPromotion.Instance.ContainerReady();
        }

        // Called when destroyed
        void OnDestroy()
        {
            // Hide yourself on destroy
            CrossPromotion.Instance.Hide();
        }
    }
}
