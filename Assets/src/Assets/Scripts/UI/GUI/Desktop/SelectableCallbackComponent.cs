/*
 * A Selectable that forwards each update-selected event, sent while it is selected, to an optional
 * callback assigned by other code.
 */
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.GUI.Desktop
{
    public class SelectableCallbackComponent : Selectable, IUpdateSelectedHandler
    {
        public Action<BaseEventData> OnUpdateSelectedActionCallback;

        public void OnUpdateSelected(BaseEventData eventData)
        {
            OnUpdateSelectedActionCallback?.Invoke(eventData);
        }
    }
}
