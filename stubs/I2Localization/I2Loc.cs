// Stand-in for I2 Localization (I2.Loc). No language source ships with this project, so no term has a
// translation: GetTermTranslation answers null (the game's fallbacks then run) and Localize writes the term
// itself into the Text (or TextMesh Pro text) on its GameObject.
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public static string GetTermTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0,
            bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null,
            string overrideLanguage = null)
        {
            return null; // no language source is loaded, so the term has no translation
        }
    }

    public class Localize : MonoBehaviour
    {
        [SerializeField] private string mTerm = "";
        private bool localized;

        public string Term { get => mTerm; set => SetTerm(value); }

        public void SetTerm(string primary)
        {
            if (!string.IsNullOrEmpty(primary)) mTerm = primary;
            OnLocalize();
        }

        // Like I2, a term set in the inspector is written once the component starts.
        private void Start()
        {
            if (!localized && !string.IsNullOrEmpty(mTerm)) OnLocalize();
        }

        public void OnLocalize()
        {
            localized = true;
            string value = LocalizationManager.GetTermTranslation(mTerm) ?? mTerm;
            Text text = GetComponent<Text>();
            if (text != null) { text.text = value; return; }
            TMPro.TMP_Text tmp = GetComponent<TMPro.TMP_Text>();
            if (tmp != null) tmp.text = value;
        }
    }
}
