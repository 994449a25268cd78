/*
 * Shows the latest currency gain on a TextMeshPro label as "+", the currency prefix and the
 * amount's string. Setting the static count re-renders the label through the most recently enabled
 * instance, and enabling an instance renders the current count.
 */
using TMPro;
using UnityEngine;

namespace Alrenix.Baseball
{
    public class CurrencyGain : MonoBehaviour
    {
        public TextMeshPro text;

        private static CurrencyGain instance;

        private static Value currencyGainedCount;
        public static Value CurrencyGainedCount
        {
            get { return currencyGainedCount; }
            set
            {
                currencyGainedCount = value;
                if (instance) { instance.SetText(); }
            }
        }

        private void OnEnable()
        {
            instance = this;
            SetText();
        }

        private void SetText ()
        {
            text.text = "+" + Settings.currencyPrefix + CurrencyGainedCount.ValueString;
        }
    }

}
