// Stand-in for the message bus library's MessageService (NationalInstruments.Skyline.MessageBus): a
// named client of the bus. It publishes requests (the reply goes to its callback for the reply's type),
// synchronous messages (the reply is returned, or null when nothing answers) and routed messages, and
// receives routed messages that the server publishes. Transport is in process, through MessageBroker.
using System;
using System.Collections.Generic;
using NationalInstruments.Skyline.MessageBus.Errors;

namespace NationalInstruments.Skyline.MessageBus
{
    public class MessageServiceBuilder
    {
        public MessageServiceBuilder(string serviceName)
        {
            ServiceName = serviceName;
        }

        public string ServiceName { get; }
    }

    public class MessageService : IDisposable
    {
        private readonly Dictionary<Type, Action<GenericMessage>> _callbacks = new Dictionary<Type, Action<GenericMessage>>();

        public MessageService(string serviceName)
            : this(new MessageServiceBuilder(serviceName))
        {
        }

        /// <summary>
        /// Refused before SystemControl.Initialize.
        /// </summary>
        public MessageService(MessageServiceBuilder builder)
        {
            if (!SystemControl.IsInitialized)
            {
                throw new SkylineException(new Error(SkylineErrorCodes.NoSkylineConfigurations, "The message bus is not initialized."));
            }
            ServiceName = builder.ServiceName;
            MessageBroker.Attach(this);
        }

        public string ServiceName { get; }

        /// <summary>
        /// Milliseconds a caller waits for the reply to a request.
        /// </summary>
        public int RequestTimeout { get; set; } = 30000;

        /// <summary>
        /// One callback per message type; registering again replaces it.
        /// </summary>
        public void RegisterCallback(Type messageType, Action<GenericMessage> callback)
        {
            lock (_callbacks)
            {
                _callbacks[messageType] = callback;
            }
        }

        public void UnregisterCallback(Type messageType)
        {
            lock (_callbacks)
            {
                _callbacks.Remove(messageType);
            }
        }

        public void PublishRequest(RequestMessage request)
        {
            GenericMessage reply = MessageBroker.Send(request);
            if (reply != null)
            {
                Receive(reply);
            }
        }

        public GenericMessage PublishSynchronousMessage(Message message, int timeoutMilliseconds = 30000)
        {
            return MessageBroker.Send(message);
        }

        public void PublishRoutedMessage(RoutedMessage message, bool persistent)
        {
            MessageBroker.Send(message);
        }

        public void Dispose()
        {
            MessageBroker.Detach(this);
        }

        internal void Receive(GenericMessage message)
        {
            Action<GenericMessage> callback;
            lock (_callbacks)
            {
                _callbacks.TryGetValue(message.MessageType, out callback);
            }
            callback?.Invoke(message);
        }
    }
}
