/*
 * Checks the step-type settings panels and the options dialog against the TestStand property
 * objects that hold their values. Example.Panels.Build turns a JSON step list into one tab per
 * step type, and Find looks up controls by name. The upload panel and the options dialog are bound
 * directly to property objects, so the tests can check that edits in the controls are written
 * back.
 */
using System.Linq;
using System.Windows.Forms;
using NationalInstruments.Skyline.TestMonitorClient;
using NationalInstruments.TestStand.Interop.API;
using NationalInstruments.TestStand.SeqEdit.Support;
using Newtonsoft.Json.Linq;
using Xunit;

namespace TestMonitorClient.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Builds the execution object that Panels.Build reads: a steps array of stepType and
        /// properties pairs.
        /// </summary>
        private static JObject Steps(params (string stepType, object properties)[] steps) =>
            new JObject { ["steps"] = new JArray(steps.Select(s => new JObject { ["stepType"] = s.stepType, ["properties"] = JObject.FromObject(s.properties) })) };

        /// <summary>
        /// Searches all nested controls; Single throws if the name is missing or repeated, so
        /// renaming a control fails the test.
        /// </summary>
        private static Control Find(Control root, string name) => root.Controls.Find(name, true).Single();

        [Fact]
        public void EachPanelOpensBoundToAStepOfItsTypeAndShowsItsValues()
        {
            // Values are TestStand expressions, so string literals keep their inner quotes.
            var execution = Steps(
                ("Add Keyword", new { KeywordExpr = "\"Line 3\"" }),
                ("Add Property", new { KeyExpr = "\"Fixture\"", ValueExpr = "\"FX-12\"" }),
                ("Send Email", new { RecipientExpr = "\"lead@example.com\"", TemplateId = "\"tpl-1\"", AddressGroupId = "", SendImmediately = false, SendOnPassed = true, SendOnTerminated = false, SendOnFailed = true, SendOnErrored = false }),
                ("Get Templates", new { OutParameterExpr = "Locals.Templates" }),
                ("Get Address Groups", new { OutParameterExpr = "Locals.Groups" }),
                ("Upload File", new { FilePathExpr = "\"capture.csv\"", FileIdExpr = "", UploadById = false }));

            using (Form form = Example.Panels.Build(execution))
            {
                // Pages are keyed by tab text; a repeated tab text would make ToDictionary throw.
                var pages = ((TabControl)form.Controls[0]).TabPages.Cast<TabPage>().ToDictionary(page => page.Text);

                Assert.Equal(6, pages.Count);
                Assert.Equal("\"Line 3\"", Find(pages["Add Keyword"], "keywordExpressionTextBox").Text);
                Assert.Equal("\"FX-12\"", Find(pages["Add Property"], "valueExpressionTextBox").Text);
                Assert.Equal("\"tpl-1\"", Find(pages["Send Email"], "templateIdExpressionTextBox").Text);
                Assert.True(((CheckBox)Find(pages["Send Email"], "sendOnFailedCheckBox")).Checked);
                Assert.False(((CheckBox)Find(pages["Send Email"], "sendImmediatelyCheckBox")).Checked);
                Assert.Equal("Locals.Templates", Find(pages["Get Templates"], "parameterExpressionTextBox").Text);
                Assert.Equal("Locals.Groups", Find(pages["Get Address Groups"], "parameterExpressionTextBox").Text);
                // UploadById false shows as the by-path radio button checked.
                Assert.True(((RadioButton)Find(pages["Upload File"], "uploadByPathRadioButton")).Checked);
            }
        }

        [Fact]
        public void UploadFileRadioButtonsEnableOneBoxAndMakeOnlyItRequired()
        {
            var step = PropertyObject.FromJson(@"{ ""FilePathExpr"": ""\""capture.csv\"""", ""FileIdExpr"": """", ""UploadById"": false }");
            var panel = (StepTypeSettingsPanel)new NationalInstruments.Skyline.TestMonitorClient.Steps.UploadFileStepTypeSettingsPanelInfo().CreatePanel();
            panel.Bind(new Engine(), step);
            var path = (TSExprTextBox)Find(panel, "filePathExpressionTextBox");
            var id = (TSExprTextBox)Find(panel, "fileIdExpressionTextBox");

            // By path, the path box is enabled and required, and the id box is disabled and may be
            // empty.
            Assert.Equal((true, false, false, true), (path.Enabled, path.AllowEmpty, id.Enabled, id.AllowEmpty));

            ((RadioButton)Find(panel, "attachByIdRadioButton")).Checked = true;

            // Checking by id writes UploadById to the step and swaps which box is enabled and
            // required.
            Assert.Equal((false, true, true, false), (path.Enabled, path.AllowEmpty, id.Enabled, id.AllowEmpty));
            Assert.True(step.GetValBoolean("UploadById", 0));
            // Text typed in the id box goes straight into FileIdExpr.
            id.Text = "\"abc\"";
            Assert.Equal("\"abc\"", step.GetValString("FileIdExpr", 0));
        }

        [Fact]
        public void OptionsAreLoadedAndWrittenBackUnderTheModelPluginsOptionsWhileAnotherDialogIsModal()
        {
            var engine = new Engine();
            var context = new SequenceContext(engine);
            // InsertIfMissing creates Parameters on the context, holding all-false options under
            // ModelPlugin.PluginSpecific.Options.
            context.SetPropertyObject("Parameters", (int)PropertyOptions.PropOption_InsertIfMissing, PropertyObject.FromJson(@"{ ""ModelPlugin"": { ""PluginSpecific"": { ""Options"": {
                ""ReportData"": false, ""SetSystemStatusTags"": false, ""UploadReportFile"": false, ""UploadTestStandReports"": false, ""UploadSystemSoftwareReports"": false, ""UploadAssetReports"": false } } } }"));
            var persisted = PropertyObject.FromJson(@"{ ""ReportData"": true, ""SetSystemStatusTags"": false, ""UploadReportFile"": true, ""UploadTestStandReports"": false, ""UploadSystemSoftwareReports"": true, ""UploadAssetReports"": true }");
            // The dialog is launched between these start and end notifications, so it opens while
            // another dialog counts as modal.
            int cookie = engine.NotifyStartOfModalDialogEx(context, out _);

            OptionsDialogLauncher.Instance.LaunchOptionsDialog(context, persisted, out bool errorOccurred, out _, out _);
            engine.NotifyEndOfModalDialog(cookie);

            Assert.False(errorOccurred);
            // Comparing JSON text shows the persisted values, not the all-false ones, ended up at
            // the options path.
            Assert.Equal(persisted.ToJson().ToString(), context.GetPropertyObject("Parameters.ModelPlugin.PluginSpecific.Options", 0).ToJson().ToString());
        }
    }
}
