using System;
using System.Linq;
using System.Threading.Tasks;

namespace NationalInstruments.Skyline.TestMonitorClient
{
    /// <summary>
    /// Stores the constants for the test monitor client and its plugin.
    /// </summary>
    public static class TestMonitorClientConstants
    {
        /// <summary>
        /// The default time to wait when making a call to API Server (Test Data Service for CLR)
        /// </summary>
        public const int GlobalDefaultTimeoutMilliseconds = 30000;

        /// <summary>
        /// The prefix to built-in steps properties.
        /// </summary>
        public const string StepMetadataPrefix = "TS";

        /// <summary>
        /// The step program name
        /// </summary>
        public const string StepProgramName = "TS.SequenceCall";

        /// <summary>
        /// The step post action
        /// </summary>
        public const string StepPostAction = "TS.PostAction";

        /// <summary>
        /// The step thread complete
        /// </summary>
        public const string StepThreadComplete = "TS.ThreadComplete";

        /// <summary>
        /// The step identifier
        /// </summary>
        public const string StepInternalId = "TS.Id";

        /// <summary>
        /// The step status
        /// </summary>
        public const string StepStatus = "Status";

        /// <summary>
        /// The step name
        /// </summary>
        public const string StepName = "TS.StepName";
        
        /// <summary>
        /// The step start time
        /// </summary>
        public const string StepStartTime = "TS.StartTime";

        /// <summary>
        /// The step total time
        /// </summary>
        public const string StepTotalTime = "TS.TotalTime";

        /// <summary>
        /// The step module time
        /// </summary>
        public const string StepModuleTime = "TS.ModuleTime";

        /// <summary>
        /// The step group
        /// </summary>
        public const string StepGroup = "TS.StepGroup";

        /// <summary>
        /// The step identifier
        /// </summary>
        public const string StepId = "TS.StepId";

        /// <summary>
        /// The step type
        /// </summary>
        public const string StepType = "TS.StepType";

        /// <summary>
        /// The step report text
        /// </summary>
        public const string StepReportText = "ReportText";

        /// <summary>
        /// The step measurement array
        /// </summary>
        public const string StepMeasurementArray = "Measurement";

        /// <summary>
        /// The step numeric measurement value
        /// </summary>
        public const string StepNumericMeasurementValue = "Numeric";

        /// <summary>
        /// The step string measurement value
        /// </summary>
        public const string StepStringMeasurementValue = "String";

        /// <summary>
        /// The step additional results array
        /// </summary>
        public const string StepAdditionalResultsArray = "AdditionalResults";

        /// <summary>
        /// The measurement data value
        /// </summary>
        public const string MeasurementDataValue = "Data";

        /// <summary>
        /// The measurement units
        /// </summary>
        public const string MeasurementUnits = "Units";

        /// <summary>
        /// The measurement comparison type
        /// </summary>
        public const string MeasurementComparisonType = "Comp";

        /// <summary>
        /// The measurement limits prefix
        /// </summary>
        public const string MeasurementLimitsPrefix = "Limits";

        /// <summary>
        /// The measurement low limit
        /// </summary>
        public const string MeasurementLowLimit = MeasurementLimitsPrefix + ".Low";

        /// <summary>
        /// The measurement high limit
        /// </summary>
        public const string MeasurementHighLimit = MeasurementLimitsPrefix + ".High";

        /// <summary>
        /// The measurement string limit
        /// </summary>
        public const string MeasurementStringLimit = MeasurementLimitsPrefix + ".String";

        /// <summary>
        /// The measurement nominal limit
        /// </summary>
        public const string MeasurementNominalLimit = MeasurementLimitsPrefix + ".Nominal";

        /// <summary>
        /// The time text
        /// </summary>
        public const string TimeTextName = "Text";

        /// <summary>
        /// The time hours name
        /// </summary>
        public const string TimeHoursName = "Hours";

        /// <summary>
        /// The time minutes name
        /// </summary>
        public const string TimeMinutesName = "Minutes";

        /// <summary>
        /// The time seconds name
        /// </summary>
        public const string TimeSecondsName = "Seconds";

        /// <summary>
        /// The time milliseconds name
        /// </summary>
        public const string TimeMillisecondsName = "Milliseconds";

