using System;
using System.Linq;
using System.Threading.Tasks;
using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.SkylineMessageLibrary.SmtpMessages;
using NationalInstruments.Skyline.SkylineMessageLibrary.TestMonitorMessages;
using NationalInstruments.Skyline.TestMonitorClient;
using NationalInstruments.Skyline.TestMonitorClient.Api;
using NationalInstruments.TestStand.Interop.API;
using Newtonsoft.Json.Linq;
using Xunit;
using static TestMonitorClient.Tests.Harness;

namespace TestMonitorClient.Tests
{
    public class ReportingTests
    {
        /// <summary>
        /// Class name used in a step's adapter call; AddKeyword and AddProperty on it add to the
        /// result of the socket given by socketIndex, which is 0 here to match the UUT's
        /// TestSocketIndex.
        /// </summary>
        private const string MetadataEndpoint = "NationalInstruments.Skyline.TestMonitorClient.Steps.ResultMetadataConfigurationEndpoint";

        [Fact]
        public void RunCreatesTheResultItsStepsAndItsKeywordAndProperty()
        {
            using (var harness = new Harness())
            {
                int exitCode = harness.Run(null,
                    Step(2, 1, "Passed", new { Numeric = 5.02, Units = "V", Comp = "GELE", Limits = new { Low = 4.75, High = 5.25 } }),
                    Step(3, 1, "Done", call: Call(MetadataEndpoint, "AddKeyword", new { socketIndex = 0, keyword = "Line 3" })),
                    Step(4, 1, "Done", call: Call(MetadataEndpoint, "AddProperty", new { socketIndex = 0, key = "Fixture", value = "FX-12" })),
                    Step(5, 1, "Done", call: Call(MetadataEndpoint, "AddKeyword", new { socketIndex = 0, keyword = "" })),
                    Step(1, 0, "Failed"));

                Assert.Equal(0, exitCode);
                ResultResponse result = Assert.Single(harness.Server.Results);
                // The result takes its status from the root step 1, Failed, even though step 2
                // passed.
                Assert.Equal(("SN-1", "BoardTest.seq", StatusType.Failed), (result.SerialNumber, result.ProgramName, result.Status.StatusType));
                Assert.Equal(new[] { "Line 3" }, result.Keywords);
                Assert.Equal("FX-12", result.Properties["Fixture"]);
                // Harness writes the minion id with a trailing newline, and SystemId matches it
                // without that newline.
                Assert.Equal(MinionId, result.SystemId);

                var steps = harness.Server.Steps;
                // Ids are sorted before comparing, so the order in which steps reach the server is
                // not checked.
                Assert.Equal(new[] { "1", "2", "3", "4", "5" }, steps.Select(s => s.StepId).OrderBy(id => id));
                StepCreateRequest numeric = steps.Single(s => s.StepId == "2");
                Assert.Equal("1", numeric.ParentId);
                var parameters = Assert.Single(numeric.Data.Parameters);
                // Numbers come back as strings: a measurement of 5.02 with Low 4.75 and High 5.25
                // gives "5.02", "4.75" and "5.25".
                Assert.Equal(("5.02", "4.75", "5.25", "V"), (parameters["measurement"], parameters["lowLimit"], parameters["highLimit"], parameters["units"]));
            }
        }

