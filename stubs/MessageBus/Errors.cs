// Stand-in for the message bus library's errors (NationalInstruments.Skyline.MessageBus, .Errors):
// registered error codes, an error with its details, and the exception that carries one.
using System;
using NationalInstruments.Skyline.MessageBus.Errors;
using NationalInstruments.Skyline.SkylineMessageLibrary.SkylineMessageObjects;
using Newtonsoft.Json;

namespace NationalInstruments.Skyline.MessageBus.Errors
{
    /// <summary>
    /// An error code is known by its category and name; two codes with both equal are the same code.
    /// </summary>
    public sealed class ErrorCode : IEquatable<ErrorCode>
    {
        [JsonConstructor]
        private ErrorCode(string category, string name, string message)
        {
            Category = category;
            Name = name;
            Message = message;
        }

        public string Category { get; }

        public string Name { get; }

        public string Message { get; }

        public static ErrorCode Register(string category, string name, string message) => new ErrorCode(category, name, message);

        public override string ToString() => Category + "." + Name;

        public bool Equals(ErrorCode other) => other != null && ToString() == other.ToString();

        public override bool Equals(object obj) => Equals(obj as ErrorCode);

        public override int GetHashCode() => ToString().GetHashCode();
    }

    public static class SkylineErrorCodes
    {
        public static readonly ErrorCode RequestTimedOut = ErrorCode.Register("Skyline", "RequestTimedOut", "The request timed out.");
        public static readonly ErrorCode NoSkylineConfigurations = ErrorCode.Register("Skyline", "NoSkylineConfigurations", "No message bus configuration was found.");
        public static readonly ErrorCode ConfigDirectoryNotFound = ErrorCode.Register("Skyline", "ConfigDirectoryNotFound", "The configuration directory was not found.");
        public static readonly ErrorCode DuplicateConfigurationId = ErrorCode.Register("Skyline", "DuplicateConfigurationId", "Two configurations have the same id.");
        public static readonly ErrorCode MultipleInitializations = ErrorCode.Register("Skyline", "MultipleInitializations", "The message bus is already initialized.");
        public static readonly ErrorCode GenericError = ErrorCode.Register("Skyline", "GenericError", "An error occurred.");
        public static readonly ErrorCode EndOfStream = ErrorCode.Register("Skyline", "EndOfStream", "The connection closed.");
    }
}

namespace NationalInstruments.Skyline.MessageBus
{
    public class Error
    {
        [JsonConstructor]
        public Error(ErrorCode code, string info = null)
        {
            Code = code;
            Info = info ?? code.Message;
        }

        public ErrorCode Code { get; }

        public string Info { get; }

        [JsonIgnore]
        public string Name => Code.Name;
    }

    public class SkylineException : Exception
    {
        public SkylineException(Error error)
            : base(error.Info)
        {
            Error = error;
        }

        public Error Error { get; }
    }
}

namespace NationalInstruments.Skyline.SkylineMessageLibrary.SkylineMessageObjects
{
    using NationalInstruments.Skyline.MessageBus;

    public interface IHasError
    {
        Error Error { get; }
    }
}
