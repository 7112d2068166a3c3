// Stand-in for MaterialUI's DialogClickableOption: the base of a clickable row in a dialog's list.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MaterialUI
{
    public class DialogClickableOption : MonoBehaviour, IPointerClickHandler
    {
        public int index;
        public Action<int> onClickAction;

        public void OnPointerClick(PointerEventData eventData)
        {
            onClickAction?.Invoke(index);
        }
    }
}
