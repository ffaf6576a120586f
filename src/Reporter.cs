using NationalInstruments.Skyline.SkylineMessageLibrary.TestMonitorMessages;
using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.TestMonitorClient.Api;
using NationalInstruments.Skyline.TestMonitorClient.Errors;
using NationalInstruments.Skyline.TestMonitorClient.Steps;
using NationalInstruments.TestStand.Interop.API;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Status = NationalInstruments.Skyline.SkylineMessageLibrary.TestMonitorMessages.Status;
using StatusType = NationalInstruments.Skyline.SkylineMessageLibrary.TestMonitorMessages.StatusType;
using System.Threading.Tasks;
using System.Threading;

namespace NationalInstruments.Skyline.TestMonitorClient
{
    /// <summary>
    /// Represents equipment that will be deployed into the system. Encapsulates the message service connection.
    /// </summary>
    public sealed class Reporter : IDisposable, IMessengerProvider
    {
        /// <summary>
        /// This is the number of threads that will be used in parallel to upload files to file ingestion
        /// </summary>
        public const int UploadThreadCount = 4;

        /// <summary>
        /// The test monitor message service instance.
        /// </summary>
        private ITestMonitor _testMonitor;

        internal ITestMonitor TestMonitor => _testMonitor;

        /// <summary>
        /// The message service connection.
        /// </summary>
        private IMessengerProvider _messengerProvider;

        /// <summary>
        /// The socket for TestStand.
        /// </summary>
        internal int Socket { get; private set; }

        /// <summary>
        /// The current result.
        /// </summary>
        private ResultCreateRequest _result;

        /// <summary>
        /// The current result ID.
        /// </summary>
        private string _resultId;

        /// <summary>
        /// The IDs of the steps that have already been sent.
        /// </summary>
        private HashSet<string> _createdStepIds;

        /// <summary>
        /// Result ids created by this reporter over its lifetime, including all batch members.
        /// </summary>
        private List<string> _overallCreatedResultIds;

        /// <summary>
        /// The number of steps that have been processed.
        /// </summary>
        private int _numReports;

        /// <summary>
        /// The name of this system.
        /// </summary>
        private readonly string _systemName;

        /// <summary>
        /// The mapping between localized statuses and ones used by test monitor
        /// </summary>
        private Dictionary<string, string> _localizedStatusStringBindings = new Dictionary<string, string>();

        /// <summary>
        /// The mapping between report paths and result ids that bind to those paths
        /// </summary>
        private Dictionary<string, List<string>> _knownReports;

        /// <summary>
        /// The minion id for this computer
        /// </summary>
        private string _minionId;

        /// <summary>
        /// The currently responsible batch this system is a part of
        /// </summary>
        private string _currentBatchId;

        /// <summary>
        /// Provides and manages this reporter's socket status.
        /// </summary>
        private SocketStatusManager _socketStatusManager;

        /// <summary>
        /// Tracks disposal of this object.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="Reporter"/> class.
        /// </summary>
        /// <param name="errorOccurred">Set to true if an error occurs when initializing the instance.</param>
        /// <param name="errorCode">Set to the error code if an error occurs when initializing the instance.</param>
        /// <param name="errorMessage">Set to the error message if an error occurs when initializing the instance.</param>
        public Reporter(out bool errorOccurred, out int errorCode, out string errorMessage)
        {
            errorOccurred = false;
            errorCode = 0;
            errorMessage = null;
            _systemName = System.Environment.MachineName;
            _knownReports = new Dictionary<string, List<string>>();

            _minionId = GetMinionId();
            _overallCreatedResultIds = new List<string>();
            // A machine with no readable minion id cannot report; the error is returned through
            // the out parameters and the instance is still built.
            if (_minionId == null)
            {
                errorOccurred = true;
                NumericErrorCode reason = TestMonitorClientErrorCodes.UnmanagedSystem;
                errorCode = reason.NumericCode;
                errorMessage = reason.ErrorCode.Message;
            }
        }

        public string CreateBatchId()
        {
            _currentBatchId = Guid.NewGuid().ToString();
            return _currentBatchId;
        }

        public void SetCurrentBatchId(string id)
        {
            _currentBatchId = id;
        }

