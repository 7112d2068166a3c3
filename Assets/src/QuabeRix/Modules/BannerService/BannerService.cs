/*
 * Shows a titled banner with an optional click callback and optional auto-hide. While alive, the
 * component registers itself in a CrossObjectStore, where other code can reach it through
 * Get<BannerService>.
 */
using System.Collections;
using QuabeRix.TELBETEC.Widgets.Banner;
using UnityEngine;
using UnityEngine.Serialization;

namespace QuabeRix.Modules.BannerService
{
    public class BannerService : MonoBehaviour
    {
        [SerializeField] private Banner _banner;
        [SerializeField] private CrossObjectStore _gameObjectStore;

        private void Awake()
        {
            _gameObjectStore?.Add(this);
        }

        private void OnDestroy()
        {
            // The store outlives the scene, so a destroyed service leaves it.
            _gameObjectStore?.Remove(this);
        }

        public void Show(string title, System.Action onBannerClicked=null, float durationSeconds = -1f)
        {
            _banner.Show(title);
            // The callback is replaced on every Show, and passing null clears it.
            _banner.OnBannerClicked = onBannerClicked;
            // A duration of zero or less, including the default -1, leaves the banner up until
            // something else hides it.
            if (durationSeconds > 0)
            {
                StartCoroutine(HideAfterSeconds(durationSeconds));
            }
        }

        private IEnumerator HideAfterSeconds(float durationSeconds)
        {
            yield return new WaitForSeconds(durationSeconds);
            _banner.Hide();
        }
    }
}
