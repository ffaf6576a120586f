using System.Linq;
using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.SkylineMessageLibrary.TestMonitorMessages;
using NationalInstruments.Skyline.TestMonitorClient;
using NationalInstruments.TestStand.Interop.API;
using Newtonsoft.Json.Linq;
using Xunit;
using static TestMonitorClient.Tests.Harness;

namespace TestMonitorClient.Tests
{
    public class StatusTagTests
    {
        /// <summary>
        /// Merged into the Harness.Run defaults, this turns on only tag setting, and ReportData
        /// stays true.
        /// </summary>
        private static readonly JObject TagsOn = JObject.Parse(@"{ ""options"": { ""SetSystemStatusTags"": true } }");

        [Fact]
        public void SocketTagEndsWithTheRunsFinalStatusAndNamesTheResult()
        {
            using (var harness = new Harness())
            {
                harness.Run(TagsOn, Step(2, 1, "Failed"), Step(1, 0, "Failed"));

                // One run on socket 0 gives a single tag, which holds the final status Failed and
                // the id of the result through nitmResultId.
                var tag = Assert.Single(harness.Server.Tags);
                Assert.Equal($"{MinionId}.TestMonitor.0.Status", tag.Tag.Path);
                Assert.Equal("Failed", tag.Value.Value.String);
                Assert.Equal(harness.Server.Results.Single().Id, tag.Tag.Properties["nitmResultId"]);
                Assert.Contains("nitmSocketStatus", tag.Tag.Keywords);
            }
        }

        [Fact]
        public void ResultWithoutPropertiesGivesTheTagOfSocketZero()
        {
            using (var harness = new Harness())
            {
                // Without Harness.Run, the options and the message bus are set up here before the
                // manager is used.
                GlobalPluginOptions.Instance.LoadPersistedOptionsFromTestStand(PropertyObject.FromJson(
                    @"{ ""ReportData"": true, ""SetSystemStatusTags"": true, ""UploadReportFile"": false, ""UploadTestStandReports"": false, ""UploadSystemSoftwareReports"": false, ""UploadAssetReports"": false }"));
                SystemControl.Initialize("skyline_master", true);

                // The request has no Properties, and disposing the manager still writes the tag of
                // socket 0.
                new SocketStatusManager("result-1", new ResultCreateRequest { SystemId = MinionId }, "host-1").Dispose();

                var tag = Assert.Single(harness.Server.Tags);
                Assert.Equal(($"{MinionId}.TestMonitor.0.Status", "result-1"), (tag.Tag.Path, tag.Tag.Properties["nitmResultId"]));
            }
        }

        [Fact]
        public void TagsOfSocketsAtOrAboveTheSocketCountAreDisabled()
        {
            // Socket 1 is seeded without a socket count, and socket 2 is seeded with a count of 4.
            var seed = JObject.Parse(@"{ ""tags"": [
                { ""Path"": ""tester-01.TestMonitor.1.Status"", ""Value"": ""Passed"", ""Keywords"": [ ""nitmSocketStatus"" ], ""Properties"": { ""nitmTestSocketIndex"": ""1"" } },
                { ""Path"": ""tester-01.TestMonitor.2.Status"", ""Value"": ""Passed"", ""Keywords"": [ ""nitmSocketStatus"" ], ""Properties"": { ""nitmTestSocketIndex"": ""2"", ""nitmTestSocketCount"": ""4"" } } ] }");
            using (var harness = new Harness(seed))
            {
                // A run with socketCount 2 disables socket 2 because 2 >= 2, leaves socket 1 at
                // Passed and sets socket 0 from its own result.
                harness.Run(JObject.Parse(@"{ ""options"": { ""SetSystemStatusTags"": true }, ""socketCount"": 2 }"), Step(1, 0, "Passed"));

                var values = harness.Server.Tags.ToDictionary(t => t.Tag.Path, t => t.Value.Value.String);
                Assert.Equal("Passed", values["tester-01.TestMonitor.1.Status"]);
                Assert.Equal("Disabled", values["tester-01.TestMonitor.2.Status"]);
                Assert.Equal("Passed", values["tester-01.TestMonitor.0.Status"]);
            }
        }
    }
}
