using NationalInstruments;
using NationalInstruments.ServiceClient.TestAutomation.TestMonitorClient;
using NationalInstruments.Skyline.TestMonitorClient;
using NationalInstruments.Skyline.TestMonitorClient.Steps;
using NationalInstruments.TestStand.Interop.API;
using NationalInstruments.TestStand.SeqEdit.Support;

namespace NationalInstruments.Skyline.TestMonitorClient.Steps
{
    /// <summary>
    /// Initial setup for the Address Groups StepTypeSettingsPanel that
    /// appears between the Basic and Advanced Settings tabs during step editing.
    /// </summary>
    public class GetAddressGroupsStepTypeSettingsPanelInfo : StepTypeEditPanelTabInfo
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
        public override string TextExpr => "\"Get Address Groups\"";

        /// <summary>
        /// Creates the StepTypeSettingsPanel for configuring GetAddressGroups steps.
        /// </summary>
        /// <returns>The GetAddressGroupsStepTypeSettingsPanel</returns>
        public override StepSettingsPanel CreatePanel()
        {
            // A new panel is created on each call, so no state is carried between step edits.
            return new GetAddressGroupsStepTypeSettingsPanel();
        }
    }

    /// <summary>
    /// The GetAddressGroupsStepTypeSettingsPanel StepTypeSettingsPanel is used for
    /// configuring GetAddressGroups steps. This object sets the parameter name.
    /// </summary>
    public partial class GetAddressGroupsStepTypeSettingsPanel : StepTypeSettingsPanel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GetAddressGroupsStepTypeSettingsPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes any necessary data for the panel.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            // 1024 is the TestStand evaluation-type mask passed in unchanged; it restricts what
            // the expression box accepts as the out-parameter name.
            this.parameterExpressionTextBox.SetValidEvaluationTypes(this.Engine.NewEvaluationTypes(1024));
            // Binds the box to the OutParameterExpr step property, so edits are written to the
            // step directly.
            this.parameterExpressionTextBox.PropertySpecifier = PropertyObjectCollectionBase.GetPropertySpecifier(nameof(GetAddressGroupsStepType.OutParameterExpr));
        }

        /// <summary>
        /// Called to initialize the controls on the settings panels with the current step settings.
        /// <param name="refreshReason">Indicates whether the current refresh is in response to a new selection of steps or the modification of the ImportExportRestorableStepSettingsPanel.RestoringSequence property.</param>
        /// </summary>
        protected override void RefreshContents(RefreshReasons refreshReason)
        {
            // The context must be set before the refresh, or the bound expression has nothing to
            // be evaluated against.
            this.parameterExpressionTextBox.Context = this.SelectedSteps.EditManager.EditContext as PropertyObject;

            // Always synchronize control values with output data
            this.parameterExpressionTextBox.RefreshControlValue();
        }
    }
}
