using System;
using System.Collections.Generic;
using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.MessageBus.Errors;
using NationalInstruments.Skyline.SkylineMessageLibrary.TestMonitorMessages;

namespace NationalInstruments.Skyline.TestMonitorClient.Apis
{
	/// <summary>
	/// This interface represents an API for communicating with the TestMonitor over the message bus. Creation/updating of results
	/// and steps, as well as requests for email notifications etc will be available through implementations of this interface.
	/// </summary>
	internal interface ITestMonitor : IDisposable
	{
		/// <summary>
		/// Creates a single test result
		/// </summary>
		/// <param name="request">The test result request object.</param>
		/// <param name="createdResult">A reference to the newly created test result object. This parameter will be null if the result could not be created.</param>
		/// <returns>An error object if there were any errors; null otherwise</returns>
		Error CreateTestResult(ResultCreateRequest request, out ResultResponse createdResult);

		/// <summary>
		/// Updates a single test result. Sets the response, info, scrap status, status, or name fields as specified.
		/// </summary>
		/// <param name="request">The test result update request object.</param>
		void UpdateTestResult(ResultUpdateRequest request);

		/// <summary>
		/// Creates multiple test steps
		/// </summary>
		/// <param name="requests">A list of the test steps that need to be created.</param>
		void CreateTestSteps(List<StepCreateRequest> requests);

		/// <summary>
		/// UPdates multiple test steps
		/// </summary>
		/// <param name="requests">A <see cref="List{StepUpdateRequest}"/> of the test steps that need to be updated.</param>
		void UpdateTestSteps(List<StepUpdateRequest> requests);

		/// <summary>
		/// Sends a completion email to the provided address
		/// </summary>
		/// <param name="resultId">The id of the result that should be sent out</param>
		/// <param name="toAddresses">The email address that the email should be sent to</param>
		/// <param name="templateName">The templateName that was selected (this name must match the name of an existing template on the smtp service)</param>
		/// <param name="templateId">The id of the specified template</param>
		/// <param name="addressGroupId">The group of addresses that the email should be sent to</param>
		void SendCompletionEmail(string resultId, List<string> toAddresses, string templateName, string templateId, string addressGroupId);

		/// <summary>
		/// Adds an error entry to the log, using the API's TraceLogger.
		/// </summary>
		/// <param name="errorMessage">The error message to add into the log.</param>
		void LogError(string errorMessage);
	}
}
