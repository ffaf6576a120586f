/*
 * Tells the TestStand sequence editor how to show the Add Keyword settings tab: CreatePanel builds
 * a new AddKeywordStepTypeSettingsPanel on each call, and the tab shows the plugin icon and a
 * fixed caption.
 */
using NationalInstruments.TestStand.SeqEdit.Support;
using System.Diagnostics.CodeAnalysis;

namespace NationalInstruments.Skyline.TestMonitorClient.Steps
{
    /// <summary>
    /// Contains additional information about the settings panel.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    internal class AddKeywordStepTypeSettingsPanelInfo : StepTypeEditPanelTabInfo
    {
        /// <inheritdoc />
        public override StepSettingsPanel CreatePanel()
        {
            return new AddKeywordStepTypeSettingsPanel();
        }

        /// <inheritdoc />
        public override string IconName => "NI_TestMonitorClient\\TestMonitorClient.ico";

        /// <inheritdoc />
        public override string TextExpr
        {
            get
            {
                // The inner quotes make this a string literal in an expression, which evaluates to
                // the text Add Keyword.
                return "\"Add Keyword\"";
            }
        }
    }
}
