/*
 * Implements ITestMonitor over the message bus. Creating a test result blocks and returns the
 * created result or an Error. Step creation, step updates and result updates are published without
 * waiting, and their replies arrive later through handlers registered in the constructor that only
 * log errors. Completion emails go out as routed messages.
 */
using System.Collections.Generic;
using System.Linq;

using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.MessageBus.Errors;
using NationalInstruments.Skyline.SkylineMessageLibrary.TestMonitorMessages;

namespace NationalInstruments.Skyline.TestMonitorClient.Api
{
	internal class TestMonitorAmqpApi : AmqpApiBase, ITestMonitor
	{
		public TestMonitorAmqpApi()
			: base("TestStandPluginDataReportingClient")
		{
			// These handlers stay registered for the object's lifetime and run through Messenger's
			// dispatch, so they execute while its static lock is held.
			Messenger.RegisterCallback(typeof(TestMonitorCreateTestResultsResponse), HandleCreateResultsResponse);
			Messenger.RegisterCallback(typeof(TestMonitorUpdateTestResultsResponse), HandleUpdateResultsResponse);
			Messenger.RegisterCallback(typeof(TestMonitorCreateTestStepsResponse), HandleCreateStepsResponse);
			Messenger.RegisterCallback(typeof(TestMonitorUpdateTestStepsResponse), HandleUpdateStepsResponse);
		}

		/// <summary>
		/// Returns null on success with createdResult set to the reply's first result, or null if
		/// it lists none; on any failure createdResult stays null.
		/// </summary>
		public Error CreateTestResult(ResultCreateRequest result, out ResultResponse createdResult)
		{
			createdResult = null;

			TraceLogger.Log(InfoPoint, "Publishing a new test result");

			var request = new TestMonitorCreateTestResultsRequest(new List<ResultCreateRequest>() { result });
			GenericMessage genericMessage = Messenger.PublishSynchronousMessage(request);

			if (genericMessage == null)
			{
				// No reply is turned into a RequestTimedOut error, so a timeout reaches callers
				// like any other failure instead of as null.
				return new Error(SkylineErrorCodes.RequestTimedOut);
			}

			if (genericMessage.HasError)
			{
				return genericMessage.Error;
			}

			TestMonitorCreateTestResultsResponse response = genericMessage.ToTestMonitorCreateTestResultsResponse();

			createdResult = response.Results.FirstOrDefault();

			return null;
		}

		public void CreateTestSteps(List<StepCreateRequest> requests)
		{
			TraceLogger.Log(InfoPoint, "Creating new steps");
			// Nothing is awaited here; any reply is handled later by HandleCreateStepsResponse.
			var request = new TestMonitorCreateTestStepsRequest(requests, false);
			Messenger.PublishRequest(request);
		}

		public void UpdateTestSteps(List<StepUpdateRequest> updates)
		{
			TraceLogger.Log(InfoPoint, "Updating new steps");

			var request = new TestMonitorUpdateTestStepsRequest(updates, false);
			Messenger.PublishRequest(request);
		}
		
		public void UpdateTestResult(ResultUpdateRequest result)
		{
			TraceLogger.Log(InfoPoint, "Updating an existing result's info. Id: " + result.Id);
			// Goes through the batch method so single and batch updates publish the same request
			// type.
			UpdateTestResults(new List<ResultUpdateRequest>() { result });
		}

		public void UpdateTestResults(List<ResultUpdateRequest> results)
		{
			TraceLogger.Log(InfoPoint, "Updating test results.");
			var request = new TestMonitorUpdateTestResultsRequest(results, false, false);
			Messenger.PublishRequest(request);
		}

		public void SendCompletionEmail(string resultId, List<string> toAddresses, string templateName, string templateId, string addressGroupId)
		{
			var message = new TestMonitorSendResultEmailRoutedMessage(resultId, toAddresses, templateName, templateId, addressGroupId);
			Messenger.PublishRoutedMessage(message);
		}

		private void HandleCreateResultsResponse(GenericMessage message)
		{
			if (message.HasError)
			{
				// The typed response is read only when the message has an error; after the
				// summary, each inner error is logged on its own line.
				TestMonitorCreateTestResultsResponse response = message.ToTestMonitorCreateTestResultsResponse();
				LogSingleError(response, "Create Results");

				if (response.Errors?.InnerErrors != null)
				{
					foreach (ErrorEntry entry in response.Errors.InnerErrors)
					{
						TraceLogger.Error($"Creation error {entry.Name} occurred. Message: {entry.Message}");
					}
				}
			}
		}

		private void HandleUpdateResultsResponse(GenericMessage message)
		{
			if (message.HasError)
			{
				LogSingleError(message.ToTestMonitorUpdateTestResultsResponse(), "Update Results");
			}
		}

		private void HandleCreateStepsResponse(GenericMessage message)
		{
			// Unlike the result handlers, step replies are deserialized first and their Errors
			// logged even when HasError is false, so per-step failures inside an otherwise
			// successful reply still get reported.
			TestMonitorCreateTestStepsResponse response = message.ToTestMonitorCreateTestStepsResponse();

			if (message.HasError)
			{
				LogSingleError(response, "Create Steps");
			}

			if (response?.Errors != null)
			{
				LogErrorEntry(response.Errors);
			}
		}

		private void HandleUpdateStepsResponse(GenericMessage message)
		{
			TestMonitorUpdateTestStepsResponse response = message.ToTestMonitorUpdateTestStepsResponse();

			if (message.HasError)
			{
				LogSingleError(response, "Update Steps");
			}

			if (response?.Errors != null)
			{
				LogErrorEntry(response.Errors);
			}
		}

		/// <summary>
		/// Logs the top-level entry's name, empty if null, then one line per inner error; levels
		/// below the inner errors are not walked.
		/// </summary>
		private void LogErrorEntry(ErrorEntry errors)
		{
			LogError(errors.Name ?? "");

			if (errors.InnerErrors == null) return;

			foreach (var inner in errors.InnerErrors)
			{
				LogError(inner.Name + ": " + inner.Message);
			}
		}
	}
}
