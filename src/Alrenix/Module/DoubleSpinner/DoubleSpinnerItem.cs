/*
 * UI parts of one ring slot, filled by DoubleSpinner.Start with reward name, type sprite and
 * color.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Alrenix.Module.DoubleSpinner
{
    public class DoubleSpinnerItem : MonoBehaviour
    {
        public Text itemText;
        public Image typeImage;
        public Image colorImage;
    }
}
