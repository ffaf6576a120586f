/*
 * Uploads report files and links each resulting file ID to Test Monitor results. The dictionary
 * given to the constructor maps a file path to the result IDs that should reference that file.
 * Report walks the dictionary, uploads each file and, when data reporting is enabled, sends one
 * update request per result ID.
 */
using System.Collections.Generic;
using System.IO;
using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.SkylineMessageLibrary.TestMonitorMessages;

namespace NationalInstruments.Skyline.TestMonitorClient
{
    /// <summary>
    /// Utility for file upload related to executive report files
    /// </summary>
    internal class ReportFileUploader : FileUploader
    {
        private readonly Dictionary<string, List<string>> _reports;

        public ReportFileUploader(Dictionary<string, List<string>> reports)
        {
            _reports = reports;
        }

        /// <summary>
        /// Upload a batch of files and attach each associated file ID to its corresponding results
        /// </summary>     
        public void Report()
        {

            if (_reports != null)
            {
                foreach (var report in _reports)
                {
                    string id = Upload(report.Key);
                    // A null or empty ID, from a failed upload or a missing file, attaches
                    // nothing; with data reporting disabled the file is still uploaded but not
                    // linked to any result.
                    if (GlobalPluginOptions.Instance.DataReportingFeatureEnabled && !string.IsNullOrEmpty(id))
                    {
                        foreach (string resultId in report.Value)
                        {
                            AddFileIdToResult(resultId, id);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// A missing file or directory gives null instead of throwing, so one absent report does
        /// not stop the rest; other exceptions from UploadFile still propagate.
        /// </summary>
        private string Upload(string path)
        {
            try
            {
                return UploadFile(path);
            }
            catch (FileNotFoundException)
            {
                return null;
            }
            catch (DirectoryNotFoundException)
            {
                return null;
            }
        }
        
        /// <summary>
        /// Attach a file ID to a result via Test Monitor
        /// </summary>
        public void AddFileIdToResult(string resultId, string fileId)
        {
            // A separate MessageService is created and disposed for every attachment, so a path
            // with three result IDs creates three services.
            using (MessageService messageService = new MessageService("TestStandPluginFileClient"))
            {
                ResultUpdateRequest result = new ResultUpdateRequest()
                {
                    Id = resultId,
                    FileIds = new List<string>() { fileId }
                };

                TestMonitorUpdateTestResultsRequest request = new TestMonitorUpdateTestResultsRequest(new List<ResultUpdateRequest>() { result }, false, false);
                messageService.PublishRequest(request);
            }
        }
    }
}
