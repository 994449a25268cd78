/*
 * Holding this UI element down turns speed-up on through the SpeedUp singleton, and releasing it
 * turns speed-up off.
 */
using UnityEngine.EventSystems;
using UnityEngine;

namespace Alrenix.Baseball
{
    public class SpeedUpButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public void OnPointerDown(PointerEventData ped)
        {
            SpeedUp.instance.EnableSpeedup();
        }

        public void OnPointerUp(PointerEventData ped)
        {
            SpeedUp.instance.DisableSpeedup();
        }
    }
}
