using NationalInstruments.TestStand.SeqEdit.Support;

namespace NationalInstruments.Skyline.TestMonitorClient.Steps
{
    /// <summary>
    /// The implementation of the settings panel needed to edit the steps of this custom type
    /// </summary>
    public partial class AddKeywordStepTypeSettingsPanel : StepTypeSettingsPanel
    {
        /// <summary>
        /// Create an AddKeywordStepTypeSettingsPanel
        /// </summary>
        public AddKeywordStepTypeSettingsPanel()
        {
            InitializeComponent();
        }

        /// <inheritdoc />
        protected override void Initialize()
        {
            base.Initialize();

            // The 1 << index form builds a bit mask, so only string-valued expressions are
            // accepted.
            keywordExpressionTextBox.SetValidEvaluationTypes(Engine.NewEvaluationTypes(1 << (int)TestStandEvaluationType.String));

            // nameof ties the box to the KeywordExpr property; renaming that property updates this
            // binding as well.
            keywordExpressionTextBox.PropertySpecifier = PropertyObjectCollectionBase.GetPropertySpecifier(nameof(AddKeywordStepType.KeywordExpr));
        }

        /// <inheritdoc />
        protected override void RefreshContents(RefreshReasons refreshReason)
        {
            // The cast with as gives null when the edit context is not a PropertyObject, and that
            // null is passed on to the box.
            var context = (SelectedSteps.EditManager.EditContext as NationalInstruments.TestStand.Interop.API.PropertyObject);

            keywordExpressionTextBox.Context = context;
            // Runs after Context is set so the box shows the value of the step now selected.
            keywordExpressionTextBox.RefreshControlValue();
        }
    }
}
