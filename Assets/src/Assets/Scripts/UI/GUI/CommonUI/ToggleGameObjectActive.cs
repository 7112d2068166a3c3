/*
 * Flips its own GameObject's activeSelf, so it can be hooked to UI events.
 */
using UnityEngine;

namespace Assets.Scripts.UI.GUI.CommonUI
{
	public class ToggleGameObjectActive : MonoBehaviour
	{
		public void Toggle() { gameObject.SetActive(!gameObject.activeSelf); }
	}
}
