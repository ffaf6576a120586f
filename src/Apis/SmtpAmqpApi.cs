using System.Collections.Generic;
using System.Linq;
using NationalInstruments.Skyline.MessageBus.Errors;
using NationalInstruments.Skyline.SkylineMessageLibrary.SmtpMessages;
using NationalInstruments.Skyline.SkylineUtilities;

namespace NationalInstruments.Skyline.TestMonitorClient.Apis
{
	/// <summary>
	/// Shares the message service of the provider it is built from instead of opening its own
	/// connection.
	/// </summary>
	internal class SmtpAmqpApi : AmqpApiBase
	{
		public SmtpAmqpApi(IMessageServiceProvider provider) : base(provider)
		{
		}

		/// <summary>
		/// Gets the name and ids of the available templates from the smtp service
		/// </summary>
		/// <returns>A resultTuple response from the smtp server.</returns>
		public ResultTuple<List<SmtpTemplateListItem>> GetTemplateListItems()
		{
			var request = new SmtpGetTemplateListItemsRequest();

			var response = MessageService.PublishSynchronousMessage(request);
			// A null response is passed on as a null tuple, so callers must tell a missing reply
			// apart from an error tuple.
			if (response == null)
			{
				return null;
			}

			if (response.HasError)
			{
				// On error the tuple holds only the error and no template list.
				return new ResultTuple<List<SmtpTemplateListItem>>(response.Error);
			}

			return new ResultTuple<List<SmtpTemplateListItem>>(response.ToSmtpGetTemplateListItemsResponse().Templates);
		}

		/// <summary>
		/// Gets the name and ids of the available Address Groups from the smtp service
		/// </summary>
		/// <returns>A resultTuple response from the smtp server.</returns>
		public ResultTuple<List<SmtpAddressGroupEntry>> GetAddressGroups()
		{
			var request = new SmtpGetAddressGroupsRequest();

			var response = MessageService.PublishSynchronousMessage(request);
			// Same contract as the template query: null for no reply, an error tuple for a service
			// error.
			if (response == null)
			{
				return null;
			}

			if (response.HasError)
			{
				return new ResultTuple<List<SmtpAddressGroupEntry>>(response.Error);
			}

			return new ResultTuple<List<SmtpAddressGroupEntry>>(response.ToSmtpGetAddressGroupsResponse().AddressGroups);
		}
	}
}
