using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Alrenix.Baseball
{
    /// <summary>
    /// Shows the gem balance. Every counter in the scene is listed in Instances, and HardCurrency
    /// updates them all whenever the balance changes.
    /// </summary>
    public class HardCurrencyCounter : MonoBehaviour
    {
        public static List<HardCurrencyCounter> Instances;

        public Text valueText;
        /// <summary>
        /// Optional punch played when gems enter the counter.
        /// </summary>
        public DOTweenAnimation entryAnimation;
        public float countDuration = 0.5f;

        private Value shownValue;
        private Coroutine counting;

        private void Awake()
        {
            if (Instances == null)
            {
                Instances = new List<HardCurrencyCounter>();
            }
            Instances.Add(this);
        }

        private void OnEnable()
        {
            // A counter shown after the balance changed catches up at once.
            if (HardCurrency.instance)
            {
                UpdateValue(HardCurrency.instance.HardCurrencyValue, false, true);
            }
        }

        private void OnDestroy()
        {
            Instances.Remove(this);
        }

        /// <summary>
        /// Counts up or down to the new balance, or jumps to it when immediate or hidden.
        /// </summary>
        public void UpdateValue(Value value, bool entryEffect, bool immediate)
        {
            if (counting != null)
            {
                StopCoroutine(counting);
                counting = null;
            }

            if (immediate || !gameObject.activeInHierarchy)
            {
                SetShown(value);
            }
            else
            {
                counting = StartCoroutine(CountTo(value));
            }

            if (entryEffect && entryAnimation && gameObject.activeInHierarchy)
            {
                entryAnimation.DORestart();
            }
        }

        private IEnumerator CountTo(Value target)
        {
            Value from = shownValue;
            float time = 0f;
            while (time < countDuration)
            {
                time += Time.unscaledDeltaTime;
                SetShown(from + (target - from) * Mathf.Clamp01(time / countDuration));
                yield return null;
            }
            SetShown(target);
            counting = null;
        }

        private void SetShown(Value value)
        {
            shownValue = value;
            valueText.text = value.ValueString;
        }
    }
}
