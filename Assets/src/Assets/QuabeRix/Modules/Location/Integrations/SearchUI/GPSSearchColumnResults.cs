/*
 * Shows a dropdown column of search results built from a fixed set of row buttons over a sprite
 * background. Init activates the column, gives each button its index and the click callback, hides
 * every row, and registers ClearColumnRows with the CloseOnOutsideClick on the search rect.
 * PopulateColumnRows clears the column, fills rows in order and resizes the background one update
 * later. IsDisplayingRows reports whether any row is visible.
 */
using Castle.Core.Internal;
using Assets.QuabeRix.Modules.Location.MapUI.SearchUI;
using Assets.QuabeRix.TELBETEC.Helpers;
using System;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Location.Integrations.SearchUI
{
    internal class GPSSearchColumnResults : MonoBehaviour
    {
        [SerializeField] LocationSearchColumnButton[] _rowButtons;
        [SerializeField] SpriteRenderer _backgroundImage;

        [SerializeField] private RectTransform _searchRect;

        public void Init(Action<int> rowClickedAction)
        {
            gameObject.SetActive(true);

            for (int i = 0; i < _rowButtons.Length; i++)
            {
                // Each button gets its array index, so the callback receives the number of the row
                // that was clicked.
                _rowButtons[i].Init(i, rowClickedAction);
            }

            ClearColumnRows();
            SetCloseOnClickComponent();
        }

        private void SetCloseOnClickComponent()
        {
            _searchRect.GetComponent<CloseOnOutsideClick>().Init(_searchRect, ClearColumnRows);
        }

        public void ClearColumnRows()
        {
            for (int i = 0; i < _rowButtons.Length; i++)
            {
                _rowButtons[i].SetText("");
                _rowButtons[i].gameObject.SetActive(false);
            }

            _backgroundImage.gameObject.SetActive(false);
        }

        public void PopulateColumnRows(string[] stringData, Sprite[] imageArray)
        {
            ClearColumnRows();

            // Null or empty data leaves every row and the background hidden by the clear above.
            if (stringData.IsNullOrEmpty())
                return;

            UpdateBackgroundImage(stringData.Length);

            for (int i = 0; i < _rowButtons.Length; i++)
            {
                // Filling stops at the shorter of the two arrays. For example, 3 results with 5
                // buttons fill rows 0–2 and leave rows 3–4 hidden; results beyond the button count
                // are never shown.
                if (i >= stringData.Length)
                    return;

                _rowButtons[i].SetText(stringData[i]);
                _rowButtons[i].gameObject.SetActive(true);

                // A shorter image array leaves the later rows with whatever image they already
                // had.
                if (i < imageArray.Length)
                {
                    _rowButtons[i].SetImage(imageArray[i]);
                }
            }
        }

        public bool IsDisplayingRows()
        {
            for (int i = 0; i < _rowButtons.Length; i++)
            {
                // activeInHierarchy is also false for every row while the column itself is
                // inactive.
                if (_rowButtons[i].gameObject.activeInHierarchy)
                    return true;
            }

            return false;
        }

        private float _rowHeight = 45f;

        private async void UpdateBackgroundImage(int resultCount)
        {
            if (resultCount == 0)
            {
                _backgroundImage.gameObject.SetActive(false);
                return;
            }

            // The size is applied only after the next update, and PopulateColumnRows does not wait
            // for it.
            await new WaitForUpdate();

            int maxSize = resultCount > _rowButtons.Length ? _rowButtons.Length : resultCount;
            float buttonHeight = _rowButtons[0].GetButtonHeight();
            int extraHeight = 10;
            // The row count is capped at the number of buttons, and 10 is added top and bottom.
            // For example, 8 results, 5 buttons and 40-high buttons give 5 × 40 + 20 = 220.
            float newSize = (buttonHeight * maxSize) + (extraHeight * 2);
            _backgroundImage.size = new Vector2(_backgroundImage.size.x, newSize);  
            _backgroundImage.gameObject.SetActive(true);
        }
    }
}
