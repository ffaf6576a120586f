// Part of the message bus stand-in: the in-process transport. A server listens at an address; clients
// reach the one at the address of the configuration that SystemControl loaded. Each message crosses as
// JSON, so neither side shares objects with the other. The server's routed messages go to every client
// with a callback for their type, after the server has let go of its lock.
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.Skyline.SkylineMessageLibrary.SkylineMessageObjects;
using Newtonsoft.Json;

namespace NationalInstruments.Skyline.MessageBus
{
    /// <summary>
    /// Handles one message; returns the reply (or null) and adds the routed messages it publishes.
    /// </summary>
    public delegate ResponseMessage MessageHandler(Message message, List<RoutedMessage> published);

    public static class MessageBroker
    {
        private static readonly object _lock = new object();
        private static readonly Dictionary<string, MessageHandler> _servers = new Dictionary<string, MessageHandler>();
        private static readonly List<MessageService> _clients = new List<MessageService>();

        public static void Listen(string host, int port, MessageHandler handler)
        {
            lock (_lock)
            {
                _servers[Address(host, port)] = handler;
            }
        }

        public static void Stop(string host, int port)
        {
            lock (_lock)
            {
                _servers.Remove(Address(host, port));
            }
        }

        internal static bool IsListening(string host, int port)
        {
            lock (_lock)
            {
                return _servers.ContainsKey(Address(host, port));
            }
        }

        internal static void Attach(MessageService client)
        {
            lock (_lock)
            {
                _clients.Add(client);
            }
        }

        internal static void Detach(MessageService client)
        {
            lock (_lock)
            {
                _clients.Remove(client);
            }
        }

        /// <summary>
        /// Delivers a message to the configured server; null when the bus is not initialized or
        /// nothing listens there. The reply keeps the message's correlation id.
        /// </summary>
        internal static GenericMessage Send(Message message)
        {
            var published = new List<RoutedMessage>();
            ResponseMessage reply;
            List<MessageService> clients;
            lock (_lock)
            {
                SkylineConfiguration configuration = SystemControl.Configuration;
                if (configuration == null || !_servers.TryGetValue(Address(configuration.Host, configuration.Port), out MessageHandler server))
                {
                    return null;
                }

                var copy = (Message)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(message), message.GetType());
                reply = server(copy, published);
                clients = _clients.ToList();
            }

            foreach (RoutedMessage routed in published)
            {
                var generic = new GenericMessage(routed, (routed as IHasError)?.Error);
                clients.ForEach(client => client.Receive(generic));
            }

            if (reply == null)
            {
                return null;
            }
            reply.CorrelationId = message.CorrelationId;
            return new GenericMessage(reply, reply.Error);
        }

        private static string Address(string host, int port) => host.ToLowerInvariant() + ":" + port;
    }
}
