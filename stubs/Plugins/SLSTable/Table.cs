// Stand-in for the SLS.Widgets.Table asset: columns and rows of text, built as header Buttons and row Buttons under the Table.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SLS.Widgets.Table
{
    public class Column
    {
        public enum HorAlignment { Left, Center, Right }

        public int idx;
        public string headerValue;
        public string headerIcon;
        public string footerValue;
        public HorAlignment horAlignment = HorAlignment.Left;
        public float minWidth;
        public float maxWidth;
    }

    /// <summary>One row: its id and one text a column.</summary>
    public class Datum
    {
        public string uid;
        public List<string> elements = new List<string>();

        public static Datum Body(string uid) => new Datum { uid = uid };
    }

    /// <summary>The table's rows. The NoFinish calls change the rows only; FinishAndRebuild then redraws once.</summary>
    public class DatumList : IReadOnlyList<Datum>
    {
        private readonly List<Datum> _rows = new List<Datum>();
        private readonly Table _table;

        internal DatumList(Table table) { _table = table; }

        public int Count => _rows.Count;
        public Datum this[int index] => _rows[index];
        public IEnumerator<Datum> GetEnumerator() => _rows.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _rows.GetEnumerator();

        public int IndexOf(string uid) => _rows.FindIndex(d => d.uid == uid);
        public int IndexOf(Datum datum) => _rows.IndexOf(datum);
        public bool Contains(string uid) => IndexOf(uid) >= 0;

        public void Add(Datum datum, bool finish = true)
        {
            _rows.Add(datum);
            if (finish) FinishAndRebuild();
        }

        public void AddAll(List<Datum> data)
        {
            AddAllNoFinish(data);
            FinishAndRebuild();
        }

        public void Clear()
        {
            _rows.Clear();
            FinishAndRebuild();
        }

        /// <summary>Replaces the row with the same uid; false when there is none.</summary>
        public bool Update(Datum datum)
        {
            var updated = UpdateNoFinish(datum);
            if (updated) FinishAndRebuild();
            return updated;
        }

        public int UpdateAllNoFinish(List<Datum> data)
        {
            int changes = 0;
            foreach (var datum in data) if (UpdateNoFinish(datum)) changes++;
            return changes;
        }

        public int AddAllNoFinish(List<Datum> data)
        {
            _rows.AddRange(data);
            return data.Count;
        }

        public int RemoveAllNoFinish(List<string> uids)
        {
            return _rows.RemoveAll(d => uids.Contains(d.uid));
        }

        internal void ClearNoFinish() => _rows.Clear();

        public void FinishAndRebuild()
        {
            _table.Redraw();
        }

        private bool UpdateNoFinish(Datum datum)
        {
            var index = IndexOf(datum.uid);
            if (index < 0) return false;
            _rows[index] = datum;
            return true;
        }
    }

    public class Table : MonoBehaviour
    {
        public List<Column> columns = new List<Column>();
        private DatumList _data;
        private readonly HashSet<string> _selected = new HashSet<string>();
        private Action<PointerEventData, Datum, Column> _onCellSelected;
        private Action<Column, PointerEventData> _onHeaderClick;
        private bool _started;
        private Transform _header;
        private Transform _rows;

        public DatumList data => _data ?? (_data = new DatumList(this));

        /// <summary>The uid the table was last asked to scroll to.</summary>
        public string scrolledToUid { get; private set; }

        public Column AddTextColumn(string header, string headerIcon = null, float minWidth = -1, float maxWidth = -1)
        {
            var column = new Column { idx = columns.Count, headerValue = header, headerIcon = headerIcon, minWidth = minWidth, maxWidth = maxWidth };
            columns.Add(column);
            return column;
        }

        /// <summary>Drops the columns, the rows, the selection and the drawn table.</summary>
        public void ResetTable()
        {
            columns.Clear();
            data.ClearNoFinish();
            _selected.Clear();
            _started = false;
            DestroyDrawn();
        }

        /// <summary>A click on a row calls onCellSelected; a click on a header calls onHeaderClick.</summary>
        public void Initialize(Action<PointerEventData, Datum, Column> onCellSelected, Action<Datum, Column> onCellHover,
            bool multiSelect, Action<Column, PointerEventData> onHeaderClick)
        {
            _onCellSelected = onCellSelected;
            _onHeaderClick = onHeaderClick;
        }

        public void StartRenderEngine()
        {
            _started = true;
            Redraw();
        }

        public void SetSelected(List<string> uids)
        {
            _selected.Clear();
            foreach (var uid in uids) _selected.Add(uid);
            Redraw();
        }

        public void VerticalScrollTo(string uid)
        {
            scrolledToUid = uid;
        }

        /// <summary>Header: one Button a column ("header icon"); rows: one Button a row, one Text a cell, "*" first on selected rows.</summary>
        public void Redraw()
        {
            if (!_started) return;
            DestroyDrawn();
            _header = NewChild(transform, "Header").transform;
            foreach (var column in columns)
            {
                var col = column;
                var label = string.IsNullOrEmpty(column.headerIcon) ? column.headerValue : column.headerValue + " " + column.headerIcon;
                var button = NewChild(_header, "Column" + column.idx).AddComponent<Button>();
                NewText(button.transform, "Text", label);
                button.onClick.AddListener(() => _onHeaderClick?.Invoke(col, NewPointerEvent()));
            }
            _rows = NewChild(transform, "Rows").transform;
            foreach (var datum in data)
            {
                var row = datum;
                var button = NewChild(_rows, "Row" + datum.uid).AddComponent<Button>();
                NewText(button.transform, "Selected", _selected.Contains(datum.uid) ? "*" : "");
                for (int i = 0; i < datum.elements.Count; i++)
                    NewText(button.transform, "Cell" + i, datum.elements[i]);
                button.onClick.AddListener(() =>
                {
                    _onCellSelected?.Invoke(NewPointerEvent(), row, columns.Count > 0 ? columns[0] : null);
                    // A click on a row leaves the table's own selectable selected, as the table's cells are no selectables.
                    if (TryGetComponent<Selectable>(out var selectable)) EventSystem.current?.SetSelectedGameObject(selectable.gameObject);
                });
            }
        }

        private void DestroyDrawn()
        {
            foreach (var drawn in new[] { _header, _rows })
            {
                if (drawn == null) continue;
                drawn.gameObject.SetActive(false);
                Destroy(drawn.gameObject);
            }
            _header = null;
            _rows = null;
        }

        private static PointerEventData NewPointerEvent() => new PointerEventData(EventSystem.current);

        private static GameObject NewChild(Transform parent, string name)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            return go;
        }

        private static void NewText(Transform parent, string name, string value)
        {
            NewChild(parent, name).AddComponent<Text>().text = value ?? "";
        }
    }
}
