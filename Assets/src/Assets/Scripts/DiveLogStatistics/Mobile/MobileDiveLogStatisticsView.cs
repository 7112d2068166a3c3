/*
 * Mobile statistics view. It shows a dropdown of localized category names and forwards selections
 * to the controller, which replies by calling Render with a window model. Render draws one pooled
 * category panel per column header. Initialize must run before Render, because it creates the pool
 * and wires the dropdown. The language-change subscription made there is removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.UI.GUI.CommonUI;
using Assets.Scripts.UI.ViewState;
using EZObjectPools;
using I2.Loc;
using Castle.Core.Internal;
using Assets.Scripts.DiveLogStatistics.Common;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Assets.Scripts.DiveLogStatistics.Mobile
{
    public class MobileDiveLogStatisticsView : MonoBehaviour, IDiveLogStatisticsView
    {
        public Dropdown CategoryDropdown;

        private List<string> _categoryOptions = new List<string>();

        private DiveLogStatisticsController _controller;
        public StatsMobileRenderPrefabPackage StatsMobileRenderPrefabPackage;

        public TotalDivesCount TotalDivesCount;

        /// <summary>
        /// Holds the category panels. Created in Initialize; Clear and RenderCategory reuse its
        /// objects instead of instantiating new ones.
        /// </summary>
        private EZObjectPool _statsObjectPool;

        private string LOCALIZATION_CATEGORY_DIVESTATS = "dive_stats/";
        private string LOCALIZATION_CATEGORY_DIVEDETAILS = "dive_details/";
        
        /// <summary>
        /// This field is never assigned, so it holds 0 and the first category is selected at start.
        /// </summary>
        private readonly int STARTING_CATEGORY_INDEX;

        public void Initialize(List<string> categoryOptionKeys,
            DiveLogStatisticsController controller, ILocalCache localCache, SelectionState selectionState)
        {
            _controller = controller;
            _categoryOptions = categoryOptionKeys;
            // Creates up to 10 panels from the category prefab. Rendering more than 10 headers
            // makes RenderCategory log an error for the extra ones.
            _statsObjectPool = EZObjectPool.CreateObjectPool(StatsMobileRenderPrefabPackage.StatsCategoryPrefab,
                "StatsObjectPool", 10, true, true, false);
            _statsObjectPool.InstantiatePool();

            RefreshDropDownOptions();

            // The listener ignores its argument and reads CategoryDropdown.value, passing the
            // controller an index into _categoryOptions.
            CategoryDropdown.onValueChanged.AddListener((a) => { _controller.OnCategorySelected(CategoryDropdown.value); });
            CategoryDropdown.value = STARTING_CATEGORY_INDEX;
            // If the dropdown already held this index, setting value raises no change event. This
            // direct call makes sure the first render happens either way.
            _controller.OnCategorySelected(STARTING_CATEGORY_INDEX);

            TotalDivesCount.Init(localCache, selectionState);

            Settings.displayLanguageChanged += RefreshDropDownOptions;
        }

        public void OnDestroy()
        {
            Settings.displayLanguageChanged -= RefreshDropDownOptions;
        }

        /// <summary>
        /// Rebuilds the option labels in the current language while keeping the selected index, so
        /// a language change does not move the selection.
        /// </summary>
        private void RefreshDropDownOptions()
        {
            var selection = CategoryDropdown.value;
            CategoryDropdown.ClearOptions();
            
            var translatedCategoryOptions = new List<string>();
            foreach (var item in _categoryOptions)
            {
                // Each key is looked up under dive_stats first and under dive_details only if that
                // returns null or empty.
                var translation = GetTranslatedTerm(item, LOCALIZATION_CATEGORY_DIVESTATS);
                if (translation.IsNullOrEmpty())
                    translation = GetTranslatedTerm(item, LOCALIZATION_CATEGORY_DIVEDETAILS);
                translatedCategoryOptions.Add(translation);
            }
            
            CategoryDropdown.AddOptions(translatedCategoryOptions);
            CategoryDropdown.value = selection;
        }
        
        private string GetTranslatedTerm(string targetString, string localizationCategory)
        {
            // Builds the term by lower-casing the key and turning spaces and slashes into
            // underscores. For example, "Max Depth" with "dive_stats/" becomes
            // "dive_stats/max_depth".
            return LocalizationManager.GetTranslation(
                localizationCategory + targetString.ToLower().Replace(" ", "_").Replace("/", "_"));
        }

        public void Render(DiveLogStatisticsWindowModel model)
        {
            Clear();

            // The loop index is the column index, so panel i shows the cells at position i of each
            // statistic row.
            for (var i = 0; i < model.CategoryModel.ColumnHeaders.Count; i++)
            {
                var category = model.CategoryModel.ColumnHeaders[i];
                RenderCategory(category, model, i);
            }
        }

        private void Clear()
        {
            // Deactivating every pooled object frees it for TryGetNextObject. This keeps panels
            // from a previous render from lingering.
            foreach (var statObject in _statsObjectPool.ObjectList)
                statObject.SetActive(false);
        }

        private void RenderCategory(string category, DiveLogStatisticsWindowModel model, int categoryIndex)
        {
            // When every pooled object is already active, this category is skipped with an error
            // rather than created.
            if (!_statsObjectPool.TryGetNextObject(Vector3.zero, Quaternion.identity, out var statObject))
            {
                Debug.LogError($"TryGetNextObject did not grab statObject from _statsObjectPool. Unable to Create Category for: {category} - Index: {categoryIndex}");
                return;
            }

            StatsGameObjectFactory.CreateCategory(statObject, StatsMobileRenderPrefabPackage.StatsCategoryParent,
                category, model, categoryIndex);
        }

        public bool IsVisible()
        {
            return gameObject.activeSelf;
        }
    }
}
