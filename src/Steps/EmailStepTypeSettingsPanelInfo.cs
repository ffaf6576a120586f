/*
 * Registers the email settings panel as a step-type edit tab. It creates a new panel on each
 * request and supplies the tab's icon path and title.
 */
using NationalInstruments.TestStand.Interop.API;
using NationalInstruments.TestStand.SeqEdit.Support;

namespace NationalInstruments.Skyline.TestMonitorClient.Steps
{
    public class EmailStepTypeSettingsPanelInfo : StepTypeEditPanelTabInfo
    {
        public override StepSettingsPanel CreatePanel()
        {
            return new EmailStepTypeSettingsPanel();
        }

        public override string IconName
        {
            get { return @"NI_TestMonitorClient\TestMonitorClient.ico"; }
        }

        /// <summary>
        /// The title is an expression, so the literal text is quoted inside it.
        /// </summary>
        public override string TextExpr => "\"Send Email\"";
    }
}
