using System.Collections.Generic;
using System.Linq;
using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.MessageBus.Errors;
using NationalInstruments.Skyline.TestMonitorClient.EmailNotifications;
using NationalInstruments.Skyline.SkylineMessageLibrary.TestMonitorMessages;

namespace NationalInstruments.Skyline.TestMonitorClient.Apis
{
	/// <summary>
	/// This class communicates with the TestMonitor over the message bus, creating and updating results and steps.
	/// </summary>
	internal class TestMonitorAmqpApi : AmqpApiBase, ITestMonitor
	{
		/// <summary>
		/// Initializes an instance of TestMonitorAmqpApi and registers the response callbacks.
		/// </summary>
		public TestMonitorAmqpApi() : base("TestStand Data Reporting Client")
		{
			// Step and result requests other than CreateTestResult are fire and forget; their
			// replies arrive here and are only logged, never returned to callers.
			MessageService.RegisterCallback(typeof(TestMonitorCreateTestResultsResponse), HandleCreateResultsResponse);
			MessageService.RegisterCallback(typeof(TestMonitorUpdateTestResultsResponse), HandleUpdateResultsResponse);
			MessageService.RegisterCallback(typeof(TestMonitorCreateTestStepsResponse), HandleCreateStepsResponse);
			MessageService.RegisterCallback(typeof(TestMonitorUpdateTestStepsResponse), HandleUpdateStepsResponse);
		}

		#region Creation

		/// <summary>
		/// Creates a single test result
		/// </summary>
		/// <param name="result"> The test result that is to be created.</param>
		/// <param name="createdResult"></param>
		/// <returns> An error object if there were any errors; null otherwise</returns>
		public Error CreateTestResult(ResultCreateRequest result, out ResultResponse createdResult)
		{
			createdResult = null;

			TraceLogger.Log(InfoPoint, "Publishing a new test result");

			var request = new TestMonitorCreateTestResultsRequest(new List<ResultCreateRequest> { result });

			var response = MessageService.PublishSynchronousMessage(request);

			if (response == null)
			{
				// A null reply is reported as a timeout error so callers always get either an
				// error or a result.
				return new Error(SkylineErrorCodes.RequestTimedOut);
			}

			if (response.HasError)
			{
				return response.Error;
			}

			var castedResponse = response.ToTestMonitorCreateTestResultsResponse();
			// Only one result is sent, so only the first entry of the reply is used; it may still
			// be null with no error returned.
			createdResult = castedResponse.Results.FirstOrDefault();

			return null;
		}

		public void CreateTestSteps(List<StepCreateRequest> requests)
		{
			TraceLogger.Log(InfoPoint, "Creating new steps");
			var request = new TestMonitorCreateTestStepsRequest(requests);
			// Asynchronous; any failure is only seen by HandleCreateStepsResponse.
			MessageService.PublishRequest(request);
		}

		#endregion Creation

		#region Updating

		public void UpdateTestSteps(List<StepUpdateRequest> updates)
		{
			TraceLogger.Log(InfoPoint, "Updating new steps");

			var request = new TestMonitorUpdateTestStepsRequest(updates);
			MessageService.PublishRequest(request);
		}

		/// <summary>
		/// THIS METHOD IS ONLY TO BE USED TO UPDATE THE INFO FIELD OF A TEST. To update more than just this field, the message library needs to be changed
		/// </summary>
		/// <param name="result"> The Test Result resource to be updated</param>
		public void UpdateTestResult(ResultUpdateRequest result)
		{
			TraceLogger.Log(InfoPoint, $"Updating an existing result's info. Id: {result.Id}");

			// Only the info field is meant to change through this request, per the summary above.
			var request = new TestMonitorUpdateTestResultsRequest(new List<ResultUpdateRequest> { result }, false, false);
			MessageService.PublishRequest(request);
		}

		#endregion Updating

		#region Email Notification

		/// <summary>
		/// Sends a completion email to the provided address
		/// </summary>
		/// <param name="resultId">The id of the result that should be sent out</param>
		/// <param name="toAddresses">The email address that the email should be sent to</param>
		/// <param name="templateName">The templateName that was selected (this name must match the name of an existing template on the smtp service)</param>
		/// <param name="templateId">The id of the specified template</param>
		/// <param name="addressGroupId">The group of addresses that the email should be sent to</param>
		public void SendCompletionEmail(string resultId, List<string> toAddresses, string templateName, string templateId, string addressGroupId)
		{
			var request = new TestMonitorSendResultEmailRoutedMessage(resultId, toAddresses, templateName, templateId, addressGroupId);
			// No reply is awaited, so a failed email request is not reported here.
			MessageService.PublishRoutedMessage(request, true);
		}

		#endregion Email Notification

		#region Callbacks

		private void HandleCreateResultsResponse(MessageBus.GenericMessage message)
		{
			// Successful creations need no handling, only errors are logged.
			if (message.HasError == false) return;

			var response = message.ToTestMonitorCreateTestResultsResponse();
			LogSingleError(response, "Create Results");

			if (response.Errors?.InnerErrors == null) return;

			foreach (var innerError in response.Errors.InnerErrors)
			{
				TraceLogger.Error($"Creation error {innerError.Name} occurred. Message: {innerError.Message}");
			}
		}

		private void HandleUpdateResultsResponse(MessageBus.GenericMessage message)
		{
			if (message.HasError)
			{
				var response = message.ToTestMonitorUpdateTestResultsResponse();
				LogSingleError(response, "Update Results");
			}
		}

		private void HandleCreateStepsResponse(MessageBus.GenericMessage message)
		{
			// Converted before the error check so that per-step errors are logged even when the
			// message itself has no error.
			var response = message.ToTestMonitorCreateTestStepsResponse();
			if (message.HasError)
			{
				LogSingleError(response, "Create Steps");
			}

			if (response?.Errors != null)
			{
				LogErrorEntry(response.Errors);
			}
		}

		private void HandleUpdateStepsResponse(MessageBus.GenericMessage message)
		{
			var response = message.ToTestMonitorUpdateTestStepsResponse();
			if (message.HasError)
			{
				LogSingleError(response, "Update Steps");
			}

			if (response?.Errors != null)
			{
				LogErrorEntry(response.Errors);
			}
		}

		private void LogErrorEntry(ErrorEntry errors)
		{
			this.LogError($"{errors.Name}");

			if (errors.InnerErrors == null) return;

			foreach (var innerError in errors.InnerErrors)
			{
				this.LogError($"{innerError.Name}: {innerError.Message}");
			}
		}

		#endregion Callbacks
	}
}
