using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.MessageBus.Interfaces;

namespace NationalInstruments.Skyline.TestMonitorClient.Api
{
    /// <summary>
    /// Interface for classes that support exposing a core messenger instance.
    /// </summary>
    internal interface IMessengerProvider
    {
        /// <summary>
        /// Gets the <see cref="Messenger"/> instance.
        /// </summary>
        Messenger Messenger { get; }

        /// <summary>
        /// Gets the <see cref="ITraceLogger"/> instance of the messenger.
        /// </summary>
        ITraceLogger TraceLogger { get; }

        /// <summary>
        /// Gets the <see cref="TracePoint"/> which has the Verbose severity.
        /// </summary>
        TracePoint InfoPoint { get; }
    }
}