        /// <summary>
        /// Should be run once at the start of each result. Clears internal state and cached info for this result.
        /// </summary>
        public void InitializeForResult()
        {
            // Clears per-run state; the created-step set and counter must reset so the next call
            // creates a new result.
            _result = new ResultCreateRequest
            {
                SystemId = _minionId,
                HostName = Environment.MachineName,
                Keywords = new List<string>(),
                FileIds = new List<string>()
            };
            _numReports = 0;
            _createdStepIds = new HashSet<string>();
        }

        /// <summary>
        /// Sets strings that TestStand can use to localize status values when uploading data to test monitor
        /// </summary>
        public void GetTestStandStatusLocalizationSettings(
            string done,
            string skipped,
            string passed,
            string failed,
            string error,
            string running,
            string looping,
            string terminated,
            string waiting)
        {
            // Keys are the StatusType names; values are the text TestStand shows for each in the
            // user's language.
            _localizedStatusStringBindings = new Dictionary<string, string>
            {
                {"Done", done},
                {"Skipped", skipped},
                {"Passed", passed},
                {"Failed", failed},
                {"Error", error},
                {"Running", running},
                {"Looping", looping},
                {"Terminated", terminated },
                {"Waiting", waiting }
            };
        }

        /// <summary>
        /// Gets a required piece of metadata from TestStand and populates the _result with it.
        /// </summary>
        private void ProcessResultMetadata(
            PropertyObject startTime,
            PropertyObject startDate,
            PropertyObject uut,
            string programFile,
            string loginName,
            string processModelName,
            int socketCount)
        {
            // Only the file name is kept, without its directory.
            _result.ProgramName = Path.GetFileName(programFile);
            _result.Status = new Status
            {
                StatusType = StatusType.Running,
                StatusName = _localizedStatusStringBindings["Running"]
            };
            // A placeholder until the service returns its own start time in ProcessResultData.
            _result.StartedAt = DateTime.MinValue;

            _result.Properties = new Dictionary<string, string>()
            {
                {"nitmSource", "niteststand"}
            };
            // TestStand's local start date and time are stored as a round-trip UTC string,
            // separate from the service start time.
            var tsStartTime = GetDateTimeFromTestStandFormat(startTime, startDate).ToUniversalTime();
            _result.Properties.Add("nitmTestStandStartTime", tsStartTime.ToString("o"));

            // An empty login name is sent as no operator at all.
            _result.Operator = string.IsNullOrEmpty(loginName) ? null : loginName;
            _result.SerialNumber = uut.GetValString("SerialNumber", 0);

            var partNumber = uut.GetValString("PartNumber", 0);
            if (!string.IsNullOrEmpty(partNumber))
            {
                _result.Product = partNumber;
            }

            var batchSerialNumber = uut.GetValString("BatchSerialNumber", 0);
            if (!string.IsNullOrEmpty(batchSerialNumber))
            {
                _result.Properties.Add("nitmBatchSerialNumber", batchSerialNumber);
            }

            // Get socket
            Socket = (int) uut.GetValNumber("TestSocketIndex", 0);
            // A negative socket index is not recorded as a property and the reporter uses socket
            // 0.
            if (Socket >= 0)
            {
                _result.Properties.Add("nitmTestSocketIndex", Socket.ToString());
            }
            else
            {
                Socket = 0;
            }

            if (!string.IsNullOrEmpty(processModelName))
            {
                _result.Properties.Add("nitmProcessModel", processModelName);
                // A batch id is attached only under the Batch process model; it is the id last set
                // by CreateBatchId or SetCurrentBatchId and may be null.
                if (processModelName == "Batch")
                {
                    _result.Properties.Add("nitmBatchId", _currentBatchId);
                }
            }

            _result.Properties.Add("nitmTestSocketCount", socketCount.ToString());
        }