        /// <summary>
        /// The date text name
        /// </summary>
        public const string DateTextName = "Text";

        /// <summary>
        /// The date short text name
        /// </summary>
        public const string DateShortTextName = "ShortText";

        /// <summary>
        /// The date year name
        /// </summary>
        public const string DateYearName = "Year";

        /// <summary>
        /// The date month name
        /// </summary>
        public const string DateMonthName = "Month";

        /// <summary>
        /// The date month day name
        /// </summary>
        public const string DateMonthDayName = "MonthDay";

        /// <summary>
        /// The date weekday name
        /// </summary>
        public const string DateWeekdayName = "WeekDay";

        /// <summary>
        /// The UUT serial number
        /// </summary>
        public const string UutSerialNumber = "SerialNumber";

        /// <summary>
        /// The UUT loop index
        /// </summary>
        public const string UutLoopIndex = "UUTLoopIndex";

        /// <summary>
        /// The UUT batch serial number
        /// </summary>
        public const string UutBatchSerialNumber = "BatchSerialNumber";

        /// <summary>
        /// The UUT test socket index
        /// </summary>
        public const string UutTestSocketIndex = "TestSocketIndex";

        /// <summary>
        /// The UUT part number
        /// </summary>
        public const string UutPartNumber = "PartNumber";

        /// <summary>
        /// The plugin sequence file name
        /// </summary>
        public const string PluginSequenceFileName = "Base.SequenceFileName";

        /// <summary>
        /// The per socket plugin list
        /// </summary>
        public const string PerSocketPluginList = "PluginSpecific.RuntimeVariables.PerSocket";

        /// <summary>
        /// The default report file path
        /// </summary>
        public const string DefaultReportFilePath = "Path";

        /// <summary>
        /// The default report program name
        /// </summary>
        public const string DefaultReportProgramName = "NI_ReportGenerator.seq";

        /// <summary>
        /// The current test data execution instance in progress
        /// </summary>
        public const string CurrentThreadLatestRunId = "CurrentRunId";

        /// <summary>
        /// The plugin specific options for: Report Data
        /// </summary>
        public const string ReportDataOptionPath = "ReportData";

        /// <summary>
        /// The plugin specific options for: Upload Report Files
        /// </summary>
        public const string UploadReportFileOptionPath = "UploadReportFile";

        /// <summary>
        /// The plugin specific options for: Set System Status Tags
        /// </summary>
        public const string SystemStatusTagOptionPath = "SetSystemStatusTags";

        /// <summary>
        /// The plugin specific options for: Upload TestStand Reports
        /// </summary>
        public const string UploadTestStandReportsOptionPath = "UploadTestStandReports";

        /// <summary>
        /// The plugin specific options for: Upload System Software Report
        /// </summary>
        public const string UploadSystemSoftwareReportsOptionPath = "UploadSystemSoftwareReports";

        /// <summary>
        /// The plugin specific options for: Upload Asset Report
        /// </summary>
        public const string UploadAssetReportsOptionPath = "UploadAssetReports";

        /// <summary>
        /// The plugin specific options for the TestMonitorCompletion step JSON object.
        /// </summary>
        public const string PluginSpecificOptionsPath = "Parameters.ModelPlugin.PluginSpecific.Options.";

        /// <summary>
        /// The plugin file specific email template identifier path
        /// </summary>
        public const string TemplateIdPath = "Id";

        /// <summary>
        /// The plugin file specific email template name path
        /// </summary>
        public const string TemplateNamePath = "Name";

        /// <summary>
        /// The email template description path
        /// </summary>
        public const string TemplateDescriptionPath = "Description";

        /// <summary>
        /// The address group identifier path
        /// </summary>
        public const string AddressGroupIdPath = "Id";

        /// <summary>
        /// The address group name path
        /// </summary>
        public const string AddressGroupNamePath = "Name";

        /// <summary>
        /// The address group to addresses path
        /// </summary>
        public const string AddressGroupToAddressesPath = "ToAddresses";

        /// <summary>
        /// The address group cc addresses path
        /// </summary>
        public const string AddressGroupCcAddressesPath = "CcAddresses";

        /// <summary>
        /// The address group BCC addresses path
        /// </summary>
        public const string AddressGroupBccAddressesPath = "BccAddresses";

