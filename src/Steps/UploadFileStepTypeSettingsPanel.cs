using System;
using NationalInstruments.TestStand.SeqEdit.Support;
using NationalInstruments.ServiceClient.TestAutomation.TestMonitorClient;
using NationalInstruments.TestStand.Interop.API;
using System.Drawing;
using NationalInstruments.Skyline.TestMonitorClient.Steps;

namespace NationalInstruments.Skyline.TestMonitorClient.Steps
{
    /// <summary>
    /// Initial setup for the File StepTypeSettingsPanel that
    /// appears between the Basic and Advanced Settings tabs during step editing.
    /// </summary>
    public class UploadFileStepTypeSettingsPanelInfo : StepTypeEditPanelTabInfo
    {
        /// <summary>
        /// Gets the name of the step icon.
        /// </summary>
        /// <value>The name of the icon.</value>
        public override string IconName => "NI_TestMonitorClient\\TestMonitorClient.ico";

        /// <summary>
        /// Gets the default name of the step.
        /// </summary>
        /// <value>The default name of the step.</value>
        public override string TextExpr => "\"Upload File\"";

        /// <summary>
        /// Creates the StepTypeSettingsPanel for uploading a file to assets.
        /// </summary>
        /// <returns>The StepTypeSettingsPanel created by StepTypeEditPanelTabInfo.CreatePanel</returns>
        public override StepSettingsPanel CreatePanel()
        {
            return new UploadFileStepTypeSettingsPanel();
        }
    }

    /// <summary>
    /// The UploadFileStepTypeSettingsPanel StepTypeSettingsPanel is used for configuring UploadFile steps.
    /// This object allows configuration of the file path or file ID and the upload type.
    /// </summary>
    public partial class UploadFileStepTypeSettingsPanel : StepTypeSettingsPanel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public UploadFileStepTypeSettingsPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes any necessary data for the panel.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            // Initialize File Path Editing
            this.filePathExpressionTextBox.SetValidEvaluationTypes(this.Engine.NewEvaluationTypes(4100));
            // Both boxes start out allowing empty values; the radio-button handlers then make only
            // the active one required.
            this.filePathExpressionTextBox.AllowEmpty = true;
            this.filePathExpressionTextBox.PropertySpecifier = PropertyObjectCollectionBase.GetPropertySpecifier(nameof(UploadFileStepType.FilePathExpr));

            // Initialize File ID Editing
            this.fileIdExpressionTextBox.SetValidEvaluationTypes(this.Engine.NewEvaluationTypes(4100));
            this.fileIdExpressionTextBox.AllowEmpty = true;
            this.fileIdExpressionTextBox.PropertySpecifier = PropertyObjectCollectionBase.GetPropertySpecifier(nameof(UploadFileStepType.FileIdExpr));

            // Initialize Upload Type Editing
            this.uploadByPathRadioButton.PropertySpecifier = PropertyObjectCollectionBase.GetPropertySpecifier(nameof(UploadFileStepType.UploadById));
            // Both radio buttons bind to UploadById; negating this one makes it show checked when
            // UploadById is false, so exactly one button is on.
            this.uploadByPathRadioButton.NegateValue = true;
            this.attachByIdRadioButton.PropertySpecifier = PropertyObjectCollectionBase.GetPropertySpecifier(nameof(UploadFileStepType.UploadById));
        }

        /// <summary>
        /// Called to initialize the controls on the settings panels with the current step settings.
        /// <param name="refreshReason">Indicates whether the current refresh is in response to a new selection of steps or the modification of the ImportExportRestorableStepSettingsPanel.RestoringSequence property.</param>
        /// </summary>
        protected override void RefreshContents(RefreshReasons refreshReason)
        {
            var context = this.SelectedSteps.EditManager.EditContext as PropertyObject;

            // Set the context of the expression textboxes
            this.filePathExpressionTextBox.Context = context;
            // Both boxes share one edit context, the selected step, and must have it before they
            // are refreshed.
            this.fileIdExpressionTextBox.Context = context;

            // Refresh file path and file id expression textboxes
            this.filePathExpressionTextBox.RefreshControlValue();
            this.fileIdExpressionTextBox.RefreshControlValue();

            // Refresh upload type radio buttons
            this.uploadByPathRadioButton.RefreshControlValue();
            // Refreshing the radio buttons raises CheckedChanged, which enables the matching input
            // box and sets which one may be empty.
            this.attachByIdRadioButton.RefreshControlValue();
        }
        #region Event Handlers
        private void OnAttachByIdRadioButtonFontChanged(object sender, EventArgs e)
        {
            // Keeps this button's text in regular style; the check stops the assignment below from
            // raising FontChanged again in a loop.
            if (this.attachByIdRadioButton.Font.Style != FontStyle.Regular)
            {
                this.attachByIdRadioButton.Font = new Font(this.attachByIdRadioButton.Font, FontStyle.Regular);
            }
        }

        private void OnUploadByPathRadioButtonCheckedChanged(object sender, EventArgs e)
        {
            // Only the button becoming checked acts, because its partner raises CheckedChanged too
            // as it unchecks.
            if (this.uploadByPathRadioButton.Checked)
            {
                this.EnableUploadByPath();
            }
        }

        private void OnAttachByIdRadioButtonCheckedChanged(object sender, EventArgs e)
        {
            if (this.attachByIdRadioButton.Checked)
            {
                this.EnableAttachById();
            }
        }
        #endregion

        private void EnableUploadByPath()
        {
            // Enable file path expression input box
            this.filePathExpressionTextBox.Enabled = true;
            this.filePathExpressionTextBoxLabel.Enabled = true;
            // The path becomes required only while uploading by path; the ID box is disabled and
            // allowed to stay empty.
            this.filePathExpressionTextBox.AllowEmpty = false;

            // Disable file ID expression input box
            this.fileIdExpressionTextBox.Enabled = false;
            this.fileIdExpressionTextBoxLabel.Enabled = false;
            this.fileIdExpressionTextBox.AllowEmpty = true;
        }

        private void EnableAttachById()
        {
            // Enable file ID expression input box
            this.fileIdExpressionTextBox.Enabled = true;
            this.fileIdExpressionTextBoxLabel.Enabled = true;
            // The file ID becomes required only while attaching by ID, mirroring
            // EnableUploadByPath.
            this.fileIdExpressionTextBox.AllowEmpty = false;

            // Disable file path expression input box
            this.filePathExpressionTextBox.Enabled = false;
            this.filePathExpressionTextBoxLabel.Enabled = false;
            this.filePathExpressionTextBox.AllowEmpty = true;
        }
    }
}