        /// <summary>
        /// Processes a step post-execution. First report initializes the result, afterwards, uses _result parent ids.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", MessageId = "login", Justification = "Matches preexisting variable name in TestStand")]
        public void ProcessResultData(
            PropertyObject deltaResults,
            PropertyObject startTime,
            PropertyObject startDate,
            PropertyObject uut,
            PropertyObject parentIds,
            string programFile,
            string loginName,
            string processModelName,
            int socketCount,
            out bool errorOccurred,
            out int errorCode,
            out string errorMessage)
        {
            errorOccurred = false;
            errorCode = 0;
            errorMessage = null;
            // The first call only builds and creates the result; any step deltas passed with it
            // are not read. Steps are only sent from the second call onward, once a result id
            // exists to attach them to.
            if (_numReports < 1)
            {
                ProcessResultMetadata(startTime, startDate, uut, programFile, loginName, processModelName, socketCount);
                if (GlobalPluginOptions.Instance.DataReportingFeatureEnabled)
                {
                    var error = _testMonitor.CreateTestResult(_result, out var createdResult);
                    // createdResult is only read when the create reports no error; on an error it
                    // is null.
                    if (error is object)
                    {
                        errorOccurred = true;
                        errorMessage = error.Code.Message;
                    }
                    else
                    {
                        _resultId = createdResult.Id;
                        _overallCreatedResultIds.Add(createdResult.Id);
                        // Step start times are offsets from this value, so it must be the service's
                        // start time before any step is converted.
                        _result.StartedAt = createdResult.StartedAt;
                    }
                }

                // On a failed create the counter stays at zero, so the next call retries the whole
                // metadata and create path.
                if (errorOccurred)
                {
                    return;
                }

                try
                {
                    // The status manager is created only after a result id is known, and steps
                    // with no parent write their status into it; it must exist before the second
                    // call.
                    _socketStatusManager = new SocketStatusManager(_resultId, _result, _systemName, StatusType.Running);
                    ReporterRegistry.Instance.RegisterReporter(this);
                }
                catch (SkylineException exception)
                {
                    ConvertToClientError(exception, out errorOccurred, out errorCode, out errorMessage);
                }

                if (errorOccurred)
                {
                    return;
                }

                // Only a fully successful first call advances the counter; a failure in the status
                // manager or registry also leaves it at zero.
                _numReports++;
            }
            else
            {
                var length = deltaResults.GetNumElements();
                var updates = new List<StepUpdateRequest>();
                var creates = new List<StepCreateRequest>();

                for (var i = 0; i < length; i++)
                {
                    var delta = deltaResults.GetPropertyObjectByOffset(i, 0);
                    var parentId = (int)parentIds.GetValNumberByOffset(i, 0);
                    // Entries that mark a thread as complete are not steps and are skipped.
                    if (!delta.Exists("TS.ThreadComplete", 0))
                    {
                        var request = GetStepFromPropertyObject(delta, parentId);
                        // A step id already sent becomes an update, so a step reported twice is
                        // created once and updated after that.
                        if (_createdStepIds.Contains(request.StepId))
                        {
                            updates.Add(ConvertToUpdate(request));
                        }
                        else
                        {
                            creates.Add(request);
                            _createdStepIds.Add(request.StepId);
                            
                        }
                    }
                }

                if (GlobalPluginOptions.Instance.DataReportingFeatureEnabled)
                {
                    // Creates are sent before updates so that an update in this batch never refers
                    // to a step created later in the same batch.
                    _testMonitor.CreateTestSteps(creates);
                    _testMonitor.UpdateTestSteps(updates);
                }

                _numReports++;
            }
        }
        /// <summary>
        /// Attaches any files we have access to report to the reporter's results, and uploads them
        /// </summary>
        public void ProcessResultsFile()
        {
            if (!GlobalPluginOptions.Instance.ReportUploadOptions.Enabled)
            {
                return;
            }

            Task reportSSTask = null;
            Task reportAssetTask = null;
            ReportCaptureUtility captureUtil = new ReportCaptureUtility(this);

            // Progress with capturing and uploading reports that don't rely on TestStand
            if (GlobalPluginOptions.Instance.ReportUploadOptions.SystemSoftwareReports)
            {
                // The capture runs on the thread pool while TestStand reports are uploaded, and
                // receives the list of every result id this reporter has created, not only the
                // current one.
                reportSSTask = Task.Run(() => captureUtil.CaptureAndAttachSystemSoftwareReportAsync(_minionId, _overallCreatedResultIds));
            }
            if (GlobalPluginOptions.Instance.ReportUploadOptions.AssetReports)
            {
                reportAssetTask = Task.Run(() => captureUtil.CaptureAndAttachCalibratableAssetsReportAsync(_minionId, _overallCreatedResultIds));
            }

            // Wait for TestStand Reports Interface implementation to exit before proceeding
            if (GlobalPluginOptions.Instance.ReportUploadOptions.TestStandReports)
            {
                // We can't just call our report uploader here because we don't know if
                // the TestStand reports interface implementation will finish writing all of the reports and dispose all
                // streams before we have a chance to realize they are or are not there, so we wait for TestStand to tell us that
                // it is done. Note, this does mean that if TestStand opens streams and doesn't dispose everything before returning here,
                // we could drop reports, but TestStandClient must guarantee timely closure of resources opened in the update socket thread
                int currentGroupIndex = 0;
                // Reports are dealt round-robin into at most UploadThreadCount groups by insertion
                // order; e.g. 6 known paths give groups {0,4},{1,5},{2},{3}, so fewer paths than
                // threads start fewer threads and an empty map starts none.
                var listedReports = _knownReports
                    .GroupBy(reportKvp => (currentGroupIndex++) % UploadThreadCount)
                    .Select(reportGroup => reportGroup.ToDictionary(kvp => kvp.Key, kvp => kvp.Value));

                var threads = new List<Thread>();
                foreach (var reportGroup in listedReports)
                {
                    var uploader = new ReportFileUploader(reportGroup);
                    var thread = new Thread(uploader.Report);
                    thread.Start();
                    threads.Add(thread);
                }

                foreach (var runningThread in threads)
                {
                    // Every uploader thread is joined before this method returns, so all TestStand
                    // report uploads finish before the background system and asset captures are
                    // awaited below.
                    runningThread.Join();
                }
            }

            // The tasks are only non-null when their option was set, so the null-conditional waits
            // skip a capture that was never started.
            if (GlobalPluginOptions.Instance.ReportUploadOptions.SystemSoftwareReports || GlobalPluginOptions.Instance.ReportUploadOptions.AssetReports)
            {
                reportSSTask?.Wait();
                reportAssetTask?.Wait();
            }
        }

