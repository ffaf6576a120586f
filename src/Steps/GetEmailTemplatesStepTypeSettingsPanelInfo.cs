using NationalInstruments.ServiceClient.TestAutomation.TestMonitorClient;
using NationalInstruments.Skyline.TestMonitorClient;
using NationalInstruments.Skyline.TestMonitorClient.Steps;
using NationalInstruments.TestStand.Interop.API;
using NationalInstruments.TestStand.SeqEdit.Support;

namespace NationalInstruments.Skyline.TestMonitorClient.Steps
{
    /// <summary>
    /// Initial setup for the Email Templates StepTypeSettingsPanel that
    /// appears between the Basic and Advanced Settings tabs during step editing.
    /// </summary>
    public class GetEmailTemplatesStepTypeSettingsPanelInfo : StepTypeEditPanelTabInfo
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
        public override string TextExpr => "\"Get Templates\"";

        /// <summary>
        /// Creates the StepTypeSettingsPanel for configuring GetEmailTemplates steps.
        /// </summary>
        /// <returns>The GetEmailTemplatesStepTypeSettingsPanel</returns>
        public override StepSettingsPanel CreatePanel()
        {
            // Returns a fresh panel on each call; the panel binds to the step's OutParameterExpr
            // in its own Initialize.
            return new GetEmailTemplatesStepTypeSettingsPanel();
        }
    }
}
