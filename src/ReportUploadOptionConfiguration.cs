namespace NationalInstruments.Skyline.TestMonitorClient
{
    /// <summary>
    /// Configuration for report upload.
    /// </summary>
    public class ReportUploadOptionConfiguration
    {
        /// <summary>
        /// Whether report upload feature is enabled 
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Whether to upload TestStand exec reports.
        /// </summary>
        public bool TestStandReports { get; set; }

        /// <summary>
        /// Whether to upload system software reports.
        /// </summary>
        public bool SystemSoftwareReports { get; set; }

        /// <summary>
        /// Whether to upload asset reports .
        /// </summary>
        public bool AssetReports { get; set; }
    }
}
