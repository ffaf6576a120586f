using System;
using System.IO;
using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.TestMonitorClient;
using NationalInstruments.TestStand.Interop.API;
using Newtonsoft.Json.Linq;
using Stubs.Server;

namespace TestMonitorClient.Tests
{
    /// <summary>
    /// A data folder (configuration and minion id, either can be left out), the server stand-in on the
    /// configured address (or another), and the console captured, for one run of the example's
    /// process model.
    /// </summary>
    internal sealed class Harness : IDisposable
    {
        public const string MinionId = "tester-01";
        private const int Port = 5673;

        private readonly string _root = Path.Combine(Path.GetTempPath(), "tmc-" + Guid.NewGuid().ToString("N"));
        private readonly TextWriter _console = Console.Out;
        private readonly StringWriter _output = new StringWriter();

        public Harness(JObject seed = null, bool configuration = true, bool minionId = true, int serverPort = Port)
        {
            string dataDirectory = Path.Combine(_root, "Skyline");
            Directory.CreateDirectory(dataDirectory);
            if (configuration)
            {
                Directory.CreateDirectory(Path.Combine(dataDirectory, "Config"));
                File.WriteAllText(Path.Combine(dataDirectory, "Config", "skyline_master.json"), $"{{ \"Host\": \"localhost\", \"Port\": {Port} }}");
            }
            if (minionId)
            {
                Directory.CreateDirectory(Path.Combine(_root, "salt", "conf"));
                File.WriteAllText(Path.Combine(_root, "salt", "conf", "minion_id"), MinionId + "\n");
            }
            Environment.SetEnvironmentVariable(SkylinePathConstants.DataDirectoryVariable, dataDirectory);
            Server = new TestDataServer(seed).Start("localhost", serverPort);
            Console.SetOut(_output);
        }

        public TestDataServer Server { get; }

        public string Output => _output.ToString();

        /// <summary>
        /// A file in the run's folder.
        /// </summary>
        public string WriteFile(string name, byte[] content)
        {
            string path = Path.Combine(_root, name);
            File.WriteAllBytes(path, content);
            return path;
        }

        public string ReadLog() => File.Exists(TraceLogger.LogFile) ? File.ReadAllText(TraceLogger.LogFile) : string.Empty;

        /// <summary>
        /// Runs the example's process model over the steps, with data reporting on and the other
        /// options as given.
        /// </summary>
        public int Run(JObject options, params JObject[] steps)
        {
            var execution = new JObject
            {
                ["options"] = new JObject { ["ReportData"] = true, ["SetSystemStatusTags"] = false, ["UploadReportFile"] = false, ["UploadTestStandReports"] = false, ["UploadSystemSoftwareReports"] = false, ["UploadAssetReports"] = false },
                ["uut"] = new JObject { ["SerialNumber"] = "SN-1", ["PartNumber"] = "PB-200", ["BatchSerialNumber"] = "", ["TestSocketIndex"] = 0 },
                ["programFile"] = "Sequences/BoardTest.seq",
                ["loginName"] = "operator1",
                ["processModel"] = "Sequential",
                ["socketCount"] = 1,
                ["steps"] = new JArray(steps)
            };
            execution.Merge(options ?? new JObject());
            return Example.Program.Run(execution);
        }

        /// <summary>
        /// A step result; extra holds the rest of the result, call the step's adapter call.
        /// </summary>
        public static JObject Step(int id, int parentId, string status, object extra = null, object call = null)
        {
            var result = new JObject
            {
                ["TS"] = new JObject { ["StepName"] = "Step " + id, ["Id"] = id, ["StepType"] = "Action", ["StartTime"] = 0.1 * id, ["TotalTime"] = 0.05 },
                ["Status"] = status
            };
            if (extra != null)
            {
                result.Merge(JObject.FromObject(extra));
            }
            var step = new JObject { ["parentId"] = parentId, ["result"] = result };
            if (call != null)
            {
                step["call"] = JObject.FromObject(call);
            }
            return step;
        }

        /// <summary>
        /// A reporter started as the process model starts one, with its statuses in English.
        /// </summary>
        public static Reporter StartReporter()
        {
            var reporter = new Reporter(out _, out _, out _);
            reporter.Initialize(out _, out _, out _);
            reporter.CreateMessageService(out _, out _, out _);
            reporter.GetTestStandStatusLocalizationSettings("Done", "Skipped", "Passed", "Failed", "Error", "Running", "Looping", "Terminated", "Waiting");
            return reporter;
        }

        /// <summary>
        /// The process model's ProcessResultData for a UUT on socket 0; returns the error message, or
        /// null when there is no error.
        /// </summary>
        public static string ProcessResult(Reporter reporter, string serialNumber, string deltaResults)
        {
            var time = PropertyObject.FromJson(@"{ ""Hours"": 10, ""Minutes"": 0, ""Seconds"": 0, ""Milliseconds"": 0 }");
            var date = PropertyObject.FromJson(@"{ ""Year"": 2026, ""Month"": 12, ""MonthDay"": 14 }");
            var uut = PropertyObject.FromJson($@"{{ ""SerialNumber"": ""{serialNumber}"", ""PartNumber"": """", ""BatchSerialNumber"": """", ""TestSocketIndex"": 0 }}");
            reporter.ProcessResultData(PropertyObject.FromJson(deltaResults), time, date, uut, PropertyObject.FromJson("[0]"),
                "BoardTest.seq", "operator1", "Sequential", 1, out bool errorOccurred, out _, out string errorMessage);
            return errorOccurred ? errorMessage ?? "error" : null;
        }

        public static object Call(string className, string method, object args) => new { @class = className, method, args };

        public void Dispose()
        {
            Console.SetOut(_console);
            Server.Dispose();
            SystemControl.Shutdown();
            Directory.Delete(_root, true);
        }
    }
}
