// Stand-in for the server's file ingestion message types (NationalInstruments.Skyline.FileIngestion
// .FileIngestionMessages): a file is announced, sent in numbered packets, and completed; its
// properties can be updated afterwards.
using System.Collections.Generic;
using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.SkylineMessageLibrary.SkylineMessageObjects;

namespace NationalInstruments.Skyline.FileIngestion.FileIngestionMessages
{
    public class FileSendRequest : RequestMessage
    {
        public FileSendRequest()
        {
        }

        public FileSendRequest(Dictionary<string, string> properties, bool chunked)
        {
            Properties = properties;
            Chunked = chunked;
        }

        public Dictionary<string, string> Properties { get; set; }

        public bool Chunked { get; set; }
    }

    public class FileSendResponse : ResponseMessage
    {
        public string Id { get; set; }
    }

    public class FilePacketRoutedMessage : RoutedMessage
    {
        public FilePacketRoutedMessage()
        {
        }

        /// <summary>
        /// Packets are numbered from 0; the one marked last completes the file.
        /// </summary>
        public FilePacketRoutedMessage(FileSendResponse sendResponse, string id, int index, bool last, byte[] data)
        {
            SendCorrelationId = sendResponse.CorrelationId;
            Id = id;
            Index = index;
            Last = last;
            Data = data;
        }

        public string SendCorrelationId { get; set; }

        public string Id { get; set; }

        public int Index { get; set; }

        public bool Last { get; set; }

        public byte[] Data { get; set; }
    }

    public class FileCompleteRoutedMessage : RoutedMessage, IHasError
    {
        public string Id { get; set; }

        public Error Error { get; set; }
    }

    /// <summary>
    /// Adds properties to a file the server holds; a property already there takes the new value.
    /// </summary>
    public class FileUpdateMetadataRequest : RequestMessage
    {
        public FileUpdateMetadataRequest()
        {
        }

        public FileUpdateMetadataRequest(string id, Dictionary<string, string> properties)
        {
            Id = id;
            Properties = properties;
        }

        public string Id { get; set; }

        public Dictionary<string, string> Properties { get; set; }
    }

    public class FileUpdateMetadataResponse : ResponseMessage
    {
    }

    public static class FileIngestionMessageExtensions
    {
        public static FileSendResponse ToFileSendResponse(this GenericMessage message) => message?.As<FileSendResponse>();
    }
}