        /// <summary>
        /// Shuts down the message service session.
        /// </summary>
        public void Shutdown()
        {
            SystemControl.Shutdown();
        }

        /// <summary>
        /// Initializes the message service session.
        /// </summary>
        /// <param name="errorOccurred">Set to true if an error occurs when initializing the message service session.</param>
        /// <param name="errorCode">Set to the error code if an error occurs when initializing the message service session.</param>
        /// <param name="errorMessage">Set to the error message if an error occurs when initializing the message service session.</param>
        public void Initialize(out bool errorOccurred, out int errorCode, out string errorMessage)
        {
            errorOccurred = false;
            errorCode = 0;
            errorMessage = null;
            try
            {
                SystemControl.Initialize("skyline_master", true);
            }
            catch (SkylineException exception)
            {
                ConvertToClientError(exception, out errorOccurred, out errorCode, out errorMessage);
            }
        }

        /// <summary>
        /// Creates the message service connection.
        /// </summary>
        /// <param name="errorOccurred">Set to true if an error occurs when making the message service connection.</param>
        /// <param name="errorCode">Set to the error code if an error occurs when making the message service connection.</param>
        /// <param name="errorMessage">Set to the error message if an error occurs when making the message service connection.</param>
        public void CreateMessageService(out bool errorOccurred, out int errorCode, out string errorMessage)
        {
            errorOccurred = false;
            errorCode = 0;
            errorMessage = null;
            try
            {
                var amqpApi = new TestMonitorAmqpApi();
                _testMonitor = new WeaklyOrderedTestMonitorApi(amqpApi);
                _messengerProvider = amqpApi;
            }
            catch (SkylineException exception)
            {
                ConvertToClientError(exception, out errorOccurred, out errorCode, out errorMessage);
            }
        }

