/*
 * Holds one email's result id, address, template id, address group id and delayed-email option
 * flags together.
 */
using NationalInstruments.Skyline.TestMonitorClient.Apis;

namespace NationalInstruments.Skyline.TestMonitorClient.EmailNotifications
{
	internal struct Email
	{
		public string ResultId;
		public string Address;
		public string TemplateId;
		public string AddressGroupId;
		public DelayedEmailOptions Options;
	}
}
