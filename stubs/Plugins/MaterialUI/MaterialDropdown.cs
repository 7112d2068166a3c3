// Stand-in for MaterialUI's MaterialDropdown and option lists: Show lists the options as Buttons; a click selects one.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MaterialUI
{
    public class OptionData
    {
        public string text;
        public ImageData imageData;
        public Action onOptionSelected;

        public OptionData(string text, ImageData imageData, Action onOptionSelected)
        {
            this.text = text;
            this.imageData = imageData;
            this.onOptionSelected = onOptionSelected;
        }
    }

    public class OptionDataList
    {
        public List<OptionData> options = new List<OptionData>();
    }

    public class DropdownListItem
    {
        public GameObject gameObject;
        public Text text;
    }

    public class MaterialDropdown : MonoBehaviour
    {
        [Serializable]
        public class MaterialDropdownEvent : UnityEvent<int> { }

        public int currentlySelected;
        public bool highlightCurrentlySelected;
        public OptionDataList optionDataList = new OptionDataList();
        public MaterialDropdownEvent onItemSelected = new MaterialDropdownEvent();
        public List<DropdownListItem> listItems = new List<DropdownListItem>();

        /// <summary>Rebuilds one Button a option under the dropdown ("&gt; " marks the current one when highlighted).</summary>
        public void Show()
        {
            Hide();
            for (int i = 0; i < optionDataList.options.Count; i++)
            {
                int index = i;
                var label = optionDataList.options[i].text;
                if (highlightCurrentlySelected && i == currentlySelected) label = "> " + label;
                var button = UiBuild.AddButton(transform, "Option" + i, label);
                button.buttonObject.onClick.AddListener(() => Select(index));
                listItems.Add(new DropdownListItem { gameObject = button.gameObject, text = button.text });
            }
        }

        /// <summary>Removes the option Buttons.</summary>
        public void Hide()
        {
            foreach (var item in listItems)
            {
                if (item.gameObject == null) continue;
                item.gameObject.SetActive(false);
                Destroy(item.gameObject);
            }
            listItems.Clear();
        }

        private void Select(int index)
        {
            currentlySelected = index;
            optionDataList.options[index].onOptionSelected?.Invoke();
            onItemSelected.Invoke(index);
        }
    }
}