        /// <summary>
        /// Adds a new path and id association to the reporter's report map, which is used to track path and
        /// id suffixes after TestStand's symantics.
        /// </summary>
        /// <param name="plugins">
        /// This is the plugins property from the execution object and has all the details of the 
        /// currently active plugins
        /// </param>
        /// <param name="runtimeVariables">
        /// This is the runtime variable object of the engine and has all details reported by Framework
        /// about the currently executing scope
        /// </param>
        /// <param name="socketIndex">The index of the current test socket</param>
        public void TrackReportPath(PropertyObject plugins, PropertyObject runtimeVariables, int socketIndex)
        {
            if (!GlobalPluginOptions.Instance.ReportUploadOptions.Enabled || !GlobalPluginOptions.Instance.ReportUploadOptions.TestStandReports)
            {
                return;
            }

            PropertyObject reporterObject = GetDefaultReporterReference(plugins);
            if (reporterObject == null)
            {
                // The user may be using different reporting or none, and we can't really assume something exists
                return;
            }

            try
            {
                // The report path is read per socket, so each socket tracks its own report file.
                string filepath = reporterObject.GetPropertyObject("PluginSpecific.RuntimeVariables.PerSocket", 0)
                   .GetPropertyObjectByOffset(socketIndex, 0)
                   .GetValString("Path", 0);
                string resultId = runtimeVariables.GetValString("CurrentRunId", 0);
                // An empty path adds nothing; the same path can be mapped to several result ids.
                if (!string.IsNullOrEmpty(filepath))
                {
                    AddNewReport(filepath, resultId);
                }
            }
            catch (COMException)
            {
                // Is thrown when reports interface is NOT enabled - ignore
            }
        }

        public string GetCurrentResultId()
        {
            return _resultId;
        }

        public void AttachFile(string fileId)
        {
            // Before a result exists there is no id to attach to, so the file is dropped.
            if (string.IsNullOrEmpty(fileId) || string.IsNullOrEmpty(_resultId))
            {
                return;
            }

            var update = new ResultUpdateRequest
            {
                Id = _resultId,
                FileIds = new List<string> { fileId }
            };
            _testMonitor.UpdateTestResult(update);
        }

        public void AddKeyword(string keyword)
        {
            if (!GlobalPluginOptions.Instance.DataReportingFeatureEnabled || string.IsNullOrEmpty(keyword))
            {
                return;
            }

            var update = new ResultUpdateRequest
            {
                Id = _resultId,
                Keywords = new List<string> {keyword}
            };
            _testMonitor.UpdateTestResult(update);
        }

        public void AddProperty(string key, string value)
        {
            if (!GlobalPluginOptions.Instance.DataReportingFeatureEnabled || string.IsNullOrEmpty(key) || string.IsNullOrEmpty(value))
            {
                return;
            }

            var update = new ResultUpdateRequest
            {
                Id = _resultId,
                Properties = new Dictionary<string, string>
                {
                    {key, value}
                }
            };
            _testMonitor.UpdateTestResult(update);
        }

        public Messenger Messenger => _messengerProvider.Messenger;

        public NationalInstruments.Skyline.MessageBus.Interfaces.ITraceLogger TraceLogger => _messengerProvider.TraceLogger;

        public NationalInstruments.Skyline.MessageBus.TracePoint InfoPoint => _messengerProvider.InfoPoint;

        /// <summary>
        /// Attaches a standard tracker for a report path to a result id
        /// </summary>
        /// <param name="filepath">A report filepath suffix that the plugin wants to track</param>
        /// <param name="resultId">The result being tracked</param>
        private void AddNewReport(string filepath, string resultId)
        {
            if (_knownReports.TryGetValue(filepath, out List<string> ids))
            {
                ids.Add(resultId);
            }
            else
            {
                _knownReports[filepath] = new List<string> { resultId };
            }
        }

        private static DateTime GetDateTimeFromTestStandFormat(PropertyObject time, PropertyObject date)
        {
            var year = (int) date.GetValNumber("Year", 0);
            var month = (int) date.GetValNumber("Month", 0);
            var monthDay = (int) date.GetValNumber("MonthDay", 0);
            var hour = (int) time.GetValNumber("Hours", 0);
            var minute = (int) time.GetValNumber("Minutes", 0);
            var second = (int) time.GetValNumber("Seconds", 0);
            var millisecond = (int) time.GetValNumber("Milliseconds", 0);

            return new DateTime(year, month, monthDay, hour, minute, second, millisecond);
        }

        private static PropertyObject GetDefaultReporterReference(PropertyObject pluginList)
        {
            // NOTE: PluginList is an array of type Property object, loop it looking for the reporting one then call these
            // properties to get the list of track reports

            int countOfPlugins = pluginList.GetNumElements();
            for (int i = 0; i < countOfPlugins; i++)
            {
                try
                {
                    PropertyObject pluginObject = pluginList.GetPropertyObjectByOffset(i, 0);
                    string sequenceFile = pluginObject.GetValString("Base.SequenceFileName", 0);
                    // The TestStand report generator is recognised only by this sequence file
                    // name; the first match wins.
                    if (sequenceFile == "NI_ReportGenerator.seq")
                    {
                        return pluginObject;
                    }
                }
                catch (COMException)
                {
                    // Expected Exception when kv pair object doesn't have "Base.Sequence..." which happens when you don't have a filter added
                }
            }

            return null;
        }

