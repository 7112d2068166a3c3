using System.Collections.Generic;

namespace Assets.Scripts.PanelInterfaces
{
    /// <summary>
    /// A panel that shows the selected dives together with their samples, loaded after the dives
    /// themselves.
    /// </summary>
    public interface IWannaDisplayTheseDivesWithSamples
    {
        void InitDisplayPanel();
        void DisplayDives(List<DiveLog> diveLogList, List<List<DiveLogSample>> diveLogSampleList);
        void HideDisplay();
        void SetLoadingDives();
    }
}
