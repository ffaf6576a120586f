/*
 * Tests the plug-in's file uploads against the harness server. The cases are a step that uploads
 * and attaches one large file, direct uploads by path list, a report uploader given paths mapped
 * to result ids, and a reporter that attaches its reports to every result it made. Tests that call
 * the uploaders outside a run call SystemControl.Initialize first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.TestMonitorClient;
using NationalInstruments.TestStand.Interop.API;
using Newtonsoft.Json.Linq;
using Xunit;
using static TestMonitorClient.Tests.Harness;

namespace TestMonitorClient.Tests
{
    public class FileUploadTests
    {
        [Fact]
        public void UploadFileStepSendsAFileOfSeveralPacketsWholeAndAttachesIt()
        {
            using (var harness = new Harness())
            {
                // 307200 bytes, each i * 7 wrapped to a byte, so any piece that is lost, repeated
                // or out of order makes the comparison of the data fail.
                byte[] content = Enumerable.Range(0, 300 * 1024).Select(i => (byte)(i * 7)).ToArray();
                string path = harness.WriteFile("capture.bin", content);

                harness.Run(null,
                    Step(2, 1, "Done", call: Call(typeof(CustomFileUploadSingleton).FullName, "UploadAndAttach", new { socketIndex = 0, path, fileId = "" })),
                    Step(1, 0, "Passed"));

                var file = Assert.Single(harness.Server.Files);
                Assert.Equal("capture.bin", file.Properties["Name"]);
                Assert.Equal(content, file.Data);
                Assert.Equal(new[] { file.Id }, harness.Server.Results.Single().FileIds);
            }
        }

        [Fact]
        public void MissingReportIsSkippedAndTheOthersAreStillAttached()
        {
            using (var harness = new Harness())
            {
                // A passing run first creates the one result that the reports are attached to.
                harness.Run(null, Step(1, 0, "Passed"));
                string resultId = harness.Server.Results.Single().Id;
                string report = harness.WriteFile("report.txt", new byte[] { 1, 2, 3 });
                SystemControl.Initialize("skyline_master", true);

                // Keys are file paths and values are the result ids to attach each file to. The
                // first path does not exist, and the single stored file shows it was skipped
                // without stopping the second.
                new ReportFileUploader(new Dictionary<string, List<string>>
                {
                    { report + ".missing", new List<string> { resultId } },
                    { report, new List<string> { resultId } }
                }).Report();

                var file = Assert.Single(harness.Server.Files);
                Assert.Equal(new[] { file.Id }, harness.Server.Results.Single().FileIds);
            }
        }

        [Fact]
        public void DuplicatePathsUploadOnce()
        {
            using (var harness = new Harness())
            {
                string first = harness.WriteFile("a.txt", new byte[] { 1 });
                string second = harness.WriteFile("b.txt", new byte[] { 2 });
                SystemControl.Initialize("skyline_master", true);

                // The first path is given twice; two ids come back in the order the server stored
                // the files, so the repeat was not uploaded again.
                string[] ids = CustomFileUploadSingleton.Instance.Upload(new[] { first, second, first });

                Assert.Equal(2, ids.Length);
                Assert.Equal(ids, harness.Server.Files.Select(f => f.Id));
            }
        }

        [Fact]
        public void UploadThatTheServerDoesNotAnswerGivesNoFileId()
        {
            using (var harness = new Harness())
            {
                string path = harness.WriteFile("a.txt", new byte[] { 1 });
                SystemControl.Initialize("skyline_master", true);
                // With the server disposed, nothing answers the upload, and the test expects null
                // in place of a file id.
                harness.Server.Dispose();

                Assert.Null(CustomFileUploadSingleton.Instance.Upload(path));
            }
        }

        [Fact]
        public void ReportsAreAttachedToEveryResultTheReporterMade()
        {
            var seed = JObject.Parse(@"{ ""systems"": [ { ""Id"": ""tester-01"" } ], ""assets"": [ { ""Id"": ""dmm-7"", ""Location"": { ""MinionId"": ""tester-01"" } } ] }");
            using (var harness = new Harness(seed))
            {
                // The options are read from a property tree built from JSON, so each flag goes in
                // as a JSON boolean under its option name.
                GlobalPluginOptions.Instance.LoadPersistedOptionsFromTestStand(PropertyObject.FromJson(
                    @"{ ""ReportData"": true, ""SetSystemStatusTags"": false, ""UploadReportFile"": true, ""UploadTestStandReports"": false, ""UploadSystemSoftwareReports"": true, ""UploadAssetReports"": true }"));
                Reporter reporter = StartReporter();
                // Both results are processed by one reporter. Each gets an empty result list first
                // and then a passed Main sequence call, and both calls must return null.
                foreach (string serialNumber in new[] { "SN-1", "SN-2" })
                {
                    reporter.InitializeForResult();
                    Assert.Null(ProcessResult(reporter, serialNumber, "[]"));
                    Assert.Null(ProcessResult(reporter, serialNumber, @"[ { ""TS"": { ""StepName"": ""Main"", ""Id"": 1, ""StepType"": ""SequenceCall"", ""StartTime"": 0, ""TotalTime"": 1 }, ""Status"": ""Passed"" } ]"));
                }

                // After ProcessResultsFile and Dispose, the server must hold exactly two files,
                // and each of the two results must list both of their ids.
                reporter.ProcessResultsFile();
                reporter.Dispose();

                var reportIds = harness.Server.Files.Select(f => f.Id).OrderBy(id => id).ToList();
                Assert.Equal(2, reportIds.Count);
                Assert.All(harness.Server.Results, result => Assert.Equal(reportIds, result.FileIds.OrderBy(id => id)));
                Assert.Equal(2, harness.Server.Results.Count);
            }
        }
    }
}
