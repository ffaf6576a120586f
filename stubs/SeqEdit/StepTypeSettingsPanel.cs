// Stand-in for the Sequence Editor's step settings panel support (NationalInstruments.TestStand.SeqEdit.Support):
// the tab info a step type registers, and the WinForms panel the Sequence Editor binds to an engine and
// the selected step before it runs the panel's Initialize and RefreshContents.
using System.Windows.Forms;
using NationalInstruments.TestStand.Interop.API;

namespace NationalInstruments.TestStand.SeqEdit.Support
{
    public enum RefreshReasons
    {
        NewSelection,
        RestoringSequence
    }

    /// <summary>
    /// Bit positions of expression result types; 1 &lt;&lt; String is the string type's mask.
    /// </summary>
    public enum TestStandEvaluationType
    {
        String = 2
    }

    public abstract class StepTypeEditPanelTabInfo
    {
        public abstract StepSettingsPanel CreatePanel();

        public abstract string IconName { get; }

        public abstract string TextExpr { get; }
    }

    public class StepSettingsPanel : UserControl
    {
    }

    public class EditManager
    {
        internal EditManager(object editContext)
        {
            EditContext = editContext;
        }

        /// <summary>
        /// The selected step's properties.
        /// </summary>
        public object EditContext { get; }
    }

    public class StepSelection
    {
        internal StepSelection(PropertyObject step)
        {
            EditManager = new EditManager(step);
        }

        public EditManager EditManager { get; }
    }

    public class StepTypeSettingsPanel : StepSettingsPanel
    {
        public Engine Engine { get; private set; }

        public StepSelection SelectedSteps { get; private set; }

        /// <summary>
        /// What the Sequence Editor does when it shows the panel for a step.
        /// </summary>
        public void Bind(Engine engine, PropertyObject step)
        {
            Engine = engine;
            SelectedSteps = new StepSelection(step);
            Initialize();
            RefreshContents(RefreshReasons.NewSelection);
        }

        protected virtual void Initialize()
        {
        }

        protected virtual void RefreshContents(RefreshReasons refreshReason)
        {
        }
    }

    public static class PropertyObjectCollectionBase
    {
        /// <summary>
        /// The lookup string of a step property, relative to the step.
        /// </summary>
        public static string GetPropertySpecifier(string propertyName) => propertyName;
    }
}
