using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.MessageBus.Interfaces;

namespace NationalInstruments.Skyline.TestMonitorClient.Api
{
	public partial class Messenger
	{
		/// <summary>
		/// Makes the logger that traces under the name of the given service.
		/// </summary>
		private static ITraceLogger CreateTraceLogger(MessageService messageService)
		{
			return new TraceLogger(messageService.ServiceName);
		}
	}
}
