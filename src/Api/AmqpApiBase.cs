using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.MessageBus.Errors;
using NationalInstruments.Skyline.MessageBus.Interfaces;
using NationalInstruments.Skyline.SkylineMessageLibrary.SkylineMessageObjects;
using System;

namespace NationalInstruments.Skyline.TestMonitorClient.Api
{
    /// <summary>
    /// Provides base layer for AmqpApis. Also implements TraceLogger interface for the APIs
    /// </summary>
    internal abstract class AmqpApiBase : IDisposable, IMessengerProvider
    {
        #region Constructors

        /// <summary>
        /// Opens the shared AMQP connection, waiting up to the default timeout, before creating a
        /// messenger for serviceName.
        /// </summary>
        protected AmqpApiBase(string serviceName)
        {
            AmqpConnectionManager.Instance.OpenConnection(TestMonitorClientConstants.GlobalDefaultTimeoutMilliseconds);

            Messenger = new Messenger(serviceName);
            _ownsMessenger = true;
            TraceLogger = Messenger.TraceLogger;
            InfoPoint = Messenger.InfoPoint;
        }

        /// <summary>
        /// Reuses the provider's messenger, logger and trace point instead of opening a new
        /// connection.
        /// </summary>
        protected AmqpApiBase(IMessengerProvider provider) : this(provider.Messenger, provider.TraceLogger, provider.InfoPoint)
        {
        }

        protected AmqpApiBase(Messenger messenger, ITraceLogger traceLogger, TracePoint infoPoint)
        {
            Messenger = messenger;
            TraceLogger = traceLogger;
            InfoPoint = infoPoint;
        }
        #endregion

        #region Properties
        public Messenger Messenger { get; private set; }
        public ITraceLogger TraceLogger { get; private set; }
        public TracePoint InfoPoint { get; private set; }
        #endregion

        /// <summary>
        /// Logs a message at the error level using the message bus tracing API
        /// </summary>
        /// <param name="errorMessage">The message to log</param>
        public void LogError(string errorMessage)
        {
            TraceLogger.Error(errorMessage);
        }

        /// <summary>
        /// Logs a generic error message for when a single error occurs with the message bus.
        /// This function should be used by APIs with a single error response.
        /// </summary>
        /// <param name="errorProvider">The stuff with the error</param>
        /// <param name="operation">The thing that was being attempted when the error occurred</param>
        protected void LogSingleError(IHasError errorProvider, string operation)
        {
            LogError($"An error occurred with the operation {operation}. {errorProvider.Error.Name}: {errorProvider.Error.Info}");
        }

        #region IDisposable Support
        private bool _disposed;

        /// <summary>
        /// Set only when this instance made its messenger; one taken from a provider stays the
        /// provider's to dispose.
        /// </summary>
        private readonly bool _ownsMessenger;

        /// <summary>
        /// Standard dispose pattern; there is no finalizer, so Dispose(false) does nothing.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;

            // Guards against a second dispose, so the messenger is disposed only once.
            if (_disposed) return;

            // A messenger supplied by a provider is shared with it, so only an own one is disposed.
            if (_ownsMessenger)
            {
                Messenger?.Dispose();
            }
            _disposed = true;
        }
        #endregion
    }
}
