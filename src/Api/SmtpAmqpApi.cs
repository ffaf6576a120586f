/*
 * Fetches SMTP template list items and address groups with blocking request/response calls over
 * the message bus. Each method returns null when no reply came back, a ResultTuple holding the
 * reply's Error when it carries one, and otherwise a ResultTuple wrapping the list taken from the
 * typed response.
 */
using System.Collections.Generic;

using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.SkylineMessageLibrary.SmtpMessages;
using NationalInstruments.Skyline.SkylineUtilities;

namespace NationalInstruments.Skyline.TestMonitorClient.Api
{
	internal class SmtpAmqpApi : AmqpApiBase
	{
		public SmtpAmqpApi(IMessengerProvider provider)
			: base(provider)
		{
		}

		public ResultTuple<List<SmtpTemplateListItem>> GetTemplateListItems()
		{
			var request = new SmtpGetTemplateListItemsRequest();
			GenericMessage genericMessage = Messenger.PublishSynchronousMessage(request);

			// A null message means the blocking call got no reply, which callers see as null
			// rather than as an error tuple.
			if (genericMessage == null)
			{
				return null;
			}
			if (genericMessage.HasError)
			{
				return new ResultTuple<List<SmtpTemplateListItem>>(genericMessage.Error);
			}

			SmtpGetTemplateListItemsResponse response = genericMessage.ToSmtpGetTemplateListItemsResponse();
			return new ResultTuple<List<SmtpTemplateListItem>>(response.Templates);
		}

		public ResultTuple<List<SmtpAddressGroupEntry>> GetAddressGroups()
		{
			var request = new SmtpGetAddressGroupsRequest();
			GenericMessage genericMessage = Messenger.PublishSynchronousMessage(request);

			if (genericMessage == null)
			{
				return null;
			}
			if (genericMessage.HasError)
			{
				return new ResultTuple<List<SmtpAddressGroupEntry>>(genericMessage.Error);
			}

			SmtpGetAddressGroupsResponse response = genericMessage.ToSmtpGetAddressGroupsResponse();
			return new ResultTuple<List<SmtpAddressGroupEntry>>(response.AddressGroups);
		}
	}
}
