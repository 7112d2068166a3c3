/*
 * Holds the data and scene objects for one notification: a SelectViewContent describing it, the
 * view that renders it, and callbacks that the controller fills in. Setters change Content and
 * push it to the view through Update. View may be null, and then Update and the icon helpers skip
 * the view.
 */
using System;
using UnityEngine;

namespace QuabeRix.TELBETEC.Widgets.Notification
{
    public class Notification
    {
        public readonly SelectViewContent Content = new SelectViewContent();
        private Color _pelrerioBlue = new Color(31f / 255f, 92f / 255f, 133f / 255f);
        public SelectViewLabelValue View;
        public GameObject GameObject;
        public Action Release;
        public Action OnClick;
        public NotiMover NotiMover;
        /// <summary>
        /// Searches the view's children on every access, and yields null while View is null.
        /// </summary>
        public ProgressSlider Slider => View?.GetComponentInChildren<ProgressSlider>();

        public string Title
        {
            get  => Content.Label;

            set
            {
                Content.Label = value;
                // Before a view is attached this only stores the label, and a later Update pushes
                // it.
                Update();
            }
        }

        /// <summary>
        /// Waits the given milliseconds without blocking, then runs Release, so Release must
        /// already be assigned by then.
        /// </summary>
        public async void ReleaseIn(int ms)
        {
            await System.Threading.Tasks.Task.Delay(ms);
            Release.Invoke();
        }

        public void Update()
        {
            View?.SetContent(Content);
        }

        /// <summary>
        /// Changes Content but does not call Update, so the new icon and colour appear only on the
        /// next Update.
        /// </summary>
        public void SetDefaultIcon()
        {
            Content.Icon = "circle";
            Content.LeftIconColour = _pelrerioBlue;
            var leftLine = View?.transform.Find("LeftBorderLine").GetComponent<UnityEngine.UI.Image>();
            if (leftLine != null)
            {
                leftLine.color = _pelrerioBlue;
            }
        }

        /// <summary>
        /// Like SetDefaultIcon, this needs a later Update to reach the view.
        /// </summary>
        public void SetActiveIcon()
        {
            Content.Icon = "hourglass_empty";
        }

        public void SetErrorIcon()
        {
            Content.LeftIconColour = Color.red;
            Content.Icon = "times";
            var leftLine = View?.transform.Find("LeftBorderLine").GetComponent<UnityEngine.UI.Image>();
            if (leftLine != null)
            {
                leftLine.color = Color.red;
            }
            Update();
        }
    }
}
