/*
 * Edits an Add Property step in the sequence editor through two expression boxes, one for the key
 * and one for the value. Initialize binds each box to its step property and limits it to string
 * results. RefreshContents then points both boxes at the current edit context and reloads the text
 * they show.
 */
using NationalInstruments.TestStand.SeqEdit.Support;

namespace NationalInstruments.Skyline.TestMonitorClient.Steps
{
    /// <summary>
    /// The implementation of the settings panel needed to edit the steps of this custom type
    /// </summary>
    public partial class AddPropertyStepTypeSettingsPanel : StepTypeSettingsPanel
    {
        /// <summary>
        /// Create an AddPropertyStepTypeSettingsPanel
        /// </summary>
        public AddPropertyStepTypeSettingsPanel()
        {
            InitializeComponent();
        }

        /// <inheritdoc />
        protected override void Initialize()
        {
            base.Initialize();
            // The mask holds one bit per evaluation type, so shifting 1 by the String value
            // accepts only string-typed expressions.
            keyExpressionTextBox.SetValidEvaluationTypes(Engine.NewEvaluationTypes(1 << (int)TestStandEvaluationType.String));
            keyExpressionTextBox.PropertySpecifier = PropertyObjectCollectionBase.GetPropertySpecifier(nameof(AddPropertyStepType.KeyExpr));

            valueExpressionTextBox.SetValidEvaluationTypes(Engine.NewEvaluationTypes(1 << (int)TestStandEvaluationType.String));
            valueExpressionTextBox.PropertySpecifier = PropertyObjectCollectionBase.GetPropertySpecifier(nameof(AddPropertyStepType.ValueExpr));
        }

        /// <inheritdoc />
        protected override void RefreshContents(RefreshReasons refreshReason)
        {
            // The as cast gives null when the edit context is not a PropertyObject.
            var context = (SelectedSteps.EditManager.EditContext as NationalInstruments.TestStand.Interop.API.PropertyObject);

            keyExpressionTextBox.Context = context;
            valueExpressionTextBox.Context = context;
            keyExpressionTextBox.RefreshControlValue();
            valueExpressionTextBox.RefreshControlValue();
        }
    }
}
