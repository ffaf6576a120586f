/*
 * Runs asset performance monitoring methods as sequence steps through the Harness, each step
 * naming its method by type and passing its arguments as an anonymous object. Each test then
 * checks what the harness server stored, the printed Locals and the log. A seed gives the server
 * its email templates; without one the template query fails, which the last test relies on.
 */
using System.Linq;
using NationalInstruments.Skyline.SkylineMessageLibrary.TestMonitorMessages;
using NationalInstruments.Skyline.TestMonitorClient;
using Newtonsoft.Json.Linq;
using Xunit;
using static TestMonitorClient.Tests.Harness;

namespace TestMonitorClient.Tests
{
    public class AssetPerformanceMonitoringTests
    {
        private static readonly string Monitoring = typeof(AssetPerformanceMonitoring).FullName;

        /// <summary>
        /// Reads the final status the server holds for the step with the given id; Single fails the
        /// test if that step was reported zero times or more than once.
        /// </summary>
        private static StatusType StepStatus(Harness harness, string stepId) => harness.Server.Steps.Single(s => s.StepId == stepId).Status.StatusType;

        [Fact]
        public void TemplatesReachTheOutParameterAndUploadedFileCarriesTheMetadata()
        {
            // The seeded template has no Description, yet the assertion below expects the out
            // parameter to show it as an empty string.
            var seed = JObject.Parse(@"{ ""templates"": [ { ""Id"": ""tpl-1"", ""Name"": ""Run Finished"" } ] }");
            using (var harness = new Harness(seed))
            {
                string path = harness.WriteFile("capture.csv", new byte[] { 1, 2, 3 });
                harness.Run(null,
                    Step(2, 1, "Done", call: Call(Monitoring, "GetEmailTemplates", new { outParameterName = "Locals.Templates" })),
                    Step(3, 1, "Done", call: Call(Monitoring, "UploadFileResultMetadata", new
                    {
                        metadataConfigurationSocketIndex = 0, asset = "allAssetIds={\"dmm-7\"}", uploadById = false, filePath = path, fileID = "",
                        shareduser = new[] { "alice", "bob" }, addressGroups = new[] { "Leads" }, emailTemplate = "Run Finished", notificationMessage = "Attached", emailSubject = "Capture"
                    })),
                    Step(1, 0, "Passed"));

                Assert.Contains(@"""Templates"":[{""Id"":""tpl-1"",""Name"":""Run Finished"",""Description"":""""}]", harness.Output);
                var file = Assert.Single(harness.Server.Files);
                Assert.Equal(new byte[] { 1, 2, 3 }, file.Data);
                // The shared users arrive joined by a comma, and Name is the file name taken from
                // filePath rather than the whole path.
                Assert.Equal(("capture.csv", "alice,bob", "Leads", "Capture"), (file.Properties["Name"], file.Properties["sharedUsers"], file.Properties["addressGroups"], file.Properties["emailSubject"]));
                Assert.Equal(StatusType.Done, StepStatus(harness, "3"));
            }
        }

        [Fact]
        public void EmptyFileIdEndsTheStepWithAnError()
        {
            using (var harness = new Harness())
            {
                // With uploadById set, a fileID of one space counts as empty, as the logged
                // message shows.
                harness.Run(null, Step(2, 1, "Done", call: Call(Monitoring, "UploadFile", new { uploadById = true, filePath = "", fileID = " " })), Step(1, 0, "Passed"));

                Assert.Equal(StatusType.Error, StepStatus(harness, "2"));
                Assert.Contains("[Error] TestStandPluginAssetPerformanceClient: FileId must not be empty or null.", harness.ReadLog());
            }
        }

        [Fact]
        public void FailedTemplateQueryEndsTheStepWithItsErrorsLogged()
        {
            using (var harness = new Harness())
            {
                harness.Run(null, Step(2, 1, "Done", call: Call(Monitoring, "GetEmailTemplates", new { outParameterName = "Locals.Templates" })), Step(1, 0, "Passed"));

                Assert.Equal(StatusType.Error, StepStatus(harness, "2"));
                Assert.Contains("Misconfigured Properties: NotConfigured: No email templates are configured.", harness.ReadLog());
                // An empty Locals line shows that the failed query created nothing at the out
                // parameter's location.
                Assert.Contains("Locals: {}", harness.Output);
            }
        }
    }
}
