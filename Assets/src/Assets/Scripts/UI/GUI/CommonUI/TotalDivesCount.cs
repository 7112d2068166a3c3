/*
 * Displays how many dive logs pass the current selection filter out of all dive logs. Init stores
 * the local cache and SelectionState and hooks Refresh to cache invalidation and filter changes;
 * Refresh also runs each time the component is enabled. Refresh asks the cache twice, once with a
 * null filter for the total and once with CurrentFilter, then stores both counts and hands them to
 * UpdateText.
 */
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.UI.GUI.LanguageSource;
using Assets.Scripts.UI.ViewState;
using DiveLogModels;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.GUI.CommonUI
{
    [RequireComponent(typeof(Text))]
    public class TotalDivesCount : MonoBehaviour
    {
        [SerializeField] private Text _text;
        public bool SmallDisplay = false;

        private ILocalCache _localCache;
        private SelectionState _selectionState;

        public void Awake()
        {
            // Overrides any serialized reference with the Text on this object, which
            // RequireComponent guarantees exists.
            _text = GetComponent<Text>();
        }

        public void OnEnable()
        {
            // Before Init the cache is null and Refresh returns silently; Awake has already set
            // _text by this point.
            Refresh();
        }

        public int CurrentCount { get; set; }
        public int TotalCount { get; set; }

        public void Init(ILocalCache localCache, SelectionState selectionState)
        {
            _localCache = localCache;
            _selectionState = selectionState;

            _localCache.Invalidated += (obj, args) =>
            {
                Refresh();
            };

            selectionState.OnFilterChanged += (func) =>
            {
                Refresh();
            };
        }

        private void Refresh()
        {
            if (_localCache == null)
            {
                return;
            }

            if (_text == null)
            {
                Debug.LogWarning("TotalDivesCount.Refresh: Attempted to use update before text object was set");
                return;
            }

            var allDives = _localCache.GetDiveLogList(null);
            var filteredDives = _localCache.GetDiveLogList(_selectionState.CurrentFilter);

            CurrentCount = filteredDives.Count;
            TotalCount = allDives.Count;
            UpdateText();
        }

        private void UpdateText()
        {

            if (SmallDisplay)
            {
                // This is the compact form: 12 visible out of 40 gives "12/40".
                _text.text = $"{CurrentCount}/{TotalCount}";
                return;
            }
            // This is the full form: a localized term with two colour-wrapped numbers, the current
            // count first and then the total.
            LocalizeFormattedText.SetTextTermParams(_text, "dive_list/f_visible_of_0_1", new object[] {
                                                        UIStandards.ApplyValueColour(CurrentCount.ToString()),
                                                        UIStandards.ApplyValueColour(TotalCount.ToString())});
        }


    }
}
