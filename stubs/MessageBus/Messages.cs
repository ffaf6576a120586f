// Stand-in for the message bus library's message shapes (NationalInstruments.Skyline.MessageBus):
// every message has a correlation id; a response may carry an error; a GenericMessage is a message as it
// arrives off the bus, serialized, and the To...Response() extensions read it back as its type.
using System;
using NationalInstruments.Skyline.SkylineMessageLibrary.SkylineMessageObjects;
using Newtonsoft.Json;

namespace NationalInstruments.Skyline.MessageBus
{
    public abstract class Message
    {
        public string CorrelationId { get; set; } = Guid.NewGuid().ToString();
    }

    public class RequestMessage : Message
    {
    }

    public class RoutedMessage : Message
    {
    }

    public class ResponseMessage : Message, IHasError
    {
        public Error Error { get; set; }

        [JsonIgnore]
        public bool HasError => Error != null;
    }

    public class GenericMessage
    {
        internal GenericMessage(Message message, Error error)
        {
            MessageType = message.GetType();
            Body = JsonConvert.SerializeObject(message);
            CorrelationId = message.CorrelationId;
            Error = error;
        }

        public Type MessageType { get; }

        public string Body { get; }

        public string CorrelationId { get; }

        public Error Error { get; }

        public bool HasError => Error != null;

        /// <summary>
        /// Reads the body as T; null when this message is of another type.
        /// </summary>
        public T As<T>() where T : Message
        {
            return typeof(T).IsAssignableFrom(MessageType) ? JsonConvert.DeserializeObject<T>(Body) : null;
        }
    }
}
