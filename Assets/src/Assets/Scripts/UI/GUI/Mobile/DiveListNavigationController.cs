/*
 * Shows the dive details window by activating its GameObject when OpenGraphWindow is called.
 */
using UnityEngine;

namespace Assets.Scripts.UI.GUI.Mobile
{
    class DiveListNavigationController
    {
        public GameObject DiveDetailsWindow;
        
        public void OpenGraphWindow()
        {
            this.DiveDetailsWindow.SetActive(true);
        }
    }
}