        /// <summary>
        /// The result property prefix
        /// </summary>
        /// <remarks>
        /// Prefix should begin with "nitm" and contain no whitespace.
        /// </remarks>
        public const string ResultPropertyPrefix = "nitm";

        /// <summary>
        /// The result property data source key
        /// </summary>
        public const string ResultPropertySourceKey = ResultPropertyPrefix + "Source";

        /// <summary>
        /// The result property data source value
        /// </summary>
        public const string ResultPropertySourceValue = "niteststand";

        /// <summary>
        /// Operator name key defined for tagging test results.
        /// </summary>
        public const string ResultPropertyOperatorKey = ResultPropertyPrefix + "Operator";

        /// <summary>
        /// System's serial number key defined for runtime tagging
        /// </summary>
        public const string ResultPropertySerialNumberKey = ResultPropertyPrefix + "SerialNumber";

        /// <summary>
        /// The system's batch serial number key defined for runtime tagging
        /// </summary>
        public const string ResultPropertyBatchSerialNumberKey = ResultPropertyPrefix + "BatchSerialNumber";

        /// <summary>
        /// The result property system name key
        /// </summary>
        public const string ResultPropertySystemNameKey = ResultPropertyPrefix + "SystemName";

        /// <summary>
        /// The result property test socket index key
        /// </summary>
        public const string ResultPropertyTestSocketIndexKey = ResultPropertyPrefix + "TestSocketIndex";

        /// <summary>
        /// The name of Module's process model.
        /// </summary>
        public const string ResultPropertyProcessModelNameKey = ResultPropertyPrefix + "ProcessModel";

        /// <summary>
        /// The batch identifier that resulted from uploading data
        /// </summary>
        public const string ResultPropertyBatchIdKey = ResultPropertyPrefix + "BatchId";

        /// <summary>
        /// The result property socket count key
        /// </summary>
        public const string ResultPropertySocketCount = ResultPropertyPrefix + "TestSocketCount";

        /// <summary>
        /// The result property test stand start time key
        /// </summary>
        public const string ResultPropertyTestStandStartTime = ResultPropertyPrefix + "TestStandStartTime";

        /// <summary>
        /// The result property part number key
        /// </summary>
        public const string ResultPropertyPartNumberKey = ResultPropertyPrefix + "PartNumber";

        /// <summary>
        /// The file ingestion file name key
        /// </summary>
        public const string FileIngestionFileNameKey = "Name";

        /// <summary>
        /// The status tags path separator
        /// </summary>
        public const string StatusTagPathSeparator = ".";

        /// <summary>
        /// The status tag path test monitor identifier
        /// </summary>
        public const string StatusTagPathTestMonitorIdentifier = "TestMonitor";

        /// <summary>
        /// The status tag path status identifier
        /// </summary>
        public const string StatusTagPathStatusIdentifier = "Status";

        /// <summary>
        /// The status tag property program name key
        /// </summary>
        public const string StatusTagPropertyProgramNameKey = ResultPropertyPrefix + "ProgramName";

        /// <summary>
        /// The status tag property result identifier key
        /// </summary>
        public const string StatusTagPropertyResultIdKey = ResultPropertyPrefix + "ResultId";

        /// <summary>
        /// The status tag property hostname key
        /// Hostname as one word is already prolific
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Hostname", Justification = "Hostname as one word is already prolific")]
        public const string StatusTagPropertyHostnameKey = ResultPropertyPrefix + "Hostname";

        /// <summary>
        /// The status tag keyword identifier
        /// </summary>
        public const string StatusTagKeywordIdentifier = ResultPropertyPrefix + "SocketStatus";

        /// <summary>
        /// The single-threaded setup using this path signifies the path socket index
        /// </summary>
        public const string SingleThreadedPathSocketIndex = "0";

        /// <summary>
        /// The single-threaded setup, the socket count is set to 1
        /// </summary>
        public const string SingleThreadedSocketCount = "1";

        /// <summary>
        /// The disabled socket status
        /// </summary>
        public const string DisabledSocketStatus = "Disabled";

        /// <summary>
        /// JSON name key for the 'DataParameter' object
        /// </summary>
        public const string DataParameterNameKey = "name";

