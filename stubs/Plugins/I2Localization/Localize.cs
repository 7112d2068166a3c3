// Stand-in for I2 Localization's Localize component: writes its term's translation into the Text on its GameObject.
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        internal static readonly List<Localize> Active = new List<Localize>();

        [SerializeField] private string mTerm;
        public string TermSuffix;

        public string Term
        {
            get => mTerm;
            set => SetTerm(value);
        }

        public void SetTerm(string primary)
        {
            mTerm = primary;
            OnLocalize();
        }

        private void OnEnable()
        {
            if (!Active.Contains(this)) Active.Add(this);
            OnLocalize();
        }

        private void OnDisable()
        {
            Active.Remove(this);
        }

        /// <summary>Writes the translation (the term itself when it has none) and the suffix, with the parameters filled in.</summary>
        public void OnLocalize(bool Force = false)
        {
            if (string.IsNullOrEmpty(mTerm)) return;
            var text = LocalizationManager.GetTranslation(mTerm) ?? mTerm;
            var parameters = GetComponent<LocalizationParamsManager>();
            if (parameters != null) text = parameters.Apply(text);
            text += TermSuffix;
            var uiText = GetComponent<UnityEngine.UI.Text>();
            if (uiText != null) uiText.text = text;
            var tmpText = GetComponent<TMPro.TMP_Text>();
            if (tmpText != null) tmpText.text = text;
        }
    }
}
