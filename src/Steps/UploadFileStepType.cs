namespace NationalInstruments.ServiceClient.TestAutomation.TestMonitorClient
{
    /// <summary>
    /// The properties of an Upload File step, by the names the step holds them under.
    /// </summary>
    public class UploadFileStepType
    {
        /// <summary>
        /// Expression giving the path of the file to upload.
        /// </summary>
        public string FilePathExpr { get; set; }

        /// <summary>
        /// Expression giving the id of a file already on the server.
        /// </summary>
        public string FileIdExpr { get; set; }

        /// <summary>
        /// True to attach the file by its id, false to upload it from its path.
        /// </summary>
        public bool UploadById { get; set; }
    }
}
