/*
 * Fills a panel of labelled text fields with one dive's summary: number, date, start time, maximum
 * depth, device product name and duration. Each value is formatted through UnitFormatter using the
 * current Settings, and the panel is shown or hidden by toggling its GameObject.
 */
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.PanelInterfaces;
using Assets.Scripts.Utility;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graph.Views
{
    public class GraphDiveSummary : MonoBehaviour, IWannaViewThisDive
    {
        [SerializeField]
        private GraphDiveSummaryField _diveNumber;

        [SerializeField]
        private GraphDiveSummaryField _diveDate;

        [SerializeField]
        private GraphDiveSummaryField _diveTime;

        [SerializeField]
        private GraphDiveSummaryField _maxDepth;

        [SerializeField]
        private GraphDiveSummaryField _model;

        [SerializeField]
        private GraphDiveSummaryField _diveLength;

        /// <summary>
        /// The panel is activated first and then each field is written. Depth is formatted from the
        /// unit system recorded in the log header into the length unit chosen in Settings, which is
        /// passed as an int.
        /// </summary>
        public void DisplayDive(DiveLog diveLog, List<DiveLogRecord> diveLogRecords)
        {
            gameObject.SetActive(true);

            _diveNumber.SetTextValue(diveLog.GetDiveNumber());
            _diveDate.SetTextValue(UnitFormatter.FormatDateString(diveLog.DiveLogDetails.DiveDate, Settings.DateFormat));
            _diveTime.SetTextValue(UnitFormatter.FormatTime(diveLog.DiveLogDetails.DiveDate, Settings.TimeFormat));
            _maxDepth.SetTextValue(UnitFormatter.FormatDepth(diveLog.DiveLogFooter.MaxDiveDepth, diveLog.DiveLogHeader.DepthUnitSystem, (int)Settings.LengthUnit));
            _model.SetTextValue(diveLog.FinalLog.ProductName);
            _diveLength.SetTextValue(UnitFormatter.FriendlyTimeFromSeconds(diveLog.DiveLogFooter.DiveTimeInSeconds));
        }

        public void HideDisplay()
        {
            gameObject.SetActive(false);
        }
    }
}
