/*
 * Settings tab for the email step type in the sequence editor. Initialize binds each control to a
 * step property by name and sets which evaluation types each expression box accepts; this must
 * happen before RefreshContents, which points the expression boxes at the current edit context and
 * reloads every control's value. The template and address group expressions may be left empty; the
 * recipient expression has no such setting.
 */
using System.Windows.Forms;
using NationalInstruments.TestStand.Interop.API;
using NationalInstruments.TestStand.SeqEdit.Support;

namespace NationalInstruments.Skyline.TestMonitorClient.Steps
{
    public partial class EmailStepTypeSettingsPanel : StepTypeSettingsPanel
    {
        private const int StringEvaluationTypes = 4;

        private const int StringOrStringArrayEvaluationTypes = 4100;

        public EmailStepTypeSettingsPanel()
        {
            InitializeComponent();
        }

        protected override void Initialize()
        {
            base.Initialize();

            // The recipient box gets a different evaluation-types value from the template and
            // address-group boxes.
            var validEvalTypesForExpr = Engine.NewEvaluationTypes(StringEvaluationTypes);
            recipientExpressionTextBox.SetValidEvaluationTypes(validEvalTypesForExpr);

            var validEvalTypesForTemplate = Engine.NewEvaluationTypes(StringOrStringArrayEvaluationTypes);
            templateIdExpressionTextBox.SetValidEvaluationTypes(validEvalTypesForTemplate);
            templateIdExpressionTextBox.AllowEmpty = true;

            var validEvalTypesforAdressGroup = Engine.NewEvaluationTypes(StringOrStringArrayEvaluationTypes);
            addressGroupIdExpressionTextBox.SetValidEvaluationTypes(validEvalTypesforAdressGroup);
            addressGroupIdExpressionTextBox.AllowEmpty = true;

            recipientExpressionTextBox.PropertySpecifier = PropertyObjectCollectionBase.GetPropertySpecifier("RecipientExpr");
            templateIdExpressionTextBox.PropertySpecifier = PropertyObjectCollectionBase.GetPropertySpecifier("TemplateId");
            addressGroupIdExpressionTextBox.PropertySpecifier = PropertyObjectCollectionBase.GetPropertySpecifier("AddressGroupId");
            sendImmediatelyCheckBox.PropertySpecifier = PropertyObjectCollectionBase.GetPropertySpecifier("SendImmediately");
            sendOnPassedCheckBox.PropertySpecifier = PropertyObjectCollectionBase.GetPropertySpecifier("SendOnPassed");
            sendOnTerminatedCheckBox.PropertySpecifier = PropertyObjectCollectionBase.GetPropertySpecifier("SendOnTerminated");
            sendOnFailedCheckBox.PropertySpecifier = PropertyObjectCollectionBase.GetPropertySpecifier("SendOnFailed");
            sendOnErroredCheckBox.PropertySpecifier = PropertyObjectCollectionBase.GetPropertySpecifier("SendOnErrored");
        }

        protected override void RefreshContents(RefreshReasons refreshReason)
        {
            // The context is reassigned on every refresh so expressions are read against the
            // current edit context; the checkboxes take no context here.
            recipientExpressionTextBox.Context = SelectedSteps.EditManager.EditContext as PropertyObject;
            templateIdExpressionTextBox.Context = SelectedSteps.EditManager.EditContext as PropertyObject;
            addressGroupIdExpressionTextBox.Context = SelectedSteps.EditManager.EditContext as PropertyObject;

            recipientExpressionTextBox.RefreshControlValue();
            templateIdExpressionTextBox.RefreshControlValue();
            addressGroupIdExpressionTextBox.RefreshControlValue();
            sendImmediatelyCheckBox.RefreshControlValue();
            sendOnPassedCheckBox.RefreshControlValue();
            sendOnTerminatedCheckBox.RefreshControlValue();
            sendOnFailedCheckBox.RefreshControlValue();
            sendOnErroredCheckBox.RefreshControlValue();
        }
    }
}
