// Stand-in for the server's test monitor message types (NationalInstruments.Skyline.SkylineMessageLibrary
// .TestMonitorMessages): results, steps, their requests and responses, and the result email message.
using System;
using System.Collections.Generic;
using NationalInstruments.Skyline.MessageBus;

namespace NationalInstruments.Skyline.SkylineMessageLibrary.TestMonitorMessages
{
    public enum StatusType
    {
        Looping,
        Skipped,
        Custom,
        Done,
        Passed,
        Failed,
        Running,
        Waiting,
        Terminated,
        Error
    }

    public class Status
    {
        public StatusType StatusType { get; set; }

        public string StatusName { get; set; }
    }

    public class StepData
    {
        public string Text { get; set; }

        public List<Dictionary<string, string>> Parameters { get; set; }
    }

    public class ResultCreateRequest
    {
        public string ProgramName { get; set; }

        public Status Status { get; set; }

        public string SystemId { get; set; }

        public string HostName { get; set; }

        public string Operator { get; set; }

        public string SerialNumber { get; set; }

        public string Product { get; set; }

        public DateTime StartedAt { get; set; }

        public List<string> Keywords { get; set; }

        public Dictionary<string, string> Properties { get; set; }

        public List<string> FileIds { get; set; }
    }

    /// <summary>
    /// A result as the server holds it.
    /// </summary>
    public class ResultResponse : ResultCreateRequest
    {
        public string Id { get; set; }

        public double TotalTimeInSeconds { get; set; }
    }

    /// <summary>
    /// Fields left null are not changed.
    /// </summary>
    public class ResultUpdateRequest
    {
        public string Id { get; set; }

        public string ProgramName { get; set; }

        public Status Status { get; set; }

        public string SystemId { get; set; }

        public DateTime? StartedAt { get; set; }

        public double? TotalTimeInSeconds { get; set; }

        public List<string> Keywords { get; set; }

        public Dictionary<string, string> Properties { get; set; }

        public List<string> FileIds { get; set; }
    }

    public class StepCreateRequest
    {
        public string StepId { get; set; }

        public string ParentId { get; set; }

        public string ResultId { get; set; }

        public string Name { get; set; }

        public string StepType { get; set; }

        public Status Status { get; set; }

        public DateTime StartedAt { get; set; }

        public double TotalTimeInSeconds { get; set; }

        public string DataModel { get; set; }

        public StepData Data { get; set; }
    }

    /// <summary>
    /// Fields left null are not changed.
    /// </summary>
    public class StepUpdateRequest
    {
        public string StepId { get; set; }

        public string ResultId { get; set; }

        public string Name { get; set; }

        public string StepType { get; set; }

        public Status Status { get; set; }

        public DateTime? StartedAt { get; set; }

        public double? TotalTimeInSeconds { get; set; }

        public string DataModel { get; set; }

        public StepData Data { get; set; }
    }

    public class ErrorEntry
    {
        public string Name { get; set; }

        public string Message { get; set; }

        public List<ErrorEntry> InnerErrors { get; set; }
    }

    public class TestMonitorCreateTestResultsRequest : RequestMessage
    {
        public TestMonitorCreateTestResultsRequest()
        {
        }

        public TestMonitorCreateTestResultsRequest(List<ResultCreateRequest> results)
        {
            Results = results;
        }

        public List<ResultCreateRequest> Results { get; set; }
    }

    public class TestMonitorCreateTestResultsResponse : ResponseMessage
    {
        public List<ResultResponse> Results { get; set; }

        public ErrorEntry Errors { get; set; }
    }

    public class TestMonitorUpdateTestResultsRequest : RequestMessage
    {
        public TestMonitorUpdateTestResultsRequest()
        {
        }

        /// <summary>
        /// With replace false, keywords, properties and file ids are merged into what the result has.
        /// </summary>
        public TestMonitorUpdateTestResultsRequest(List<ResultUpdateRequest> results, bool determineStatusFromSteps, bool replace)
        {
            Results = results;
            DetermineStatusFromSteps = determineStatusFromSteps;
            Replace = replace;
        }

        public List<ResultUpdateRequest> Results { get; set; }

        public bool DetermineStatusFromSteps { get; set; }

        public bool Replace { get; set; }
    }

    public class TestMonitorUpdateTestResultsResponse : ResponseMessage
    {
        public ErrorEntry Errors { get; set; }
    }

    public class TestMonitorCreateTestStepsRequest : RequestMessage
    {
        public TestMonitorCreateTestStepsRequest()
        {
        }

        public TestMonitorCreateTestStepsRequest(List<StepCreateRequest> steps, bool updateResultTotalTime)
        {
            Steps = steps;
            UpdateResultTotalTime = updateResultTotalTime;
        }

        public List<StepCreateRequest> Steps { get; set; }

        public bool UpdateResultTotalTime { get; set; }
    }

    public class TestMonitorCreateTestStepsResponse : ResponseMessage
    {
        public ErrorEntry Errors { get; set; }
    }

    public class TestMonitorUpdateTestStepsRequest : RequestMessage
    {
        public TestMonitorUpdateTestStepsRequest()
        {
        }

        public TestMonitorUpdateTestStepsRequest(List<StepUpdateRequest> steps, bool updateResultTotalTime)
        {
            Steps = steps;
            UpdateResultTotalTime = updateResultTotalTime;
        }

        public List<StepUpdateRequest> Steps { get; set; }

        public bool UpdateResultTotalTime { get; set; }
    }

    public class TestMonitorUpdateTestStepsResponse : ResponseMessage
    {
        public ErrorEntry Errors { get; set; }
    }

    public class TestMonitorSendResultEmailRoutedMessage : RoutedMessage
    {
        public TestMonitorSendResultEmailRoutedMessage()
        {
        }

        public TestMonitorSendResultEmailRoutedMessage(string resultId, List<string> toAddresses, string templateName, string templateId, string addressGroupId)
        {
            ResultId = resultId;
            ToAddresses = toAddresses;
            TemplateName = templateName;
            TemplateId = templateId;
            AddressGroupId = addressGroupId;
        }

        public string ResultId { get; set; }

        public List<string> ToAddresses { get; set; }

        public string TemplateName { get; set; }

        public string TemplateId { get; set; }

        public string AddressGroupId { get; set; }
    }

    public static class TestMonitorMessageExtensions
    {
        public static TestMonitorCreateTestResultsResponse ToTestMonitorCreateTestResultsResponse(this GenericMessage message) => message?.As<TestMonitorCreateTestResultsResponse>();

        public static TestMonitorUpdateTestResultsResponse ToTestMonitorUpdateTestResultsResponse(this GenericMessage message) => message?.As<TestMonitorUpdateTestResultsResponse>();

        public static TestMonitorCreateTestStepsResponse ToTestMonitorCreateTestStepsResponse(this GenericMessage message) => message?.As<TestMonitorCreateTestStepsResponse>();

        public static TestMonitorUpdateTestStepsResponse ToTestMonitorUpdateTestStepsResponse(this GenericMessage message) => message?.As<TestMonitorUpdateTestStepsResponse>();
    }
}