        /// <summary>
        /// Takes a step result property object and turns it into a step create request
        /// </summary>
        /// <param name="result"> Step result property object </param>
        /// <param name="parentId"> Parent ID for the step </param>
        /// <returns> Step create request </returns>
        private StepCreateRequest GetStepFromPropertyObject(PropertyObject result, int parentId)
        {
            // The status text as TestStand shows it is mapped back to the service's status only
            // when it is both a known localization key and a StatusType name; anything else is
            // sent unchanged as Custom.
            var statusString = result.GetFormattedValue("Status", 0, "", true);
            if (_localizedStatusStringBindings.TryGetValue(statusString, out var bindedStr)
                && Enum.TryParse(statusString, out StatusType bindedStatusType))
            {
                statusString = bindedStr;
            }
            else
            {
                // Default to Custom
                bindedStatusType = StatusType.Custom;
            }

            var creation = new StepCreateRequest
            {
                StepId = GetStepId(result).ToString(),
                Name = result.GetFormattedValue("TS.StepName", 0, "", true),
                ParentId = parentId < 1 ? null : parentId.ToString(),
                ResultId = _resultId,
                StartedAt = _result.StartedAt.AddSeconds(result.GetValNumber("TS.StartTime", 0)),
                Status = new Status
                {
                    StatusName = statusString,
                    StatusType = bindedStatusType,
                },
                StepType = result.GetFormattedValue("TS.StepType", 0, "", true),
                TotalTimeInSeconds = result.GetValNumber("TS.TotalTime", 0),
                DataModel = "TestStand",
                Data = StepDataBuilder.Build(result)
            };

            // The collected file ids accumulate on the result across all steps of this run and are
            // reset only by InitializeForResult.
            _result.FileIds = GetFileIds(result);

            if (parentId < 1)
            {
                _result.Status = creation.Status;
                if (GlobalPluginOptions.Instance.DataReportingFeatureEnabled)
                {
                    _testMonitor.UpdateTestResult(new ResultUpdateRequest
                    {
                        Id = _resultId,
                        FileIds = _result.FileIds,
                        Keywords = _result.Keywords,
                        ProgramName = _result.ProgramName,
                        Properties = _result.Properties,
                        StartedAt = _result.StartedAt,
                        TotalTimeInSeconds = creation.TotalTimeInSeconds,
                        Status = _result.Status,
                        SystemId = _result.SystemId
                    });
                }

                // Delayed emails go out only once the run reaches a final status; Running,
                // Looping, Waiting and Custom are not final.
                if (IsTerminal(_result.Status.StatusType))
                {
                    EmailNotificationControlEndpoint.Instance.SendDelayedEmails(Socket, _result.Status.StatusType);
                }

                _socketStatusManager.CurrentStatus = creation.Status.StatusType;
            }

            return creation;
        }

        /// <summary>
        /// Any status other than these four counts as final, including Done, Passed, Failed, Error,
        /// Skipped and Terminated.
        /// </summary>
        private static bool IsTerminal(StatusType statusType)
        {
            return statusType != StatusType.Running && statusType != StatusType.Looping && statusType != StatusType.Waiting
                && statusType != StatusType.Custom;
        }

        private static int GetStepId(PropertyObject step)
        {
            return (int)step.GetValNumber("TS.Id", 0);
        }

        /// <summary>
        /// Gets this computer's salt minion ID
        /// </summary>
        /// <returns>The minion ID of the computer running this plugin</returns>
        private string GetMinionId()
        {
            if (!string.IsNullOrEmpty(_minionId))
            {
                return _minionId;
            }

            // The file lives beside the application data directory, under salt/conf.
            string minionIdFile = Path.Combine(Path.GetDirectoryName(SkylinePathConstants.ApplicationDataDirectory), "salt", "conf", "minion_id");

            try
            {
                // Surrounding whitespace such as a trailing newline is removed from the id.
                _minionId = File.ReadAllText(minionIdFile).Trim();
                return _minionId;
            }
            catch (Exception exception) when (exception is FileNotFoundException
                                              || exception is DirectoryNotFoundException
                                              || exception is IOException
                                              || exception is UnauthorizedAccessException)
            {
                // Usually null at this point because the constructor calls this before a message
                // service exists, so nothing is logged.
                _testMonitor?.LogError("Could not access a minion ID for the current system.");
                return null;
            }
        }

