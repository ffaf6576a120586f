using System;
using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.MessageBus.Interfaces;

namespace NationalInstruments.Skyline.TestMonitorClient.Apis
{
	/// <summary>
	/// This class is a base for working with AMQP
	/// </summary>
	internal abstract partial class AmqpApiBase : IDisposable, IMessageServiceProvider
	{
		/// <summary>
		/// Indicates whether this classed has been disposed
		/// </summary>
		private bool _disposed;
		/// <summary>
		/// Indicates whether this instance made its message service, and so disposes it
		/// </summary>
		private readonly bool _ownsMessageService;
		/// <summary>
		/// Gets the message library instance for this API
		/// </summary>
		public MessageService MessageService { get; private set; }

		/// <summary>
		/// Gets the logging object for this class
		/// </summary>
		public ITraceLogger TraceLogger { get; private set; }

		/// <summary>
		/// Gets the tracepoint to use when logging information about the connection.
		/// </summary>
		public TracePoint InfoPoint { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="AmqpApiBase"/> class.
		/// </summary>
		/// <param name="serviceName">Name of the service that this parent client is managing.</param>
		protected AmqpApiBase(string serviceName)
		{
			// The shared connection is opened before the message service is built, waiting up to
			// the default timeout; the service and logger created here are owned and disposed by this
			// instance.
			AmqpConnectionManager.Instance.OpenConnection(TestMonitorClientConstants.GlobalDefaultTimeoutMilliseconds);

			MessageService = new MessageService(serviceName);
			_ownsMessageService = true;
			TraceLogger = CreateTraceLogger(MessageService);

			InfoPoint = TraceLogger.MakeTracePoint("Info");
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AmqpApiBase" /> class.
		/// </summary>
		/// <param name="provider">The provider.</param>
		protected AmqpApiBase(IMessageServiceProvider provider) : this(provider.MessageService, provider.TraceLogger, provider.InfoPoint) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="AmqpApiBase" /> class.
		/// </summary>
		/// <param name="messageService">The message service.</param>
		/// <param name="traceLogger">The trace logger.</param>
		/// <param name="infoPoint">The information point.</param>
		protected AmqpApiBase(MessageService messageService, ITraceLogger traceLogger, TracePoint infoPoint)
		{
			// Instances built from a provider share its message service, which stays the
			// provider's to dispose.
			MessageService = messageService;
			TraceLogger = traceLogger;
			InfoPoint = infoPoint;
		}

		/// <summary>
		/// Logs an error message.
		/// </summary>
		/// <param name="errorMessage">The error message.</param>
		public void LogError(string errorMessage)
		{
			TraceLogger.Error(errorMessage);
		}

		/// <summary>
		/// Logs a single error error.
		/// </summary>
		/// <param name="errorProvider">The error provider.</param>
		/// <param name="operation">The operation.</param>
		protected void LogSingleError(IHasError errorProvider, string operation)
		{
			// Assumes the provider carries an error; calling this when Error is null throws
			// instead of logging.
			this.LogError($"An error occurred with the operation {operation}. {errorProvider.Error.Name}: {errorProvider.Error.Info}");
		}

		#region IDisposable+

		/// <summary>
		/// Dispose method
		/// </summary>
		public void Dispose()
		{
			// Dispose of unmanaged resources.
			Dispose(true);
			// Suppress finalization.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Actual Dispose method
		/// </summary>
		/// <param name="disposing">if set to <c>true</c> dispose managed resources.</param>
		protected virtual void Dispose(bool disposing)
		{
			// Only the first explicit dispose releases an own message service; finalizer calls and
			// repeat calls do nothing.
			if (!disposing || _disposed) return;

			if (_ownsMessageService) MessageService?.Dispose();
			_disposed = true;
		}

		#endregion IDisposable+
	}
}
