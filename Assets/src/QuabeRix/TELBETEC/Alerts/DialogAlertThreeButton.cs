/*
 * Extends the MaterialUI DialogAlert with a left button and an affirmative background image field.
 */
using UnityEngine;
using MaterialUI;

namespace QuabeRix.TELBETEC.Alerts
{
    public class DialogAlertThreeButton : MaterialUI.DialogAlert
    {
        public MaterialButton LeftButton;
        public UnityEngine.UI.Image AffirmativeBackgroundImage;
    }
}
