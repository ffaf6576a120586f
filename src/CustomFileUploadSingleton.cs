using System.Collections.Generic;
using System.Linq;
using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.SkylineMessageLibrary.TestMonitorMessages;
using NationalInstruments.TestStand.Interop.API;

namespace NationalInstruments.Skyline.TestMonitorClient
{
    /// <summary>
    /// Custom file upload functionality for the TestStand plugin
    /// </summary>
    public class CustomFileUploadSingleton : FileUploader
    {
        /// <summary>
        /// The singleton instance
        /// </summary>
        private static volatile CustomFileUploadSingleton _instance;

        /// <summary>
        /// Private file uploader constructor for singleton 
        /// </summary>
        private CustomFileUploadSingleton() : base() { }

        /// <summary>
        /// Custom file uploader singleton instance
        /// </summary>
        public static CustomFileUploadSingleton Instance
        {
            get
            {
                // Double-checked locking; the volatile field keeps another thread from seeing a
                // half-built instance.
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new CustomFileUploadSingleton();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Upload a file and attach it to its associated report
        /// </summary>
        /// <param name="socketIndex">Test socket</param> 
        /// <param name="path">File path</param> 
        /// <param name="fileId">File ID</param> 
        public void UploadAndAttach(int socketIndex, string path, string fileId)
        {
            // With no reporter registered for the socket, nothing is uploaded and nothing is
            // attached.
            var reporter = ReporterRegistry.Instance.GetSocketReporter(socketIndex);
            if (reporter == null)
            {
                return;
            }

            // Stays null when no path is given, so only the given file ID is attached in that
            // case.
            string id = null;
            if (!string.IsNullOrEmpty(path))
            {
                id = UploadFile(path);
            }

            // The uploaded file is attached before the given file ID; either may be null.
            reporter.AttachFile(id);
            reporter.AttachFile(fileId);
        }

        public string Upload(string path)
        {
            return UploadFile(path);
        }

        public string[] Upload(string[] paths)
        {
            // Duplicate paths upload once, so the array can be shorter than the input; order
            // follows first appearance.
            return UploadFiles(new List<string>(paths)).Values.ToArray();
        }

        /// <summary>
        /// One lock object for this class, used only while creating the instance.
        /// </summary>
        private static object _lock = new object();
    }
}
