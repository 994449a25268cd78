/*
 * Shows a pooled floating "$" amount. Each call claims the first idle slot in the parallel tween
 * and text arrays, shows and restarts that slot, and a coroutine hides and frees it 2.7 seconds
 * later. Awake sizes the busy flags from dtas.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using System.Collections;

namespace Alrenix.Baseball
{
    /*
* SoftCurrencyAnimateObject
Shows different animations with different texts on those Animation when active
*/

    public class SoftCurrencyAnimateObject : MonoBehaviour
    {
        public static SoftCurrencyAnimateObject Instance;
        private bool[] dtasActive;
        public DOTweenAnimation[] dtas;
        public TMP_Text[] texts;

        public void CallAnimation(Value quantity)
        {
            // If every slot is busy, i stays 0 and slot 0 is reused; its older coroutine will
            // still hide it when that one finishes.
            int i = 0;
            for (int a = 0; a < dtas.Length; a++)
            {
                if (!dtasActive[a])
                {
                    i = a;
                    break;
                }
            }
            dtasActive[i] = true;
            texts[i].text = "$" + quantity.ValueString;
            dtas[i].gameObject.SetActive(true);
            texts[i].gameObject.SetActive(true);
            dtas[i].DORestart();
            StartCoroutine(UnsetActive(2.7f, i));
        }


        void Awake()
        {
            dtasActive = new bool[dtas.Length];
            Instance = this;
        }


        IEnumerator UnsetActive(float delay, int id)
        {
            yield return new WaitForSeconds(delay);
            dtasActive[id] = false;
            dtas[id].gameObject.SetActive(false);
            texts[id].gameObject.SetActive(false);
        }
    }
}
