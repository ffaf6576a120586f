/*
 * Shape of the JSON result in a software report reply; SystemsManagementAmqpApi deserializes it
 * and reads only Uri.
 */
using System.Diagnostics.CodeAnalysis;

namespace NationalInstruments.Skyline.TestMonitorClient.Api
{
	[SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Instantiated via reflection")]
	internal class SmsSystemSoftwareReportResponse
	{
		public string Uri { get; set; }
	}
}
