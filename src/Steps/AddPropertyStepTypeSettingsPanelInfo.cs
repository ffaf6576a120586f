using NationalInstruments.TestStand.SeqEdit.Support;

namespace NationalInstruments.Skyline.TestMonitorClient.Steps
{
    /// <summary>
    /// Contains additional information about the settings panel.
    /// </summary>
    /// <threadsafety static="true" instance="false"/>
    public class AddPropertyStepTypeSettingsPanelInfo : StepTypeEditPanelTabInfo
    {
        /// <inheritdoc />
        public override StepSettingsPanel CreatePanel()
        {
            // Returns a new panel on every call.
            return new AddPropertyStepTypeSettingsPanel();
        }

        /// <inheritdoc />
        public override string IconName => "NI_TestMonitorClient\\TestMonitorClient.ico";

        /// <inheritdoc />
        public override string TextExpr
        {
            get
            {
                // Quoted because TextExpr is evaluated as an expression, and the quotes make the
                // tab title a literal string.
                return "\"Add Property\"";
            }
        }
    }
}
