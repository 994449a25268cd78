/*
 * Exposes the most recently awakened nav bar as a static instance, with its cached RectTransform
 * and an inspector-set child RectTransform.
 */
using UnityEngine;

namespace Alrenix.Baseball
{
    public class NavBar : MonoBehaviour
    {
        public static NavBar Instance;

        [System.NonSerialized] public RectTransform rt;
        public RectTransform childRt;

        private void Awake()
        {
            Instance = this;
            rt = GetComponent<RectTransform>();
        }
    }
}