        /// <summary>
        /// Adds new file IDs to the current result.
        /// </summary>
        private List<string> GetFileIds(PropertyObject result)
        {
            try
            {
                var additionalResults = result.GetPropertyObject("AdditionalResults", 0);
                var length = additionalResults.GetNumElements();

                for (var i = 0; i < length; i++)
                {
                    var property = additionalResults.GetPropertyObjectByOffset(i, 0);
                    // Only additional results with this exact name are read as file ids; a
                    // duplicate id is added once.
                    if (property.Name == "NI.SYSTEMLINK.TESTMONITOR.FILE")
                    {
                        try
                        {
                            var fileId = PropertyObjectToString(property);
                            if (!_result.FileIds.Contains(fileId))
                            {
                                _result.FileIds.Add(fileId);
                            }
                        }
                        catch (COMException)
                        {
                            // Try this if the string conversion fails - I'm not clear on why it does
                            var subLength = property.GetNumElements();
                            for (var subItem = 0; subItem < subLength; subItem++)
                            {
                                var subProperty = property.GetPropertyObjectByOffset(subItem, 0);
                                var fileId = PropertyObjectToString(subProperty);
                                if (!string.IsNullOrEmpty(fileId) && !_result.FileIds.Contains(fileId))
                                {
                                    _result.FileIds.Add(fileId);
                                }
                            }
                        }
                    }
                }

                return _result.FileIds;
            }
            catch (COMException)
            {
                // AdditionalResults doesn't have file IDs - not an error
                return _result.FileIds;
            }
        }

        private string PropertyObjectToString(PropertyObject propertyObject)
        {
            return propertyObject.GetValString("", 0);
        }

        /// <summary>
        /// Converts a skyline exception into an error.
        /// </summary>
        /// <remarks>
        /// This method is present to facilitate testing.
        /// </remarks>
        private static void ConvertToClientError(
            SkylineException exception,
            out bool errorOccurred,
            out int errorCode,
            out string errorMessage)
        {
            errorOccurred = true;
            errorMessage = exception.Error.Info;

            // A service error code with no client mapping is reported as code 0 while the message
            // is still passed on.
            NumericErrorCode reason = TestMonitorClientErrorCodes.LookupSkylineErrorCode(exception.Error.Code);
            if (reason != null)
            {
                errorCode = reason.NumericCode;
            }
            else
            {
                errorCode = 0;
            }
        }

        private static StepUpdateRequest ConvertToUpdate(StepCreateRequest createRequest)
        {
            // UpdateRequest -> CreateRequest copies are done manually here because they often intersect in data but we
            // don't want a deep copy, and are more involved to code with a strategy as opposed to raw copies
            return new StepUpdateRequest
            {
                StepId = createRequest.StepId,
                Name = createRequest.Name,
                ResultId = createRequest.ResultId,
                StepType = createRequest.StepType,
                StartedAt = createRequest.StartedAt,
                TotalTimeInSeconds = createRequest.TotalTimeInSeconds,
                Status = createRequest.Status,
                DataModel = createRequest.DataModel,
                Data = createRequest.Data
            };
        }

        /// <summary>
        /// Releases all resources held by this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Called when the instance is being disposed.
        /// </summary>
        /// <param name="disposing">If true, the method is being called by the Dispose method. Otherwise, the method is being called by the finalizer.</param>
        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "_testMonitor", Justification = "Code analysis bug, the field is being disposed")]
        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "_socketStatusManager", Justification = "Code analysis bug, the field is being disposed")]
        private void Dispose(bool disposing)
        {
            // Repeated calls do nothing; the reporter leaves the registry only on its first
            // disposal.
            if (disposing && !_disposed)
            {
                _testMonitor?.Dispose();
                _socketStatusManager?.Dispose();
                ReporterRegistry.Instance.UnregisterReporter(this);
                _disposed = true;
            }
        }
    }
}
