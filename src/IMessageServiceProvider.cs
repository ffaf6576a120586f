using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.MessageBus.Interfaces;

namespace NationalInstruments.Skyline.TestMonitorClient
{
	/// <summary>
	/// An interface for objects that provide message service functionality
	/// </summary>
	internal interface IMessageServiceProvider
	{
		/// <summary>
		/// Gets the message library instance for this API
		/// </summary>
		MessageService MessageService { get; }

		/// <summary>
		/// Gets the trace logger.
		/// </summary>
		ITraceLogger TraceLogger { get; }

		/// <summary>
		/// Gets the tracepoint to use when logging information about the connection.
		/// </summary>
		TracePoint InfoPoint { get; }
	}
}
