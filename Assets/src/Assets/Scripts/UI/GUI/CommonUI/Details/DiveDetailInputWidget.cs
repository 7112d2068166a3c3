/*
 * Unity component holding one public, serialized InputFieldText reference and no behaviour.
 */
using UnityEngine;

namespace Assets.Scripts.UI.GUI.CommonUI.Details
{
	public class DiveDetailInputWidget : MonoBehaviour
    {
        public InputFieldText TextFields;
    }
}
