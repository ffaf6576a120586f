using NationalInstruments.TestStand.SeqEdit.Support;
using NationalInstruments.ServiceClient.TestAutomation.TestMonitorClient;
using NationalInstruments.TestStand.Interop.API;

namespace NationalInstruments.Skyline.TestMonitorClient.Steps
{
    /// <summary>
    /// The GetEmailTemplatesStepTypeSettingsPanel StepTypeSettingsPanel is used for configuring 
    /// GetEmailTemplates steps. The panel allows configuration of the name of the parameter to return the data to.
    /// </summary>
    public partial class GetEmailTemplatesStepTypeSettingsPanel : StepTypeSettingsPanel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GetEmailTemplatesStepTypeSettingsPanel()
        {
            // Designer setup must run before Initialize, which uses the created controls.
            InitializeComponent();
        }

        /// <summary>
        /// Initializes any necessary data for the panel.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            // Uses the same evaluation-type mask, 1024, as the address-groups panel.
            this.parameterExpressionTextBox.SetValidEvaluationTypes(this.Engine.NewEvaluationTypes(1024));
            this.parameterExpressionTextBox.PropertySpecifier = PropertyObjectCollectionBase.GetPropertySpecifier(nameof(GetEmailTemplatesStepType.OutParameterExpr));
        }

        /// <summary>
        /// Called to initialize the controls on the settings panels with the current step settings.
        /// <param name="refreshReason">Indicates whether the current refresh is in response to a new selection of steps or the modification of the ImportExportRestorableStepSettingsPanel.RestoringSequence property.</param>
        /// </summary>
        protected override void RefreshContents(RefreshReasons refreshReason)
        {
            // Sets the edit context first so that RefreshControlValue reads from the selected
            // step.
            this.parameterExpressionTextBox.Context = this.SelectedSteps.EditManager.EditContext as PropertyObject;

            // Always synchronize control values with output data
            this.parameterExpressionTextBox.RefreshControlValue();
        }
    }
}
