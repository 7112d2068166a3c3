// Stand-in for I2 Localization's LocalizationParamsManager: named values that fill {[NAME]} in the translation.
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public class LocalizationParamsManager : MonoBehaviour
    {
        private readonly Dictionary<string, string> _params = new Dictionary<string, string>();

        public void SetParameterValue(string ParamName, string ParamValue, bool localize = true)
        {
            _params[ParamName] = ParamValue;
            if (localize)
                GetComponent<Localize>()?.OnLocalize();
        }


        internal string Apply(string text)
        {
            foreach (var kv in _params)
                text = text.Replace("{[" + kv.Key + "]}", kv.Value);
            return text;
        }
    }
}
