/*
 * Shows and edits the gas and tank data of the first dive in a selected set. InitDisplayPanel must
 * run once first to wire the widgets, the add-tank button and the notes field. DisplayDives copies
 * the list and parses the first dive's stored tank profile. An empty list shows the select-dive
 * overlay and an unparseable profile shows not-available; otherwise the gas info, tank widgets,
 * CCR widgets and notes are filled. Widget saves come back through SaveTankProfileData, which
 * re-serializes the profile into the first dive's details.
 */
using Assets.Scripts.DiveLogs.Utils.Gases;
using Assets.Scripts.PanelInterfaces;
using Assets.Scripts.UI.GUI;
using Assets.QuabeRix.Modules.DiveDetails;
using Assets.QuabeRix.Modules.DiveDetails.Panels;
using Assets.QuabeRix.TELBETEC.Helpers;
using Castle.Core.Internal;
using DiveLogModels;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.DiveLogs.Utils.Gases.Models;

namespace Assets.QuabeRix.Modules.Gases.GasPanel
{
    public class DiveGasPanel : MonoBehaviour, IWannaDisplayTheseDives
    {
        [SerializeField]
        private ProgrammedGasInfo _programmedGasInfo;
        [SerializeField]
        private Button _addTankButton;
        [SerializeField]
        private GasPanelTankWidget[] _tankWidgets;
        [SerializeField]
        private GasPanelCcrTankWidget[] _ccrTankWidgets;
        [SerializeField]
        private TMP_InputField _notesInputField;
        [SerializeField]
        private DetailsDisableOverlay _disableOverlay;

        /// <summary>
        /// This list is cleared and refilled in place rather than replaced, so the reference handed
        /// to the notes binding in InitDisplayPanel keeps seeing the current dives.
        /// </summary>
        private List<DiveLog> _diveLogs = new List<DiveLog>();
        private TankProfileData _tankProfileData;
        private InputScrollViewHelper _scrollViewHelper;

        public void InitDisplayPanel()
        {
            for (int i = 0; i < _tankWidgets.Length; i++)
            {
                // Each widget gets its slot index and SaveTankProfileData as its save callback.
                _tankWidgets[i].Init(i, SaveTankProfileData);
            }
            for (int i = 0; i < _ccrTankWidgets.Length; i++)
            {
                _ccrTankWidgets[i].Init(i, SaveTankProfileData);
            }

            _addTankButton.onClick.AddListener(AddNextTankWidget);
            HideDisplay();

            DiveDetailsUIHelper.AddOnValidateInputActionsTo(_notesInputField);
            DiveDetailsUIHelper.AddAutoSaveTimerForOnValueChanged(_notesInputField);

            DiveDetailsXMLNodeUtil.BindInputFieldToXMLNode(_notesInputField, _diveLogs, log => log.DiveLogDetails.GasNotes);

            _scrollViewHelper = ScrollViewInputFieldUtils.FindClosestParentInputScrollView(gameObject);
        }

        private void InitMobileScrollAdaptation()
        {
            var cameraStack = FindObjectOfType<Scripts.CameraStack>();
            if (_scrollViewHelper == null || cameraStack == null) return;

            for (int i = 0; i < _tankWidgets.Length; i++)
            {
                _tankWidgets[i].InitMobileFieldDragComponent(_scrollViewHelper, cameraStack);
            }
            for (int i = 0; i < _ccrTankWidgets.Length; i++)
            {
                _ccrTankWidgets[i].InitMobileFieldDragComponent(_scrollViewHelper, cameraStack);
            }

            ScrollViewInputFieldUtils.InitMobileFieldDragComponent(_scrollViewHelper, cameraStack, _notesInputField);
        }

        private void SaveTankProfileData(TankProfileData tankprofileData)
        {
            // Only the first dive receives the profile, and its timestamp is updated before the
            // details are saved.
            if (_diveLogs.IsNullOrEmpty())
            {
                return;
            }

            _diveLogs.First().DiveLogDetails.TankProfileData.Value = TankProfileSerializer.ConvertTankProfileToString(tankprofileData);
            _diveLogs.First().DiveLogDetails.TankProfileData.UpdateTimestamp();
            _diveLogs.First().DiveLogDetails.SaveDiveLogDetails();
        }

        public void DisplayDives(List<DiveLog> diveLogList)
        {
            _diveLogs.Clear();
            // The list is cleared before the empty check, so after an empty selection
            // SaveTankProfileData finds no dive and does nothing.
            if (diveLogList.IsNullOrEmpty())
            {
                HideDisplay();
                return;
            }

            _diveLogs.AddRange(diveLogList);
            DiveLog diveLog = _diveLogs.First();

            _tankProfileData = TankProfileSerializer.ConvertStringToTankProfileData(diveLog.DiveLogDetails.TankProfileData.Value);
            // A null parse leaves the widgets holding their previous contents, with only the
            // button and the overlay changed.
            if (_tankProfileData == null)
            {
                DisplayNotAvailable();
                return;
            }

            PopulateWidgets();

            if (_disableOverlay != null)
            {
                _disableOverlay.Disable();
            }
        }