        /// <summary>
        /// JSON name key for the 'DataParameter' object
        /// </summary>
        public const string DataParameterStatusKey = "status";

        /// <summary>
        /// JSON name key for the 'DataParameter' object
        /// </summary>
        public const string DataParameterMeasurementKey = "measurement";

        /// <summary>
        /// JSON units key for the 'DataParameter' object
        /// </summary>
        public const string DataParameterUnitsKey = "units";

        /// <summary>
        /// JSON nominal value key for the 'DataParameter' object
        /// </summary>
        public const string DataParameterNominalValueKey = "nominalValue";

        /// <summary>
        /// JSON low limit key for the 'DataParameter' object
        /// </summary>
        public const string DataParameterLowLimitKey = "lowLimit";

        /// <summary>
        /// JSON high limit key for the 'DataParameter' object
        /// </summary>
        public const string DataParameterHighLimitKey = "highLimit";

        /// <summary>
        /// JSON comparison type key for the 'DataParameter' object
        /// </summary>
        public const string DataParameterComparisonTypeKey = "comparisonType";

        /// <summary>
        /// Name of the data reporting client service.
        /// </summary>
        public const string DataReportingClientServiceName = "TestStandPluginDataReportingClient";

        /// <summary>
        /// Name of the status tag client service.
        /// </summary>
        public const string StatusTagClientServiceName = "TestStandPluginStatusTagClient";

        /// <summary>
        /// Name of the file upload client service.
        /// </summary>
        public const string FileUploadClientServiceName = "TestStandPluginFileClient";

        /// <summary>
        /// Name of the SMTP client service.
        /// </summary>
        public const string SmtpClientServiceName = "TestStandPluginSmtpClient";

        #region TestData Service For CLR
        /// <summary>
        /// TestMonitor Done status designation.
        /// </summary>
        public const string DoneStatusName = "Done";

        /// <summary>
        /// TestMonitor Skipped status designation.
        /// </summary>
        public const string SkippedStatusName = "Skipped";

        /// <summary>
        /// TestMonitor Passed status designation.
        /// </summary>
        public const string PassedStatusName = "Passed";

        /// <summary>
        /// TestMonitor Failed status designation.
        /// </summary>
        public const string FailedStatusName = "Failed";

        /// <summary>
        /// TestMonitor Error status designation.
        /// </summary>
        public const string ErrorStatusName = "Error";

        /// <summary>
        /// TestMonitor Running status designation.
        /// </summary>
        public const string RunningStatusName = "Running";

        /// <summary>
        /// TestMonitor Looping status designation.
        /// </summary>
        public const string LoopingStatusName = "Looping";

        /// <summary>
        /// TestMonitor Terminated status designation.
        /// </summary>
        public const string TerminatedStatusName = "Terminated";

        /// <summary>
        /// TestMonitor Waiting status designation.
        /// </summary>
        public const string WaitingStatusName = "Waiting";

        /// <summary>
        /// TestMonitor Custom status designation.
        /// </summary>
        public const string CustomStatusName = "Custom";

        /// <summary>
        /// TestMonitor Sequential Process Model designation.
        /// </summary>
        public const string SequentialProcessModelName = "Sequential";

        /// <summary>
        /// TestMonitor Batch Process Model designation.
        /// </summary>
        public const string BatchProcessModelName = "Batch";

        /// <summary>
        /// TestMonitor Parallel Process Model designation.
        /// </summary>
        public const string ParallelProcessModelName = "Parallel";
        #endregion

        #region Stored in Serialized Json

        /// <summary>
        /// FileAttachment additional result name
        /// </summary>
        public const string FileAttachmentAdditionalResultName = "NI.SYSTEMLINK.TESTMONITOR.FILE";

        /// <summary>
        /// Email Notification additional result name
        /// </summary>
        public const string EmailNotificationAdditionalResultName = "NI.SYSTEMLINK.TESTMONITOR.EMAIL";

        /// <summary>
        /// Source model for test monitor
        /// </summary>
        public const string TestMonitorDataModelName = "TestStand";

        /// <summary>
        /// Location.MinionId query key
        /// </summary>
        public const string ApmMinionIdQueryKey = "Location.MinionId";

        #endregion
    }
}
