// Stand-in for I2 Localization (I2.Loc). The language source is the TextAsset Resources/I2Languages (one
// language: {"terms":[{"term":..,"translation":..}]}). GetTermTranslation answers null for a term with no
// translation (the game's fallbacks then run), and Localize writes the translation, else the term itself, into the
// Text (or TextMesh Pro text) on its GameObject.
using System;
using System.Collections.Generic;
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
            string translation;
            return Term != null && Source.TryGetValue(Term, out translation) ? translation : null;
        }

        [Serializable] class TermData { public string term; public string translation; }
        [Serializable] class LanguageSource { public List<TermData> terms = new List<TermData>(); }

        static Dictionary<string, string> source;
        static Dictionary<string, string> Source
        {
            get
            {
                if (source != null) return source;
                source = new Dictionary<string, string>();
                TextAsset asset = Resources.Load<TextAsset>("I2Languages");
                if (asset != null && !string.IsNullOrEmpty(asset.text))
                    foreach (TermData t in JsonUtility.FromJson<LanguageSource>(asset.text).terms) source[t.term] = t.translation;
                return source;
            }
        }
    }

    public class Localize : MonoBehaviour
    {
        [SerializeField] private string mTerm = "";
        private bool localized;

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
