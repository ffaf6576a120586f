/*
 * Wraps a MessageService with per-type fan-out of callbacks and request/response helpers. The
 * service gets one handler per message type, and further callbacks for that type join a list in
 * _callbacks that HandleGenericMessage walks. That handler is removed only when the list empties.
 * Every registration change and dispatch is serialized by a static lock shared across instances.
 * PublishRequestAsync registers a temporary callback that matches the request's correlation ID,
 * publishes, then waits for the reply or the service's request timeout before unregistering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.MessageBus.Errors;
using NationalInstruments.Skyline.MessageBus.Interfaces;

namespace NationalInstruments.Skyline.TestMonitorClient.Api
{
	public partial class Messenger : IDisposable
	{
		/// <summary>
		/// The lock is static, so all Messenger instances in the process share it for callback
		/// bookkeeping and dispatch, not just this one.
		/// </summary>
		private static readonly object _lock = new object();

		private MessageService _messageService;
		/// <summary>
		/// Maps each message type to its callbacks; a key exists exactly while a service handler
		/// for that type is registered by this class.
		/// </summary>
		private readonly Dictionary<Type, List<Action<GenericMessage>>> _callbacks;
		private bool _disposed;

		public ITraceLogger TraceLogger { get; private set; }

		public TracePoint InfoPoint { get; private set; }

		public Messenger(string serviceName)
			: this(new MessageServiceBuilder(serviceName))
		{
		}

		public Messenger(MessageServiceBuilder builder)
		{
			// Waits up to the default timeout for the shared connection before the service is built on it.
			AmqpConnectionManager.Instance.OpenConnection(TestMonitorClientConstants.GlobalDefaultTimeoutMilliseconds);
			_messageService = new MessageService(builder);
			TraceLogger = CreateTraceLogger(_messageService);
			InfoPoint = TraceLogger.MakeTracePoint("Info");

			_callbacks = new Dictionary<Type, List<Action<GenericMessage>>>();
		}

		public void RegisterCallback(Type messageType, Action<GenericMessage> callback)
		{
			lock (_lock)
			{
				if (!_callbacks.TryGetValue(messageType, out List<Action<GenericMessage>> callbacks))
				{
					// The service handler is registered only for the first callback of a type;
					// later callbacks reach it through this single handler and the list.
					_messageService.RegisterCallback(messageType, m => HandleGenericMessage(messageType, m));
					callbacks = new List<Action<GenericMessage>>();
				}

				callbacks.Add(callback);
				_callbacks[messageType] = callbacks;
			}
		}

		public void UnregisterCallback(Type messageType, Action<GenericMessage> callback)
		{
			lock (_lock)
			{
				if (_callbacks.TryGetValue(messageType, out List<Action<GenericMessage>> callbacks))
				{
					// List.Remove drops only the first equal delegate, so a callback registered
					// twice needs two calls to go away.
					callbacks.Remove(callback);

					if (callbacks.Any())
					{
						_callbacks[messageType] = callbacks;
					}
					else
					{
						// With no callbacks left, both the map entry and the service handler go,
						// so a later RegisterCallback registers a fresh handler.
						_callbacks.Remove(messageType);
						_messageService.UnregisterCallback(messageType);
					}
				}
			}
		}

		/// <summary>
		/// Drops every callback for the type at once; does nothing if none are registered.
		/// </summary>
		public void UnregisterCallback(Type messageType)
		{
			lock (_lock)
			{
				if (_callbacks.ContainsKey(messageType))
				{
					_callbacks.Remove(messageType);
					_messageService.UnregisterCallback(messageType);
				}
			}
		}

		public void PublishRequest(RequestMessage request)
		{
			_messageService.PublishRequest(request);
		}

		public async Task<GenericMessage> PublishRequestAsync<T>(RequestMessage request)
			where T : ResponseMessage
		{
			var completionSource = new TaskCompletionSource<GenericMessage>();
			// Each call has its own closure and completion source, so concurrent requests waiting
			// on the same response type don't complete each other.
			Action<GenericMessage> callback = m => HandleAwaitedMessage(m, request.CorrelationId, completionSource);
			// Registering before publishing means a fast reply cannot arrive before a listener
			// exists.
			RegisterCallback(typeof(T), callback);
			_messageService.PublishRequest(request);
			// The delay task is not cancelled when the reply wins; it just runs out.
			await Task.WhenAny(completionSource.Task, Task.Delay(_messageService.RequestTimeout));

			try
			{
				// Throws only when no reply came in time; an error reply faults the task, and the
				// await below rethrows its SkylineException.
				if (!completionSource.Task.IsCompleted && !completionSource.Task.IsFaulted)
				{
					throw new TimeoutException("Request timed out.");
				}
				return await completionSource.Task.ConfigureAwait(false);
			}
			finally
			{
				// Runs on success, error or timeout; if this was the last callback for T, the
				// service handler is unregistered as well.
				UnregisterCallback(typeof(T), callback);
			}
		}

		public void PublishRoutedMessage(RoutedMessage message)
		{
			_messageService.PublishRoutedMessage(message, true);
		}

		public GenericMessage PublishSynchronousMessage(RequestMessage request)
		{
			// TestMonitorAmqpApi treats a null result from this call as a timeout.
			return _messageService.PublishSynchronousMessage(request);
		}

		private void HandleGenericMessage(Type messageType, GenericMessage message)
		{
			lock (_lock)
			{
				if (_callbacks.TryGetValue(messageType, out List<Action<GenericMessage>> callbacks))
				{
					// Callbacks run while the static lock is held, so a callback that blocks
					// delays all other dispatch and registration. A copy is walked, so a callback
					// may unregister itself, as an awaited request's continuation does.
					callbacks.ToList().ForEach(callback => callback(message));
				}
			}
		}

		private void HandleAwaitedMessage(GenericMessage message, string requestCorrelationId, TaskCompletionSource<GenericMessage> completionSource)
		{
			// The callback sees every message of type T, so replies for other requests are ignored
			// here.
			if (message.CorrelationId.Equals(requestCorrelationId))
			{
				if (message.HasError)
				{
					// TrySet is used because a second matching reply may land before the callback
					// is removed; the later one is dropped.
					completionSource.TrySetException(new SkylineException(message.Error));
				}
				else
				{
					completionSource.TrySetResult(message);
				}
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			// The guard makes repeated Dispose calls harmless; only the service is disposed, the
			// callback map is left as is.
			if (disposing && !_disposed)
			{
				_messageService.Dispose();
				_disposed = true;
			}
		}
	}
}
