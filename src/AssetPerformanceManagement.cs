using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NationalInstruments.Skyline.FileIngestion.FileIngestionMessages;
using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.TestMonitorClient.Api;

namespace NationalInstruments.Skyline.TestMonitorClient
{
    /// <summary>
    /// The connection behind the Asset Performance Monitoring steps: it logs, uploads files, asks for
    /// the assets report of this system and attaches metadata to files. Errors are collected until
    /// GetErrorsAndDispose hands them over; HasErrors tells whether that collection held any.
    /// </summary>
    internal sealed class AssetPerformanceManagement : AmqpApiBase
    {
        private static volatile AssetPerformanceManagement _instance;

        private static readonly object _lock = new object();

        private List<string> _errors = new List<string>();

        private List<string> _collectedErrors = new List<string>();

        private AssetPerformanceManagement()
            : base("TestStandPluginAssetPerformanceClient")
        {
        }

        /// <summary>
        /// Made at first use; a failed connection is tried again at the next use.
        /// </summary>
        public static AssetPerformanceManagement Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new AssetPerformanceManagement();
                        }
                    }
                }
                return _instance;
            }
        }

        public bool HasErrors => _collectedErrors.Any();

        public void LogInfoMessage(string message)
        {
            TraceLogger.Log(InfoPoint, message);
        }

        /// <summary>
        /// Logs an event of the given kind ("Error", "Warning", ...); errors go to the error level.
        /// </summary>
        public void LogReportTextEvent(string eventType, string text)
        {
            if (eventType == "Error")
            {
                LogError(text);
            }
            else
            {
                TraceLogger.Log(InfoPoint, $"{eventType}: {text}");
            }
        }

        public void LogErrors(string title, List<string> errors)
        {
            foreach (string error in errors)
            {
                LogError($"{title}: {error}");
            }
        }

        /// <summary>
        /// Uploads the decoded bytes as a file of the given name; returns its id, or null with an
        /// error kept.
        /// </summary>
        public string UploadBase64FileMetadata(string base64Input, string fileName)
        {
            string directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            try
            {
                string path = Path.Combine(directory, fileName);
                File.WriteAllBytes(path, Convert.FromBase64String(base64Input));
                string fileId = new FileUploader().UploadFile(path);
                if (string.IsNullOrEmpty(fileId))
                {
                    AddError($"The file {fileName} could not be uploaded.");
                    return null;
                }
                return fileId;
            }
            catch (SkylineException exception)
            {
                AddError($"{exception.Error.Name}: {exception.Error.Info}");
                return null;
            }
            finally
            {
                Directory.Delete(directory, true);
            }
        }

        /// <summary>
        /// Asks for the report of the assets located on this system; returns its file id, or null
        /// with an error kept.
        /// </summary>
        public string QueryAssetsForFileIngestion()
        {
            string minionIdFile = Path.Combine(Path.GetDirectoryName(SkylinePathConstants.ApplicationDataDirectory), "salt", "conf", "minion_id");
            try
            {
                string minionId = File.ReadAllText(minionIdFile).Trim();
                return new AssetPerformanceManagementAmqpApi(this).QueryAssetsForFileIngestionByMinionIdAsync(minionId).GetAwaiter().GetResult();
            }
            catch (SkylineException exception)
            {
                AddError($"{exception.Error.Name}: {exception.Error.Info}");
            }
            catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException)
            {
                AddError(exception.Message);
            }
            return null;
        }

        /// <summary>
        /// Adds the metadata to the file's properties on the server. Lists are joined with commas.
        /// </summary>
        public void AttachFileMetadata(string fileId, object asset, object sharedUsers, object addressGroups, string emailTemplate, string notificationMessage, string emailSubject)
        {
            var properties = new Dictionary<string, string>
            {
                { "asset", ToText(asset) },
                { "sharedUsers", ToText(sharedUsers) },
                { "addressGroups", ToText(addressGroups) },
                { "emailTemplate", emailTemplate },
                { "notificationMessage", notificationMessage },
                { "emailSubject", emailSubject }
            };
            GenericMessage response = Messenger.PublishSynchronousMessage(new FileUpdateMetadataRequest(fileId, properties));
            if (response == null)
            {
                AddError($"The server did not answer the metadata update of file {fileId}.");
            }
            else if (response.HasError)
            {
                AddError($"{response.Error.Name}: {response.Error.Info}");
            }
        }

        /// <summary>
        /// Hands over the errors kept since the last call and starts a new collection.
        /// </summary>
        public void GetErrorsAndDispose(out object errors)
        {
            _collectedErrors = _errors;
            _errors = new List<string>();
            errors = _collectedErrors.ToArray();
        }

        private void AddError(string error)
        {
            LogError(error);
            _errors.Add(error);
        }

        private static string ToText(object value)
        {
            if (value is IEnumerable items && !(value is string))
            {
                return string.Join(",", items.Cast<object>());
            }
            return value?.ToString();
        }
    }
}
