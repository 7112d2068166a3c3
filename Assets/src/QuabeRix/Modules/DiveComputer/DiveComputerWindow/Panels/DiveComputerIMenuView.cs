/*
 * Gives the header menu its handle on the dive computer feature. It switches between the dive
 * computer platform panels and a legacy Bluetooth import overlay based on the Bluetooth UI mode
 * setting. The mode is read at construction and kept current through a Settings event, and Open
 * uses it to pick the path. Close and IsOpen query the frame controller for the legacy import
 * frames and the new panel frames.
 */
using System.Collections.Generic;
using QuabeRix.Modules.DiveComputer.Legacy;

using Assets.Scripts.UI.GUI.Desktop.HeaderMenu;
using QuabeRix.TELBETEC.Frames;
using System;
using DiveLogModels;

namespace QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels
{
    public class DiveComputerIMenuView : IMenuView
    {
        private readonly DCPanels _dcPanels;
        /// <summary>
        /// Zero selects the platform panels; any other value opens the legacy Bluetooth overlay.
        /// </summary>
        private int _bluetoothUiMode;

        public Action OnOpenViewsForDC;
        private FrameController _frameController;
        private Func<long, List<DiveLog>> _getDiveLogs;
        public DiveComputerIMenuView(DCPanels dcPanels, Func<long, List<DiveLog>> getDiveLogs,FrameController fc)
        {
            _frameController = fc;
            _dcPanels = dcPanels;
            _getDiveLogs = getDiveLogs;
            _bluetoothUiMode = Settings.BluetoothUiMode;
            Settings.blueToothModeChange += BlueToothModeChange;
        }

        private void BlueToothModeChange(int typeToIndex)
        {
            _bluetoothUiMode = typeToIndex;
        }

        public void Open()
        {
            if (_bluetoothUiMode == 0)
            {
                _dcPanels.ShowDiveComputerPlatform();
                return;
            }
            ShowLegacyBluetooth();
        }

        public void Close()
        {
            // Close gives the legacy desktop frame priority: if it is open, only that frame is
            // closed and the platform panels are left alone.
            if(_frameController.IsOpen(_frameController.GetFrameFromType<ImportDesktopWindowUI>()))
            {
                _frameController.Close(_frameController.GetFrameFromType<ImportDesktopWindowUI>());
                return;
            }
            _dcPanels.CloseDiveComputerPlatform();
        }

        public bool IsOpen()
        {
            var legacyOpen = _frameController.IsOpen(_frameController.GetFrameFromType<ImportWindowUI>());
            var legacyOpenDeskTop = _frameController.IsOpen(_frameController.GetFrameFromType<ImportDesktopWindowUI>());

            var isLegacyOpen =
                legacyOpen ||
                legacyOpenDeskTop;

            // IsOpen counts both legacy frame types, ImportWindowUI and ImportDesktopWindowUI, as
            // well as either new panel frame.
            return IsNewToothOpen() || isLegacyOpen;
        }
        
        public bool IsNewToothOpen()
        {
            var newToothPanelOpen = _frameController.IsOpen(_frameController.GetFrameFromType<DveComputerView.DiveComputerPanelView>());
            var newToothListOpen = _frameController.IsOpen(_frameController.GetFrameFromType<DiveComputerList.DiveComputerScreenViewController>());
            
            return
                newToothPanelOpen ||
                newToothListOpen;
        }



        public void ShowLegacyBluetooth()
        {
            ImportDesktopWindowUI controller;
            string panelResoueceId = "FAB_Frame_Desktop_Overlay_BTLegacy";
            Frame frame;
            // GetOrLoad fetches the overlay by resource name. The controller is then initialized
            // and given the dive log getter before the frame opens, so it has data as soon as it
            // is shown.
            _frameController.GetOrLoad(panelResoueceId, out frame, out controller, null);
            controller.AwakeInit();
            controller.SetDiveLogGetter(_getDiveLogs);
            
            frame.Open();
            // Closing the overlay stops the controller's scan.
            frame.OnClosed += () =>
            {
                controller.OnStopScanButtonClick();
            };
        }

        public void SetCloseOverlay(Action overlayClose)
        {
            OnOpenViewsForDC = overlayClose;
        }
    }
}