        private void PopulateWidgets()
        {
            DiveLog diveLog = _diveLogs.First();

            _programmedGasInfo.DisplayRecordedGasValues(diveLog, _tankProfileData);
            PopulateTankWidgets(diveLog, _tankProfileData);
            PopulateCcrWidgets(diveLog, _tankProfileData);
            DiveDetailsUIHelper.UpdateUnattendedInputField(_notesInputField, _diveLogs.First().DiveLogDetails.GasNotes.Value);

            if (!GasProfileRetriever.GasProfilesValidForDive(_diveLogs.First()))
            {
                HideAddTankButton();
            }
        }

        private void PopulateTankWidgets(DiveLog diveLog, TankProfileData tankProfile)
        {
            int tanksDisplayed = 0;
            // TankData and _tankWidgets are indexed up to TanksToSupport, so both need that many
            // entries whenever TankData is non-empty. For example, with 4 supported slots and 2
            // tanks holding pressures, 2 widgets show and the add button stays visible.
            for (int i = 0; i < DiveLogTankDataAssembler.TanksToSupport; i++)
            {
                if (tankProfile.TankData.IsNullOrEmpty())
                {
                    _tankWidgets[i].HidePanel();
                }
                else if (TankHasDataToDisplay(diveLog, tankProfile.TankData[i]))
                {
                    _tankWidgets[i].DisplayTankData(tankProfile, diveLog);
                    tanksDisplayed++;
                }
                else
                {
                    _tankWidgets[i].HidePanel();
                }
            }
            // The button is shown again on every populate. It is hidden only when every slot is
            // displayed or, in PopulateWidgets, when the dive's gas profiles are invalid.
            _addTankButton.gameObject.SetActive(true);

            if (tanksDisplayed >= DiveLogTankDataAssembler.TanksToSupport)
            {
                HideAddTankButton();
            }
        }

        private void PopulateCcrWidgets(DiveLog diveLog, TankProfileData tankProfile)
        {
            // Only dives whose header Oem equals 13 show CCR tanks; for every other dive all CCR
            // widgets are hidden.
            if (diveLog.DiveLogHeader.Oem != 13)
            {
                for (int i = 0; i < _ccrTankWidgets.Length; i++)
                {
                    _ccrTankWidgets[i].HidePanel();
                }
                return;
            }

            for (int i = 0; i < _ccrTankWidgets.Length; i++)
            {
                if (TankHasDataToDisplay(diveLog, tankProfile.CcrTankData[i]))
                {
                    _ccrTankWidgets[i].DisplayTankData(tankProfile);
                }
                else
                {
                    _ccrTankWidgets[i].HidePanel();
                }
            }
        }

        /// <summary>
        /// A tank is displayable only if it exists, the dive's gas profiles are valid, and it has a
        /// start or an end pressure.
        /// </summary>
        private bool TankHasDataToDisplay(DiveLog diveLog, Assets.Scripts.QuabeRix.Modules.Gases.Util.Models.DiveLogTankData tankData)
        {
            if (tankData == null)
            {
                return false;
            }

            if (!GasProfileRetriever.GasProfilesValidForDive(diveLog))
            {
                return false;
            }

            if (tankData.StartPressurePSI.IsNullOrEmpty() && tankData.EndPressurePSI.IsNullOrEmpty())
            {
                return false;
            }
            return true;
        }

        private void AddNextTankWidget()
        {
            // Reveals the first slot that has no pressure data and whose widget is inactive, then
            // scrolls it into view. With three slots and slot 0 shown, one click reveals slot 1. A
            // later click reveals slot 2 and hides the button, because it is the last slot.
            for (int i = 0; i < _tankProfileData.TankData.Count; i++)
            {
                if (!TankHasDataToDisplay(_diveLogs.First(), _tankProfileData.TankData[i]) && !_tankWidgets[i].gameObject.activeInHierarchy)
                {
                    _tankWidgets[i].DisplayTankData(_tankProfileData, _diveLogs.First());
                    RectTransform targetTransform = _tankWidgets[i].GetComponent<RectTransform>();
                    _scrollViewHelper?.ScrollRectToTop(targetTransform, 10f, null);

                    if (i == _tankProfileData.TankData.Count - 1)
                    {
                        HideAddTankButton();
                    }
                    return;
                }
            }
            HideAddTankButton();
        }

        private void HideAddTankButton()
        {
            _addTankButton.gameObject.SetActive(false);
        }

        public void HideDisplay()
        {
            // Widget contents are left as they are here; only the button and the overlay change.
            _addTankButton.gameObject.SetActive(false);
            _disableOverlay?.ShowPleaseSelectDive();
        }

        public void DisplayNotAvailable()
        {
            _addTankButton.gameObject.SetActive(false);
            _disableOverlay?.ShowNotAvailable();
        }
    }
}
