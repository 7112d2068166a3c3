// Stand-in for MaterialUI's progress indicators: keeps the progress and shows it as a percentage text.
using UnityEngine;
using UnityEngine.UI;

namespace MaterialUI
{
    public class ProgressIndicator : MonoBehaviour
    {
        private Text _label;

        private float _progress;

        private Text label
        {
            get
            {
                if (_label == null) _label = UiBuild.AddText(transform, "Progress", "");
                return _label;
            }
        }

        public void SetProgress(float progress, bool animated = true)
        {
            // animated is ignored and the label updates at once; MaterialUI animates toward the
            // value when it is true.
            _progress = Mathf.Clamp01(progress);
            label.text = (int)System.Math.Round(_progress * 100f) + "%";
        }

        public void StartIndeterminate()
        {
            label.text = "...";
        }

        public void Show(bool startIndeterminate = true)
        {
            gameObject.SetActive(true);
            if (startIndeterminate) StartIndeterminate();
        }
    }

    public class LinearProgressIndicator : ProgressIndicator
    {
    }

    public class CircularProgressIndicator : ProgressIndicator
    {
    }
}
