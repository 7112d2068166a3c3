/*
 * Lists the dives or diagnostic logs on the dive computer of the agent given to SetData, and
 * queues the chosen ones for download. Both buttons go through SelectAndDownload, each with its
 * own filter and handler type. The dives button drops records already downloaded and uses a PNF
 * handler. The diagnostics button keeps every record and uses a Diagnostic handler. SetData must
 * run before either button is pressed, because SelectAndDownload reads the agent's connection
 * state.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using ManifestRecordParsers;
using QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent;
using QuabeRix.Modules.DiveComputer.Controllers.DownloadHandlers;
using QuabeRix.Modules.DiveComputer.Controllers.DownloadLibs;
using QuabeRix.Modules.DiveComputer.Controllers.ManifestLib;
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.DiverLogManifest
{
    /// <summary>
    /// The dives on a connected computer: reads its manifest, lets the diver pick dives (new ones
    /// only) or diagnostic logs (any), and queues their download.
    /// </summary>
    public class DiveLogManifestPanel : MonoBehaviour
    {
        [SerializeField] private Text _title;
        [SerializeField] private Button _selectDivesButton;
        [SerializeField] private Button _diagnosticsButton;
        [SerializeField] private Button _closeButton;

        private DiveComputerDownloadHandlerFactory _downloadHandlerFactory;
        private Action _close;
        private DCDeviceAgent _dcAgent;

        public void Init(DiveComputerDownloadHandlerFactory downloadHandlerFactory, Action close)
        {
            // Listeners are added on the first Init only; a later call swaps the factory and close
            // action that the lambdas read at click time.
            if (_downloadHandlerFactory == null)
            {
                _selectDivesButton.onClick.AddListener(() => SelectAndDownload(DiveManifestDownloadUtil.FilterPreviouslyDownloadedDives, DiveComputerDownloadHandlerFactory.TypeOfHandler.PNF));
                _diagnosticsButton.onClick.AddListener(() => SelectAndDownload(dtos => dtos, DiveComputerDownloadHandlerFactory.TypeOfHandler.Diagnostic));
                _closeButton.onClick.AddListener(() => _close?.Invoke());
            }
            _downloadHandlerFactory = downloadHandlerFactory;
            _close = close;
        }

        public void SetData(DCDeviceAgent dcAgent)
        {
            _dcAgent = dcAgent;
            _title.text = $"{ScriptLocalization.dc_bt.download_dives} ({dcAgent.CustomOrDefaultName})";
        }

        private async void SelectAndDownload(Func<List<ManifestRecordDto>, List<ManifestRecordDto>> filter, DiveComputerDownloadHandlerFactory.TypeOfHandler handlerType)
        {
            // A disconnected agent makes the press do nothing, and no message is shown.
            if (!_dcAgent.IsConnected) return;
            // Kept in a local so that a SetData during the awaited manifest read does not change
            // which agent the download uses.
            var agent = _dcAgent;
            var manifestRecords = await DiveManifestDownloadUtil.StartDownloadManifestProcess(agent, filter);
            // The handler is built from the factory only when the user confirms a selection in the
            // displayed manifest.
            DiveManifestDownloadUtil.DisplayManifest(manifestRecords,
                selected => DiveLogDownloadUtil.DownloadSelectedDives(agent, selected, _downloadHandlerFactory.GetHandler(agent, handlerType)),
                null);
        }
    }
}