        [Fact]
        public void MeasurementsGiveOneParameterEntryEachAfterTheAdditionalResultsElseTheStepGivesOne()
        {
            // AdditionalResults gives entry 0, then each named measurement adds one entry in
            // order, so Rail 1V8 is at index 2, with its own status and its high limit.
            PropertyObject multiple = PropertyObject.FromJson(@"{ ""TS"": { ""StepName"": ""Rails"" }, ""Status"": ""Passed"",
                ""AdditionalResults"": { ""Fixture"": ""FX-12"" },
                ""Measurement"": { ""Rail 3V3"": { ""Status"": ""Passed"", ""Data"": 0.42 }, ""Rail 1V8"": { ""Status"": ""Failed"", ""Data"": 0.25, ""Limits"": { ""High"": 0.2 } } } }");
            // Without Measurement, the step itself gives the single entry, and its string limit
            // fills lowLimit.
            PropertyObject single = PropertyObject.FromJson(@"{ ""TS"": { ""StepName"": ""Version"" }, ""Status"": ""Passed"", ""String"": ""2.4.1"", ""Limits"": { ""String"": ""2.4.1"" }, ""ReportText"": """" }");

            var multipleData = StepDataBuilder.Build(multiple);
            var singleData = StepDataBuilder.Build(single);

            Assert.Equal("FX-12", multipleData.Parameters[0]["Fixture"]);
            Assert.Equal(new[] { "Rail 3V3", "Rail 1V8" }, multipleData.Parameters.Skip(1).Select(p => p["name"]));
            Assert.Equal(("Failed", "0.25", "0.2"), (multipleData.Parameters[2]["status"], multipleData.Parameters[2]["measurement"], multipleData.Parameters[2]["highLimit"]));
            var parameters = Assert.Single(singleData.Parameters);
            Assert.Equal(("Version", "2.4.1", "2.4.1"), (parameters["name"], parameters["measurement"], parameters["lowLimit"]));
            // An empty ReportText gives a null Text.
            Assert.Null(singleData.Text);
        }

        [Fact]
        public void StatusThatIsNoStatusTypeIsSentAsCustomUnderItsOwnName()
        {
            using (var harness = new Harness())
            {
                // "Retried" matches no StatusType name, so it is sent as Custom under that name.
                harness.Run(null, Step(2, 1, "Retried"), Step(1, 0, "Passed"));

                Status status = harness.Server.Steps.Single(s => s.StepId == "2").Status;
                Assert.Equal((StatusType.Custom, "Retried"), (status.StatusType, status.StatusName));
            }
        }

        [Theory]
        [InlineData("batch-42")]
        [InlineData(null)]
        public void BatchProcessModelGivesTheResultTheBatchIdSetOrCreated(string batchId)
        {
            using (var harness = new Harness())
            {
                // A set batch id must come back unchanged, and a null one must be replaced by a
                // parsable GUID in nitmBatchId.
                harness.Run(new JObject { ["processModel"] = "Batch", ["batchId"] = batchId }, Step(1, 0, "Passed"));

                string resultBatchId = Assert.Single(harness.Server.Results).Properties["nitmBatchId"];
                Assert.True(batchId == null ? Guid.TryParse(resultBatchId, out _) : resultBatchId == batchId, resultBatchId);
            }
        }

        [Fact]
        public void ServerThatStopsBeforeTheResultIsCreatedGivesAnErrorAndNoResult()
        {
            using (var harness = new Harness())
            {
                Reporter reporter = StartReporter();
                reporter.InitializeForResult();
                harness.Server.Dispose();

                // "[]" passes no step results, so any error here comes from creating the result
                // itself.
                Assert.NotNull(ProcessResult(reporter, "SN-1", "[]"));
                Assert.Null(reporter.GetCurrentResultId());
            }
        }

        [Fact]
        public async Task ReplyThatArrivesWhileItsRequestWaitsCompletesItAndLeavesDispatchWorking()
        {
            using (var harness = new Harness(JObject.Parse(@"{ ""templates"": [ { ""Id"": ""tpl-1"", ""Name"": ""Run Finished"" } ] }")))
            {
                // "skyline_master" matches the configuration file that Harness writes under
                // Config.
                SystemControl.Initialize("skyline_master", true);
                var messenger = new Messenger("TestStandPluginDataReportingClient");
                var request = new SmtpGetTemplateListItemsRequest();
                harness.Server.Dispose();
                // StartNew wraps the async call, and awaiting once gives the inner reply task,
                // which is started while the server is down and left waiting.
                Task<GenericMessage> reply = await Task.Factory.StartNew(() => messenger.PublishRequestAsync<SmtpGetTemplateListItemsResponse>(request));
                harness.Server.Start("localhost", 5673);

                // A second publish after the restart must go through while the first request still
                // waits, and the first reply must then carry the seeded template.
                messenger.PublishRequest(request);

                Assert.Equal("tpl-1", (await reply).ToSmtpGetTemplateListItemsResponse().Templates.Single().Id);
            }
        }

        [Theory]
        [InlineData(false, true, 5673, -253650)]
        [InlineData(true, false, 5673, -253651)]
        [InlineData(true, true, 5674, -253652)]
        public void RunStopsWithTheErrorOfAMissingConfigurationMinionIdOrServer(bool configuration, bool minionId, int serverPort, int errorCode)
        {
            // Each row leaves out one thing: the configuration, the minion id, or a server on the
            // configured port 5673. The run exits with 1, prints its own error code and creates no
            // result.
            using (var harness = new Harness(configuration: configuration, minionId: minionId, serverPort: serverPort))
            {
                int exitCode = harness.Run(null, Step(1, 0, "Passed"));

                Assert.Equal(1, exitCode);
                Assert.Contains($"error {errorCode}:", harness.Output);
                Assert.Empty(harness.Server.Results);
            }
        }
    }
}
