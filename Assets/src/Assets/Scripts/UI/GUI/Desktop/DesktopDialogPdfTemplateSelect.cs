/*
 * Runs the print-to-PDF dialog. The caller passes earlier choices and two callbacks to Initialize.
 * The user picks a preset page layout or a custom PDF template, plus a batch size. Confirming
 * hands the layout index, template path and batch size back through the affirmative callback, then
 * hides the dialog. Choosing the custom entry switches to custom mode, which shows the advanced
 * section and keeps Export disabled until a file that opens as a PDF has been picked. The advanced
 * section can also copy every preset template into a folder the user chooses. Initialize must run
 * before any button is used, since it stores the callback and wires every listener.
 */
using Assets.TelveTo.TELBETEC.FileBrowser;
using Assets.QuabeRix.Modules.Export.PDF.UI;
using Assets.Scripts.Printing.Controller;
using Assets.Scripts.Printing.Model;
using I2.Loc;
using MaterialUI;
using PdfSharpCore.Pdf.IO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.GUI.Desktop
{
    public class DesktopDialogPdfTemplateSelect : MaterialDialog
    {
        private enum TemplateMode
        {
            Preset,
            Custom,
        }

        /// <summary>
        /// Sentinel FileName marking the custom entry; custom mode is detected by comparing against
        /// it rather than by dropdown position.
        /// </summary>
        private const string CUSTOM_FILE_OPTION_FILE = "custom_option";

        /// <summary>
        /// Dropdown entries; the dropdown index is used as a position into Values, so the code
        /// relies on enumeration order matching this listing. The custom entry must stay last
        /// because Initialize overwrites the last label. FileName is a preset PDF name without
        /// extension, resolved against the preset folder.
        /// </summary>
        [NonSerialized]
        public static readonly Dictionary<string, PdfPageLayoutOptionModel> PageLayoutOptionsDictionary = new()
        {
            { "Letter", new PdfPageLayoutOptionModel() { Label = "Letter (Default)", FileName = "TordefenLetter_4tx" } },
            { "A4", new PdfPageLayoutOptionModel() { Label = "A4", FileName = "TordefenA4_4tx" } },
            { "PersonalOrganizer", new PdfPageLayoutOptionModel() { Label = "Personal Organizer - 96mm x 172mm", FileName = "TordefenPersonal_4tx"}},
            { "Binder", new PdfPageLayoutOptionModel() { Label = "Binder - 118mm x 188mm", FileName = "TordefenBinder_4tx"}},
            { "Custom", new PdfPageLayoutOptionModel() { Label = "Custom Template", FileName = CUSTOM_FILE_OPTION_FILE} },
        };

        [Header("Title")]
        public Text TitleText;

        [Header("Upper Elements")]
        public UnityEngine.UI.Dropdown TemplateDropdown;

        [Header("Bottom Row")]
        [SerializeField] private Button CancelButton;
        [SerializeField] private Button ExportButton;
        [SerializeField] private MaterialDropdown GroupBatchSizeDropdown;
        [SerializeField] private UnityEngine.UI.Toggle SaveExportReportToggle;

        public bool SaveExportReport
        {
            get
            {
                return SaveExportReportToggle.isOn;
            }
        }

        [Header("Advanced Options")]
        [SerializeField] private GameObject AdavancedOptionsSection;
        [SerializeField] private Button ExportTemplateButton;
        [SerializeField] private Button OpenReadmeButton;
        [SerializeField] private Button CustomTemplateSelectFileButton;
        [SerializeField] private Text CustomTemplateSelectFilePathText;

        [Header("Fonts")]
        [SerializeField] FontPickerWidget FontPickerWidget;
        public string SelectedFontName
        {
            get
            {
                return FontPickerWidget.SelectedFontFace;
            }
        }

        private string UserTemplatePath
        {
            get
            {
                return $"{Application.persistentDataPath}{Path.DirectorySeparatorChar}pdftemplates{Path.DirectorySeparatorChar}";
            }
        }

        /// <summary>
        /// Batch sizes offered in the dropdown; the chosen label is parsed back to an int on
        /// export, so each must format as a plain integer.
        /// </summary>
        private static readonly int[] BATCH_SIZES = new int[] { 1, 5, 10, 20, 25, 50, 100 };

        private TemplateMode templateMode;

        /// <summary>
        /// Rebuilds the Values array on every read and indexes it, so the index must stay within
        /// 0..4; Initialize clamps it for that reason.
        /// </summary>
        private PdfPageLayoutOptionModel SelectedOptionModelValue => PageLayoutOptionsDictionary.Values.ToArray()[_selectedOptionIndex];

        private int _selectedOptionIndex = 0;

        private string _customTemplateFilePath;

        /// <summary>
        /// A path that names no existing file, including null, leaves the property null, which
        /// UpdateExportButton treats as no template chosen. A valid path shows only the parent
        /// folder and file name, e.g. C:\a\b\t.pdf displays as b\t.pdf.
        /// </summary>
        public string CustomTemplateFilePath
        {
            get
            {
                return _customTemplateFilePath;
            }
            set
            {
                _customTemplateFilePath = value;
                if (!File.Exists(value))
                {
                    _customTemplateFilePath = null;
                    return;
                }

                var file = Path.GetFileName(value);
                var parent = Path.GetFileName(Path.GetDirectoryName(value));

                CustomTemplateSelectFilePathText.text = $"{parent}{Path.DirectorySeparatorChar}{file}";
            }
        }

        private string _presetTemplateFolderPath;

        /// <summary>
        /// Setting the index also moves the dropdown itself, keeping the two in step.
        /// </summary>
        public int SelectedOptionIndex
        {
            get
            {
                return _selectedOptionIndex;
            }
            set
            {
                _selectedOptionIndex = value;
                TemplateDropdown.value = _selectedOptionIndex;
            }
        }

        /// <summary>
        /// previousSelectionIndex is clamped to the option range, so a stale stored 9 becomes 4,
        /// the custom entry. The batch-size row is visible only when selectedDivelogsCount exceeds
        /// 1. The dropdown is still filled and reset to its first entry, so a single selection
        /// exports with batch size 1.
        /// </summary>
        public void Initialize(int selectedDivelogsCount, int previousSelectionIndex, string previousSelectedTemplateFilePath, string presetTemplateFolderPath,
            Action<int, string, int> onAffirmativeClicked,
            Action onCancelClicked)
        {
            _onAffirmativeClicked = onAffirmativeClicked;

            var optionList = PageLayoutOptionsDictionary.Select((KeyValuePair<string, PdfPageLayoutOptionModel> item) => item.Value.Label).ToList();
            // The last entry is the custom one; its fixed English label is replaced with the
            // localized text.
            optionList[optionList.Count - 1] = ScriptLocalization.printing.label_custom_template;

            TemplateDropdown.AddOptions(optionList);

            TitleText.text = ScriptLocalization.file.print_to_pdf;

            SelectedOptionIndex = Mathf.Clamp(previousSelectionIndex, 0, TemplateDropdown.options.Count - 1);
            CustomTemplateFilePath = previousSelectedTemplateFilePath;
            _presetTemplateFolderPath = presetTemplateFolderPath;

            GroupBatchSizeDropdown.transform.parent.gameObject.SetActive(selectedDivelogsCount > 1);
            GroupBatchSizeDropdown.optionDataList.options = BATCH_SIZES.Select(size => new OptionData(size.ToString(), null, null)).ToList();
            GroupBatchSizeDropdown.currentlySelected = 0;

            DecideInitialAdvanceState();
            // The listener is attached after the initial index is set, so restoring the previous
            // choice does not pass through OnDropdownChange and rewrite the stored preference.
            TemplateDropdown.onValueChanged.AddListener(OnDropdownChange);

            ExportTemplateButton.onClick.AddListener(ExportTemplatesToFolder);
            ExportButton.onClick.AddListener(OnExportConfirmed);

            OpenReadmeButton.onClick.AddListener(OpenInstructionReadMe);
            CustomTemplateSelectFileButton.onClick.AddListener(() =>
            {
                SelectPdfTemplatePathFromFileBrowser();
            });

            // Cancel reports to the caller first, then hides; the affirmative callback is not
            // called on this path.
            CancelButton.onClick.AddListener(() =>
            {
                onCancelClicked.Invoke();
                Hide();
            });
        }

        private void OpenInstructionReadMe()
        {
            Application.OpenURL("https://www.divevendor.example/pages/cloud-pdf/");
        }

        /// <summary>
        /// Resets to preset mode first, so the advanced section and Export button start from a
        /// known state. It then switches to custom if the restored selection is the custom entry.
        /// </summary>
        private void DecideInitialAdvanceState()
        {
            SetAdvanceState(TemplateMode.Preset);

            if (SelectedOptionModelValue.FileName == CUSTOM_FILE_OPTION_FILE)
            {
                SetAdvanceState(TemplateMode.Custom);
            }
        }
        private Action<int, string, int> _onAffirmativeClicked;

        /// <summary>
        /// Preset mode builds the path from the preset folder and FileName. Custom mode passes the
        /// stored path, which UpdateExportButton keeps non-null by disabling Export otherwise. The
        /// batch size comes from parsing the selected label, e.g. entry 3 is "20", giving 20.
        /// </summary>
        private void OnExportConfirmed()
        {
            string selectedTemplateFilepath = "";
            switch (templateMode)
            {
                case TemplateMode.Preset:
                    selectedTemplateFilepath = GetPdfTemplateFilePathFromFileName(SelectedOptionModelValue.FileName);
                    break;
                case TemplateMode.Custom:
                    selectedTemplateFilepath = CustomTemplateFilePath;
                    break;
            }

            var groupBatchSizeLabel = GroupBatchSizeDropdown.optionDataList.options[GroupBatchSizeDropdown.currentlySelected];
            var batchSize = int.Parse(groupBatchSizeLabel.text);

            _onAffirmativeClicked.Invoke(SelectedOptionIndex, selectedTemplateFilepath, batchSize);
            Hide();
        }

        /// <summary>
        /// Stores the raw choice so a later Initialize can restore it, then re-reads the dropdown
        /// value and switches mode to match the selected entry.
        /// </summary>
        private void OnDropdownChange(int value)
        {
            PlayerPrefs.SetInt("PDFPreviousSelectionIndex", value);

            SelectedOptionIndex = TemplateDropdown.value;
            if (SelectedOptionModelValue.FileName == CUSTOM_FILE_OPTION_FILE)
            {
                SetAdvanceState(TemplateMode.Custom);
            }
            else
            {
                SetAdvanceState(TemplateMode.Preset);
            }
        }

        /// <summary>
        /// Each call hides the advanced section and enables Export. Only custom mode then shows the
        /// section and re-checks Export against the chosen file.
        /// </summary>
        private void SetAdvanceState(TemplateMode templateTypeState)
        {
            templateMode = templateTypeState;
            AdavancedOptionsSection.gameObject.SetActive(false);
            ExportButton.GetComponent<MaterialButton>().interactable = true;

            if (templateTypeState == TemplateMode.Custom)
            {
                AdavancedOptionsSection.gameObject.SetActive(true);
                UpdateExportButton();
            }
        }

        private void UpdateExportButton()
        {
            bool status = true;

            if (templateMode == TemplateMode.Custom && CustomTemplateFilePath == null)
            {
                status = false;
            }

            ExportButton.GetComponent<MaterialButton>().interactable = status;
        }

        /// <summary>
        /// Plain concatenation, so the folder path must already end with a separator, e.g.
        /// "Templates/" plus "TordefenA4_4tx" gives "Templates/TordefenA4_4tx.pdf".
        /// </summary>
        private string GetPdfTemplateFilePathFromFileName(string templateName)
        {
            return _presetTemplateFolderPath + templateName + ".pdf";
        }

        /// <summary>
        /// Copies each preset template, skipping the custom sentinel, into the chosen folder. Each
        /// copy is renamed from x.pdf to x_custom.pdf and overwrites any existing file, then
        /// completion is reported.
        /// </summary>
        private async void ExportTemplatesToFolder()
        {
            FileChooseResult fileChooserResult = await SWCFileBrowser.OpenFolderPanelAsync(ScriptLocalization.printing.pdf_title_save_location, Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments));
            if (fileChooserResult.IsCanceled)
            {
                return;
            }

            foreach (var item in PageLayoutOptionsDictionary)
            {
                if (item.Value.FileName == CUSTOM_FILE_OPTION_FILE)
                {
                    continue;
                }

                var sourcePath = GetPdfTemplateFilePathFromFileName(item.Value.FileName);

                var fileName = Path.GetFileName(sourcePath).Replace(".pdf", "_custom.pdf");
                var destinationPath = $"{fileChooserResult.Path}{Path.DirectorySeparatorChar}{fileName}";

                File.Copy(sourcePath, destinationPath, true);
            }

            DesktopFileMenuController.ShowExportComplete(fileChooserResult.Path);
        }

        /// <summary>
        /// Starts the file browser in the folder a template was last loaded from, falling back to
        /// the templates folder under streaming assets.
        /// </summary>
        private async void SelectPdfTemplatePathFromFileBrowser()
        {
            var fileChooseResult = await SWCFileBrowser.OpenFilePanelAsync(PlayerPrefs.GetString("PDFTemplateLastUsedFolderPath", Path.Combine(Application.streamingAssetsPath, "PdfTemplates")),
                ScriptLocalization.printing.pdf_title_load_template, PDFContstants.PdfExtensionsArray);

            if (fileChooseResult.IsCanceled)
            {
                return;
            }

            SelectedTemplateChosen(fileChooseResult.Path);
        }

        /// <summary>
        /// Opening in import mode and closing it at once checks that the file parses as a PDF
        /// before it is accepted. Any failure shows the invalid-file dialog and leaves the previous
        /// template and Export state as they were. On success the folder and path are remembered
        /// for next time, and Export is re-enabled.
        /// </summary>
        private void SelectedTemplateChosen(string templateFilePath)
        {
            try
            {
                var testLoadPdf = PdfReader.Open(templateFilePath, PdfDocumentOpenMode.Import);
                testLoadPdf.Close();
            }
            catch (Exception)
            {
                CommonFileDialogues.ShowInvalidOrCorruptFile(Path.GetFileName(templateFilePath));
                return;
            }

            PlayerPrefs.SetString("PDFTemplateLastUsedFolderPath", Path.GetDirectoryName(templateFilePath));
            PlayerPrefs.SetString("PDFTemplateLastUsedFilePath", templateFilePath);
            CustomTemplateFilePath = templateFilePath;
            UpdateExportButton();
        }
    }
}
