// Stand-in for the message bus library's session control (NationalInstruments.Skyline.MessageBus):
// SystemControl loads a configuration file from the application data directory (which an environment
// variable names, so a run points it at a folder it holds); AmqpConnectionManager opens the connection
// to the server at the configured address, refused before Initialize and when nothing listens there.
using System;
using System.IO;
using NationalInstruments.Skyline.MessageBus.Errors;
using Newtonsoft.Json;

namespace NationalInstruments.Skyline.MessageBus
{
    public static class SkylinePathConstants
    {
        public const string DataDirectoryVariable = "SKYLINE_DATA_DIRECTORY";

        public static string ApplicationDataDirectory
        {
            get
            {
                string directory = Environment.GetEnvironmentVariable(DataDirectoryVariable);
                if (string.IsNullOrEmpty(directory))
                {
                    directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Skyline");
                }
                return Path.GetFullPath(directory).TrimEnd(Path.DirectorySeparatorChar);
            }
        }
    }

    /// <summary>
    /// A configuration file: where the server is.
    /// </summary>
    public class SkylineConfiguration
    {
        public string Host { get; set; }

        public int Port { get; set; }
    }

    public static class SystemControl
    {
        private static readonly object _lock = new object();

        internal static SkylineConfiguration Configuration { get; private set; }

        internal static bool IsInitialized => Configuration != null;

        /// <summary>
        /// Loads Config/&lt;configurationId&gt;.json under the application data directory. A second
        /// Initialize is refused unless allowReinitialization is set.
        /// </summary>
        public static void Initialize(string configurationId, bool allowReinitialization)
        {
            string directory = Path.Combine(SkylinePathConstants.ApplicationDataDirectory, "Config");
            if (!Directory.Exists(directory))
            {
                throw new SkylineException(new Error(SkylineErrorCodes.ConfigDirectoryNotFound, $"The configuration directory {directory} does not exist."));
            }

            string file = Path.Combine(directory, configurationId + ".json");
            if (!File.Exists(file))
            {
                throw new SkylineException(new Error(SkylineErrorCodes.NoSkylineConfigurations, $"There is no configuration {file}."));
            }

            lock (_lock)
            {
                if (IsInitialized && !allowReinitialization)
                {
                    throw new SkylineException(new Error(SkylineErrorCodes.MultipleInitializations));
                }
                Configuration = JsonConvert.DeserializeObject<SkylineConfiguration>(File.ReadAllText(file));
            }
        }

        public static void Shutdown()
        {
            lock (_lock)
            {
                Configuration = null;
            }
        }
    }

    public class AmqpConnectionManager
    {
        public static AmqpConnectionManager Instance { get; } = new AmqpConnectionManager();

        public void OpenConnection(int timeoutMilliseconds)
        {
            SkylineConfiguration configuration = SystemControl.Configuration;
            if (configuration == null)
            {
                throw new SkylineException(new Error(SkylineErrorCodes.NoSkylineConfigurations, "The message bus is not initialized."));
            }
            if (!MessageBroker.IsListening(configuration.Host, configuration.Port))
            {
                throw new SkylineException(new Error(SkylineErrorCodes.GenericError, $"Connection refused: {configuration.Host}:{configuration.Port}."));
            }
        }
    }
}
