/*
 * Fills two result texts: the gained total, prefixed with the currency prefix from Settings, and a
 * free-form level label.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Alrenix.Baseball {
	public class ResultScreen : MonoBehaviour {

		public Text totalValueText;
		public Text levelText;

		public void SetResult(int totalValueGained){
			totalValueText.text = Settings.currencyPrefix + totalValueGained;
		}

		public void SetLevel(string levelText){
			this.levelText.text = levelText;
		}
	}
}
