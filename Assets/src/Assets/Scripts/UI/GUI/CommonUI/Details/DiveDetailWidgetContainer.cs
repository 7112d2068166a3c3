/*
 * Unity component holding a serialized list of dive detail input widgets, where AddInputWidget
 * appends a widget only when the list does not already hold it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI.GUI.CommonUI.Details
{
    public class DiveDetailWidgetContainer : MonoBehaviour
    {
        [SerializeField]
        private List<DiveDetailInputWidget> _inputWidgets = new List<DiveDetailInputWidget>();
        public List<DiveDetailInputWidget> InputWidgets { get { return _inputWidgets; } }

        public void AddInputWidget(DiveDetailInputWidget inputWidgetInfo)
        {
            // Passing the same widget twice leaves a single entry, so callers may re-register
            // freely.
            if (_inputWidgets.Contains(inputWidgetInfo))
            {
                return;
            }
            InputWidgets.Add(inputWidgetInfo);
        }
    }
}
