/*
 * Shows a long, sorted list of dives by reusing a small window of pooled item views instead of
 * creating one view per dive. Initialize sorts the models by the current sort setting and returns
 * the old views to the pool. It then sizes the scroll content to hold every item and takes enough
 * views to cover about twice the viewport. Each frame, Update compares the model on the first
 * windowed view with the model at the first visible index, and when they differ ScrollWindow
 * rebinds and repositions the views. Awake builds the pool, so it must run before Initialize.
 */
using System;
using System.Collections.Generic;
using Assets.QuabeRix.Modules.GraphRender;
using Assets.QuabeRix.Windows.Virtualization;
using Assets.Scripts.Implementations.Responsive.Widgets;
using MaterialUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Assets.Scripts.UI.GUI.Mobile
{
    /// <summary>
    /// Sort keys (number, date, depth, time) are kept separate from the preformatted display
    /// strings.
    /// </summary>
    [Serializable]
    public class MobileDiveListItemModel
    {
        [SerializeField]
        public string DiveId { get; set; }
        public float Depth { get; set; }
        public TimeSpan DiveTime { get; set; }
        public int DiveNumber { get; set; }
        public DateTime Date { get; set; }

        // for display
        public string DiveNumberText;
        public string TopLeftText;
        public string TopRightText;
        public string BottomLeftText;
        public string BottomRightText;
        public string DiveComputerNameText;
        public ImageData ImageData;
    }

    public class MobileDiveList : MonoBehaviour
    {
        private List<MobileDiveListItemModel> _mobileDiveListVoList = new List<MobileDiveListItemModel>();
        private List<DiveListItemView> _windowedClickableOptions = new List<DiveListItemView>();
        private System.Action<string> _onItemClick;
        /// <summary>
        /// The factory creates views under the scroll content and leaves them inactive until they
        /// are used.
        /// </summary>
        private ObjectPool<DiveListItemView> _viewPool;
        public GameObject DiveListItemGameObjectTemplate;
        public ScrollRect ScrollRect;
        
        public void Awake()
        {
            _viewPool = new ObjectPool<DiveListItemView>(() =>
            {
                var itemView = Instantiate(DiveListItemGameObjectTemplate).GetComponent<DiveListItemView>();
                itemView.gameObject.transform.SetParent(ScrollRect.content.transform);
                itemView.gameObject.SetActive(false);
                return itemView;
            });
        }

        public void Initialize(List<MobileDiveListItemModel> mobileDiveListVoList, System.Action<string> onItemClick,
            string titleText, ImageData icon, int visualItemsInDiveList = 30)
        {
            _onItemClick = onItemClick;

            // List.Sort reorders the caller's list in place before it is copied.
            mobileDiveListVoList.Sort(GetCurrentSortMethod);

            // Returns the views currently shown to the pool and clears both lists before they are
            // refilled.
            Deinitialize();

            foreach (var mobileDiveListVo in mobileDiveListVoList)
            {
                _mobileDiveListVoList.Add(mobileDiveListVo);
            }

            // Every row is assumed to be as tall as the template. For example, 50 items of 100 px
            // make the content 5000 px tall.
            var elementHeight = DiveListItemGameObjectTemplate.GetComponent<RectTransform>().rect.height; //same for all
            ScrollRect.content.sizeDelta = new Vector2(ScrollRect.content.sizeDelta.x, elementHeight * _mobileDiveListVoList.Count);

            // Twice the number of rows that fit in the viewport. For example, viewport 450 and row
            // 100 give ceil(4.5) = 5, times 2 = 10 views.
            var amountVisible = (int)Math.Ceiling(ScrollRect.viewport.rect.height / elementHeight) * 2;
            if (amountVisible == 0) // if first time through, height hasn't been set yet, do it manually
            {
                amountVisible = visualItemsInDiveList;
            }
            
            // Deinitialize has just emptied the window, so this rebuilds it, with never more views
            // than there are items.
            if (_windowedClickableOptions.Count <= amountVisible)
            {
                _windowedClickableOptions = new List<DiveListItemView>();

                for (var i = 0; i < Math.Min(_mobileDiveListVoList.Count, amountVisible); i++) // also don't want out of bounds
                {
                    _windowedClickableOptions.Add(InstantiateDiveListItem(i));
                }
            }

            ScrollWindow();
        }

        /// <summary>
        /// Descending orders swap the two arguments of CompareTo. Sort settings not handled here
        /// fall back to dive number descending.
        /// </summary>
        private static int GetCurrentSortMethod(MobileDiveListItemModel data1, MobileDiveListItemModel data2)
        {
            switch (Settings.sortSetting)
            {
                case Settings.SORT_SETTINGS.Number_DESC:
                    return data2.DiveNumber.CompareTo(data1.DiveNumber);
                case Settings.SORT_SETTINGS.Number_ASC:
                    return data1.DiveNumber.CompareTo(data2.DiveNumber);
                case Settings.SORT_SETTINGS.Date_DESC:
                    return data2.Date.CompareTo(data1.Date);
                case Settings.SORT_SETTINGS.Date_ASC:
                    return data1.Date.CompareTo(data2.Date);
                case Settings.SORT_SETTINGS.Depth_DESC:
                    return data2.Depth.CompareTo(data1.Depth);
                case Settings.SORT_SETTINGS.Depth_ASC:
                    return data1.Depth.CompareTo(data2.Depth);
                case Settings.SORT_SETTINGS.DiveLength_DESC:
                    return data2.DiveTime.CompareTo(data1.DiveTime);
                case Settings.SORT_SETTINGS.DiveLength_ASC:
                    return data1.DiveTime.CompareTo(data2.DiveTime);
                    case Settings.SORT_SETTINGS.None:
                    case Settings.SORT_SETTINGS.Location_ASC:
                    case Settings.SORT_SETTINGS.Site_ASC:
                    case Settings.SORT_SETTINGS.Site_DESC:
                    case Settings.SORT_SETTINGS.DiveComputer_ASC:
                    case Settings.SORT_SETTINGS.DiveComputer_DESC:
                    case Settings.SORT_SETTINGS.Model_ASC:
                    case Settings.SORT_SETTINGS.Model_DESC:
                    case Settings.SORT_SETTINGS.DiveType_ASC:
                    case Settings.SORT_SETTINGS.DiveType_DESC:
                        default:
                    return data2.DiveNumber.CompareTo(data1.DiveNumber);
            }
        }

        private void Deinitialize()
        {
            // Only active children are collected. Pooled views are deactivated before they are
            // returned, so views already in the pool are not returned again.
            var diveListItemViews = gameObject.GetComponentsInChildren<DiveListItemView>(false);
            _mobileDiveListVoList = new List<MobileDiveListItemModel>();
            _windowedClickableOptions = new List<DiveListItemView>();

            foreach (var diveListItem in diveListItemViews)
            {
                diveListItem.gameObject.SetActive(false);
                _viewPool.Return(diveListItem);
            }
        }

        private DiveListItemView InstantiateDiveListItem(int diveVoIndex)
        {
            var diveListItemGameObject = _viewPool.Get();
            diveListItemGameObject.RectTransform.SetParent(ScrollRect.content.transform);
            // Zero left and right offsets make the row fill the content's width between its
            // anchors while keeping its vertical offsets.
            diveListItemGameObject.RectTransform.offsetMin = new Vector2(0, diveListItemGameObject.RectTransform.offsetMin.y);
            diveListItemGameObject.RectTransform.offsetMax = new Vector2(0, diveListItemGameObject.RectTransform.offsetMax.y);
            diveListItemGameObject.gameObject.SetActive(true);
            // Reparenting can leave a scale other than one, so it is reset.
            diveListItemGameObject.transform.localScale = Vector3.one;

            var vo = _mobileDiveListVoList[diveVoIndex];
            // The click callback passes on only the dive's id.
            diveListItemGameObject.Initialize(vo, vo1 => _onItemClick.InvokeIfNotNull(vo1.DiveId));
            return diveListItemGameObject;
        }

        public void Update()
        {
            if (_windowedClickableOptions == null || _mobileDiveListVoList == null)
            {
                return;
            }

            if (_windowedClickableOptions.Count == 0 || _mobileDiveListVoList.Count == 0)
            {
                return;
            }

            var first = FirstVisibleIndex();
            if (first >= _mobileDiveListVoList.Count)
            { 
                return;
            }

            // The models are compared by reference. If the first view already shows the first
            // visible model, the window is in place and there is nothing to do.
            if (_windowedClickableOptions[0].MobileDiveListModel == _mobileDiveListVoList[first])
            { 
                return;
            }
            
            ScrollWindow();
        }

        /// <summary>
        /// Converts the content's scroll offset into a row index and backs off 4 rows as a buffer
        /// for scrolling up. For example, offset 1250 with rows of 100 gives floor(12.5) = 12,
        /// minus 4 = 8. At the top the result would be -4 and is clamped to 0.
        /// </summary>
        private int FirstVisibleIndex()
        {
            var itemHeight = DiveListItemGameObjectTemplate.GetComponent<RectTransform>().rect.height;
            float trueY = ScrollRect.content.localPosition.y; //either 0 (top) or positive with the number of items overflowing below the window in the scroll view
            //trueY will only go as high as the items that are offscreen (basically (total number of items - number we can see))
            // so we subtract a few items back from it to give us buffer for scrolling up.
            return Math.Max(0, (int)Mathf.Floor(trueY/itemHeight) - 4);
        }

        private void ScrollWindow()
        {
            var itemHeight = DiveListItemGameObjectTemplate.GetComponent<RectTransform>().rect.height;
            var first = FirstVisibleIndex();

            if (first >= _mobileDiveListVoList.Count || first < 0)
            {
                return; 
            }

            // Rebinds each view to the model at first + i and stops at the end of the data. Views
            // past that point keep their previous model and position.
            for (var i = 0; i < _windowedClickableOptions.Count; i++) //slide the window
            { 
                if (first + i >= _mobileDiveListVoList.Count)
                {
                    break;
                }
                var diveView = _windowedClickableOptions[i];
                var model = _mobileDiveListVoList[first + i];

                diveView.Initialize(model, vo => _onItemClick.InvokeIfNotNull(vo.DiveId));

                diveView.gameObject.SetActive(true);

                // Places the row at y = -(first + i + 1) × itemHeight. For example, first 8, i 2
                // and height 100 give -1100.
                diveView.transform.localPosition = new Vector3(diveView.transform.localPosition.x, -1 * first * itemHeight - (itemHeight*(i)) - itemHeight);
            }
        }
    }
}
