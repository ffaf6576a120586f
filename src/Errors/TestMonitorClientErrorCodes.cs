using System.Collections.Generic;
using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.MessageBus.Errors;

namespace NationalInstruments.Skyline.TestMonitorClient.Errors
{
    /// <summary>
    /// Error code with both a numeric code and a string Skyline error code
    /// </summary>
    internal class NumericErrorCode
    {
        /// <summary>
        /// LabView Error Numeric Code.
        /// </summary>
        public int NumericCode { get; private set; }

        /// <summary>
        /// Skyline error code.
        /// </summary>
        public ErrorCode ErrorCode { get; private set; }

        /// <summary>
        /// Create a new NumericErrorCode
        /// </summary>
        /// <param name="errorCode">Skyline ErrorCode.</param>
        /// <param name="numericCode">Matching numeric value.</param>
        private NumericErrorCode(ErrorCode errorCode, int numericCode)
        {
            // The constructor is private, so instances come only from Register, which also adds
            // them to the lookup table.
            NumericCode = numericCode;
            ErrorCode = errorCode;
        }

        /// <summary>Register a new NumericErrorCode.</summary>
        /// <param name="category">Error Category</param>
        /// <param name="name">Error Name</param>
        /// <param name="numeric">Numeric value of the error code.</param>
        /// <param name="message">Error Message.</param>
        /// <returns>New NumericErrorCode instance.</returns>
        public static NumericErrorCode Register(string category, string name, int numeric, string message)
        {
            // Creates the message-bus ErrorCode first and then pairs it with the numeric value.
            return Register(ErrorCode.Register(category, name, message), numeric);
        }

        /// <summary>
        /// Register a new NumericErrorCode
        /// </summary>
        /// <param name="errorCode">Skyline ErrorCode.</param>
        /// <param name="numeric">Matching numeric value.</param>
        /// <returns>New NumericErrorCode</returns>
        public static NumericErrorCode Register(ErrorCode errorCode, int numeric)
        {
            NumericErrorCode newErrorCode = new NumericErrorCode(errorCode, numeric);
            // Keyed by ErrorCode.ToString(), which Lookup expects as the qualified name.
            // Registering the same name twice throws from Dictionary.Add.
            NumericCodes.Add(errorCode.ToString(), newErrorCode);
            return newErrorCode;
        }

        /// <summary>
        /// Lookup a NumericErrorCode by a qualified name.
        /// e.g. PluginName.Category.Name
        /// </summary>
        /// <param name="qualifiedName">Qualified Error Name</param>
        /// <returns>Matching ErrorCode. Null if not found.</returns>
        public static NumericErrorCode Lookup(string qualifiedName)
        {
            // An unknown name returns null rather than throwing.
            NumericCodes.TryGetValue(qualifiedName, out NumericErrorCode value);
            return value;
        }

        /// <summary>
        /// Declared after the public fields of TestMonitorClientErrorCodes, but it is a static
        /// field of a separate class, so it is initialized before Register first uses it.
        /// </summary>
        static readonly Dictionary<string, NumericErrorCode> NumericCodes = new Dictionary<string, NumericErrorCode>();
    }

    /// <summary>
    /// Class to Group Error Registrations Together.
    /// </summary>
    internal static class TestMonitorClientErrorCodes
    {
        /// <summary>
        /// Searches the skyline error code correspondence dictionary for a matching numeric error code.
        /// </summary>
        /// <param name="errorCode">The skyline error code to lookup</param>
        /// <returns>The corresponding numeric error code (or null if there is not one)</returns>
        public static NumericErrorCode LookupSkylineErrorCode(ErrorCode errorCode)
        {
            // Any message-bus error not listed in the table gives null, so callers need their own
            // fallback.
            SkylineClientErrorCorrespondence.TryGetValue(errorCode, out NumericErrorCode numericErrorCode);

            return numericErrorCode;
        }

        /// <summary>SystemLink Client not configured on MessageBus.</summary>
        public static readonly NumericErrorCode SystemLinkNotConfigured = NumericErrorCode.Register("TestMonitorClient", "SystemLinkNotConfigured", -253650, "The SystemLink Client is improperly configured. Ensure the system is connected to a SystemLink Server.");

        /// <summary>SystemLink Client not installed on system and not configured on MessageBus.</summary>
        public static readonly NumericErrorCode UnmanagedSystem = NumericErrorCode.Register("TestMonitorClient", "UnmanagedSystem", -253651, "Could not find a minion ID. Ensure that SystemLink Client is installed.");

        /// <summary>SystemLink Client is installed, but cannot connect.</summary>
        public static readonly NumericErrorCode NotConnected = NumericErrorCode.Register("TestMonitorClient", "NotConnected", -253652, "The system could not connect to the SystemLink Server. Verify that the system is connected to the SystemLink Server and retry the operation.");

        /// <summary>A dictionary ties together Skyline error codes to their numeric counterparts.</summary>
        private static readonly Dictionary<ErrorCode, NumericErrorCode> SkylineClientErrorCorrespondence = new Dictionary<ErrorCode, NumericErrorCode>
        {
            { SkylineErrorCodes.NoSkylineConfigurations, SystemLinkNotConfigured },
            { SkylineErrorCodes.ConfigDirectoryNotFound, SystemLinkNotConfigured },
            { SkylineErrorCodes.DuplicateConfigurationId, SystemLinkNotConfigured },
            { SkylineErrorCodes.MultipleInitializations, SystemLinkNotConfigured },
            { SkylineErrorCodes.GenericError, NotConnected },
            { SkylineErrorCodes.EndOfStream, NotConnected }
        };
    }
}
