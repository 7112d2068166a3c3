/*
 * Treats a menu's open state as its own GameObject's active flag. IsOpen reads activeSelf, so an
 * inactive parent does not make it report closed.
 */
using UnityEngine;

namespace Assets.Scripts.UI.GUI.Desktop.HeaderMenu
{
    public class BasicMenuView : MonoBehaviour, IMenuView
    {
        public void Open()
        {
            gameObject.SetActive(true);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        public bool IsOpen()
        {
            return gameObject.activeSelf;
        }
    }
}
