/*
 * Reports dive views to AppBehaviourAnalyticsTracker. DiveOpened registers a view flagged as not
 * edited. The handler the constructor hooks to DiveDetailsXMLNodeUtil.DiveEdited registers a view
 * flagged as edited each time that event fires.
 */
using Assets.Scripts.UI.GUI;

namespace Assets.QuabeRix.Modules.Analytics.AppBehaviour.Addon
{
    internal class Shear3POCollections
    {
        public Shear3POCollections()
        {
            DiveDetailsXMLNodeUtil.DiveEdited += SetDiveEdited;
        }

        public void DiveOpened()
        {
            if (!CanRegsiterStat())
            {
                return;
            }

            AppBehaviourAnalyticsTracker.RegisterDiveView(false);
        }

        private bool CanRegsiterStat()
        {
            return true;
        }

        private void SetDiveEdited()
        {
            AppBehaviourAnalyticsTracker.RegisterDiveView(true);
        }
    }
}
