using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.SkylineMessageLibrary.TestMonitorMessages;
using System;
using System.Collections.Generic;

namespace NationalInstruments.Skyline.TestMonitorClient.Api
{
    /// <summary>
    /// Represents a TestMonitor publisher.
    /// </summary>
    internal interface ITestMonitor : IDisposable
    {
        /// <summary>
        /// Creates a new test result.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="createdResult">The result data associated with the created test result.</param>
        /// <returns>An error if something goes wrong creating a test result; otherwise null.</returns>
        Error CreateTestResult(ResultCreateRequest request, out ResultResponse createdResult);

        /// <summary>
        /// Updates the test result.
        /// </summary>
        /// <param name="request">The request.</param>
        void UpdateTestResult(ResultUpdateRequest request);

        /// <summary>
        /// Updates all test results associated with the request(s).
        /// </summary>
        /// <param name="requests">The collection of test result updates.</param>
        void UpdateTestResults(List<ResultUpdateRequest> requests);

        /// <summary>
        /// Create test result steps.
        /// </summary>
        /// <param name="requests">The requests to create steps.</param>
        void CreateTestSteps(List<StepCreateRequest> requests);

        /// <summary>
        /// Update test result steps.
        /// </summary>
        /// <param name="requests">The requests to update steps.</param>
        void UpdateTestSteps(List<StepUpdateRequest> requests);

        /// <summary>
        /// Sends a completion email based on the parameters of the current execution.
        /// </summary>
        /// <param name="resultId">Result identifier to associate with the email.</param>
        /// <param name="toAddresses">Addresses to send the email to.</param>
        /// <param name="templateName">Name of the template to use.</param>
        /// <param name="templateId">Identifier of the template to use.</param>
        /// <param name="addressGroupId">Identifier of a group that contains addresses to send email to.</param>
        void SendCompletionEmail(string resultId, List<string> toAddresses, string templateName, string templateId, string addressGroupId);

        /// <summary>
        /// Uses the publisher to log an error.
        /// </summary>
        /// <param name="errorMessage">Error message.</param>
        void LogError(string errorMessage);
    }
}
