// The start: does TestStand's part and no more. "run" plays the process model and the steps of one
// execution described in a JSON file, with the server stand-in seeded from the same file, then prints
// what the server holds. "panels" shows the step types' settings panels bound to the file's steps.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NationalInstruments;
using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.TestMonitorClient;
using NationalInstruments.TestStand.Interop.API;
using Newtonsoft.Json.Linq;
using Stubs.Server;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// Passed as the options of every Set call below, so "Locals", "Step" or an array element
        /// at a new offset is created when it is not there yet.
        /// </summary>
        private const int Insert = (int)PropertyOptions.PropOption_InsertIfMissing;

        /// <summary>
        /// Exit codes: 2 for a wrong command line, 1 when one of the Reporter's three setup calls
        /// in Run reports an error, otherwise 0; the panels mode returns 0 once its window closes.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length != 2 || (args[0] != "run" && args[0] != "panels"))
            {
                Console.Error.WriteLine("usage: Example.exe run|panels <execution.json>");
                return 2;
            }

            string file = Path.GetFullPath(args[1]);
            JObject execution = JObject.Parse(File.ReadAllText(file));
            // The JSON file is located and read before the current directory moves to its folder,
            // so relative paths inside it, such as dataDirectory and reportFile, resolve against
            // that folder.
            Directory.SetCurrentDirectory(Path.GetDirectoryName(file));
            // With "data" as dataDirectory in /runs/a.json, the variable becomes /runs/data.
            Environment.SetEnvironmentVariable(SkylinePathConstants.DataDirectoryVariable, Path.GetFullPath((string)execution["dataDirectory"]));
            // Emptying the trace log here means Print shows only this run's lines; File.Delete
            // does nothing when the file is absent.
            File.Delete(TraceLogger.LogFile);
            // The panels mode needs neither the server nor the Reporter, so it returns before
            // either exists.
            if (args[0] == "panels")
            {
                return Panels.Show(execution);
            }

            JToken serverSettings = execution["server"];
            // The server is seeded from server.seed and started before any Reporter call; the
            // using block disposes it after Print, even if Run throws.
            using (TestDataServer server = new TestDataServer((JObject)serverSettings["seed"]).Start((string)serverSettings["host"], (int)serverSettings["port"]))
            {
                int exitCode = Run(execution);
                // Print runs whatever Run returned, so a setup failure still shows what the server
                // had received.
                Print(server);
                return exitCode;
            }
        }

        /// <summary>
        /// Calls the plug-in in the process model's order; stops at the first error it returns.
        /// </summary>
        public static int Run(JObject execution)
        {
            // The file's options object is loaded into the plug-in's global options before the
            // Reporter is constructed.
            GlobalPluginOptions.Instance.LoadPersistedOptionsFromTestStand(PropertyObject.FromToken(execution["options"]));
            bool errorOccurred;
            int errorCode;
            string errorMessage;

            // Only the constructor, Initialize and CreateMessageService end the run with 1 on
            // error; errors inside Report are printed and the steps go on.
            var reporter = new Reporter(out errorOccurred, out errorCode, out errorMessage);
            if (Failed("new Reporter", errorOccurred, errorCode, errorMessage))
            {
                return 1;
            }
            reporter.Initialize(out errorOccurred, out errorCode, out errorMessage);
            if (Failed("Initialize", errorOccurred, errorCode, errorMessage))
            {
                return 1;
            }
            reporter.CreateMessageService(out errorOccurred, out errorCode, out errorMessage);
            if (Failed("CreateMessageService", errorOccurred, errorCode, errorMessage))
            {
                return 1;
            }
            reporter.GetTestStandStatusLocalizationSettings("Done", "Skipped", "Passed", "Failed", "Error", "Running", "Looping", "Terminated", "Waiting");
            reporter.InitializeForResult();
            if ((string)execution["processModel"] == "Batch")
            {
                // The batch's first socket creates the id; a socket that joins a batch is given it.
                string batchId = (string)execution["batchId"];
                // A missing batchId token casts to null, which selects CreateBatchId.
                if (batchId != null)
                {
                    reporter.SetCurrentBatchId(batchId);
                }
                else
                {
                    reporter.CreateBatchId();
                }
            }

            var context = new SequenceContext(new Engine());
            // Locals starts as the file's locals object or an empty one; step calls can change it,
            // and its final state is printed at the end of Run.
            context.SetPropertyObject("Locals", Insert, PropertyObject.FromToken(execution["locals"] ?? new JObject()));
            DateTime now = DateTime.Now;
            // Time and date come from one DateTime.Now reading, so they describe the same instant;
            // at 14:05:09.250 the time is Hours 14, Minutes 5, Seconds 9, Milliseconds 250. Every
            // Report call reuses both objects.
            PropertyObject startTime = PropertyObject.FromToken(JObject.FromObject(new { Hours = now.Hour, Minutes = now.Minute, Seconds = now.Second, Milliseconds = now.Millisecond }));
            PropertyObject startDate = PropertyObject.FromToken(JObject.FromObject(new { Year = now.Year, Month = now.Month, MonthDay = now.Day }));
            PropertyObject uut = PropertyObject.FromToken(execution["uut"]);
            // This index picks which PerSocket slot holds the report path further down.
            int socket = (int)execution["uut"]["TestSocketIndex"];

            // Writes into the enclosing error variables and prints any error under the given label
            // without stopping Run; the program file, login, process model and socket count are
            // read from the JSON on each call.
            void Report(PropertyObject results, PropertyObject parentIds, string what)
            {
                reporter.ProcessResultData(results, startTime, startDate, uut, parentIds,
                    (string)execution["programFile"], (string)execution["loginName"], (string)execution["processModel"], (int)execution["socketCount"],
                    out errorOccurred, out errorCode, out errorMessage);
                Failed(what, errorOccurred, errorCode, errorMessage);
            }

            // One report with empty result and parent id lists goes out before any step.
            Report(PropertyObject.FromToken(new JArray()), PropertyObject.FromToken(new JArray()), "ProcessResultData (result)");
            foreach (JToken step in execution["steps"])
            {
                PropertyObject result = PropertyObject.FromToken(step["result"]);
                JToken call = step["call"];
                if (call != null)
                {
                    // Step is set again for each called step, to that step's properties or an
                    // empty object, so a call never sees the previous step's properties.
                    context.SetPropertyObject("Step", Insert, PropertyObject.FromToken(step["properties"] ?? new JObject()));
                    // Runs the named method of the named class in the TestMonitorClient assembly
                    // with the step's args and writes its outcome into result; steps without a
                    // call entry are only reported.
                    DotNetAdapter.Call(context, result, "TestMonitorClient", (string)call["class"], (string)call["method"], (JObject)call["args"]);
                    Console.WriteLine($"step '{result.GetValString("TS.StepName", 0)}': {call["method"]} -> {Describe(result)}");
                }
                var results = PropertyObject.FromToken(new JArray());
                results.SetPropertyObjectByOffset(0, Insert, result);
                // The parent id list holds one number: parentId 3 gives [3], and a step without
                // parentId gives [0].
                Report(results, PropertyObject.FromToken(new JArray((int?)step["parentId"] ?? 0)), "ProcessResultData (step)");
            }

            if (execution["reportFile"] != null)
            {
                string reportPath = Path.GetFullPath((string)execution["reportFile"]);
                Directory.CreateDirectory(Path.GetDirectoryName(reportPath));
                // One line per step in file order, such as "Measure: Passed", taken from each
                // result's TS.StepName and Status.
                File.WriteAllLines(reportPath, execution["steps"].Select(s => $"{s["result"]["TS"]["StepName"]}: {s["result"]["Status"]}"));
                // PerSocket has socket + 1 entries, and only the entry at the socket's index holds
                // the path: for socket 2 the Paths are "", "" and the report path.
                var perSocket = new JArray(Enumerable.Range(0, socket + 1).Select(i => new JObject { ["Path"] = i == socket ? reportPath : "" }));
                PropertyObject plugins = PropertyObject.FromToken(new JArray(new JObject
                {
                    ["Base"] = new JObject { ["SequenceFileName"] = "NI_ReportGenerator.seq" },
                    ["PluginSpecific"] = new JObject { ["RuntimeVariables"] = new JObject { ["PerSocket"] = perSocket } }
                }));
                // CurrentRunId is the Reporter's current result id, read after all steps were
                // reported.
                PropertyObject runtimeVariables = PropertyObject.FromToken(new JObject { ["CurrentRunId"] = reporter.GetCurrentResultId() });
                reporter.TrackReportPath(plugins, runtimeVariables, socket);
            }
            reporter.ProcessResultsFile();
            reporter.Dispose();
            reporter.Shutdown();

            Console.WriteLine($"Locals: {context.GetPropertyObject("Locals", 0).ToJson().ToString(Newtonsoft.Json.Formatting.None)}");
            return 0;
        }

        /// <summary>
        /// Prints the error under its label when the flag is set and returns the flag, so a caller
        /// can print and branch in one call.
        /// </summary>
        private static bool Failed(string what, bool errorOccurred, int errorCode, string errorMessage)
        {
            if (errorOccurred)
            {
                Console.WriteLine($"{what}: error {errorCode}: {errorMessage}");
            }
            return errorOccurred;
        }

        private static string Describe(PropertyObject result)
        {
            // Lists every top-level result field except TS, with each value as compact JSON so
            // strings keep their quotes: {"Status":"Passed","Numeric":5} gives Status="Passed",
            // Numeric=5.
            var values = ((JObject)result.ToJson()).Properties().Where(p => p.Name != "TS").Select(p => $"{p.Name}={p.Value.ToString(Newtonsoft.Json.Formatting.None)}");
            return string.Join(", ", values);
        }

        private static void Print(TestDataServer server)
        {
            var files = server.Files;
            foreach (var result in server.Results)
            {
                Console.WriteLine($"result {result.Id}: serial number {result.SerialNumber}, program {result.ProgramName}, status {result.Status?.StatusType} ({result.Status?.StatusName}), operator {result.Operator}, total time {result.TotalTimeInSeconds} s");
                Console.WriteLine($"  keywords: {string.Join(", ", result.Keywords)}");
                Console.WriteLine($"  properties: {string.Join(", ", result.Properties.Select(p => $"{p.Key}={p.Value}"))}");
                // Each file id is shown with the Name of the server file that has that id; an id
                // with no such file shows empty parentheses.
                Console.WriteLine($"  files: {string.Join(", ", result.FileIds.Select(id => $"{id} ({files.FirstOrDefault(f => f.Id == id)?.Properties["Name"]})"))}");
                // Only this result's steps are passed, starting from those whose ParentId is null.
                PrintSteps(server.Steps.Where(s => s.ResultId == result.Id).ToList(), null, "  ");
            }
            foreach (var tag in server.Tags)
            {
                Console.WriteLine($"tag {tag.Tag.Path} = {tag.Value?.Value.String}");
                Console.WriteLine($"  keywords: {string.Join(", ", tag.Tag.Keywords)}");
                Console.WriteLine($"  properties: {string.Join(", ", tag.Tag.Properties.Select(p => $"{p.Key}={p.Value}"))}");
            }
            foreach (var file in files)
            {
                Console.WriteLine($"file {file.Id}: {file.Properties["Name"]}, {file.Data?.Length ?? 0} bytes");
                foreach (var property in file.Properties.Where(p => p.Key != "Name"))
                {
                    Console.WriteLine($"  {property.Key}: {property.Value}");
                }
            }
            foreach (var email in server.Emails)
            {
                Console.WriteLine($"email for result {email.ResultId} to {string.Join(", ", email.ToAddresses)}: template name '{email.TemplateName}', template id '{email.TemplateId}', address group '{email.AddressGroupId}'");
            }
            if (File.Exists(TraceLogger.LogFile))
            {
                Console.WriteLine("trace log, without the data reporting client's info lines:");
                // Info lines from the data reporting client are left out; every other log line is
                // shown, indented.
                foreach (string line in File.ReadAllLines(TraceLogger.LogFile).Where(l => !l.Contains("[Info] TestStandPluginDataReportingClient:")))
                {
                    Console.WriteLine("  " + line);
                }
            }
        }

        /// <summary>
        /// Prints the steps whose ParentId equals parentId, each followed by its own children two
        /// spaces deeper; every level scans the whole list again.
        /// </summary>
        private static void PrintSteps(List<NationalInstruments.Skyline.SkylineMessageLibrary.TestMonitorMessages.StepCreateRequest> steps, string parentId, string indent)
        {
            foreach (var step in steps.Where(s => s.ParentId == parentId))
            {
                Console.WriteLine($"{indent}step {step.StepId} '{step.Name}' ({step.StepType}): {step.Status.StatusType}, {step.TotalTimeInSeconds} s");
                foreach (var parameters in step.Data?.Parameters ?? new List<Dictionary<string, string>>())
                {
                    // One line per parameter set, leaving out entries whose value is null.
                    Console.WriteLine($"{indent}    {string.Join(", ", parameters.Where(p => p.Value != null).Select(p => $"{p.Key}={p.Value}"))}");
                }
                PrintSteps(steps, step.StepId, indent + "  ");
            }
        }
    }
}
