/*
 * Asks for a software report covering a list of system IDs and returns the URI found in the reply.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.SystemsManagement.SystemsManagementMessages;
using Newtonsoft.Json;

namespace NationalInstruments.Skyline.TestMonitorClient.Api
{
	internal class SystemsManagementAmqpApi : AmqpApiBase
	{
		public SystemsManagementAmqpApi(IMessengerProvider provider)
			: base(provider)
		{
		}

		public async Task<string> PutSystemsSoftwareReportAsync(List<string> ids)
		{
			var request = new SystemsManagementPutSystemsSoftwareReportRequest(ids);

			// Awaiting throws TimeoutException if no reply arrives within the service's request
			// timeout, and SkylineException if the reply carries an error.
			GenericMessage response = await Messenger.PublishRequestAsync<SystemsManagementPutSystemsSoftwareReportResponse>(request);
			
			SystemsManagementPutSystemsSoftwareReportResponse deserialized = response.ToSystemsManagementPutSystemsSoftwareReportResponse();
			// The response's Result is itself a JSON string; only its Uri field is read from it.
			SmsSystemSoftwareReportResponse report = JsonConvert.DeserializeObject<SmsSystemSoftwareReportResponse>(deserialized.Result);

			return report.Uri;
		}
	}
}
