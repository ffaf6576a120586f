using NationalInstruments.TestStand.Interop.API;

namespace NationalInstruments.Skyline.TestMonitorClient
{
    /// <summary>
    /// Global TestStand plugin options
    /// </summary>
    public class GlobalPluginOptions
    {
        /// <summary>
        /// The singleton instance
        /// </summary>
        private static volatile GlobalPluginOptions _instance;

        /// <summary>
        /// Starts with every upload option false until options are loaded from TestStand.
        /// </summary>
        private GlobalPluginOptions()
        {
            ReportUploadOptions = new ReportUploadOptionConfiguration();
        }

        /// <summary>
        /// GlobalPluginOptions singleton instance
        /// </summary>
        public static GlobalPluginOptions Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new GlobalPluginOptions();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Determines whether data reporting is enabled
        /// </summary>
        public bool DataReportingFeatureEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// Determines whether system status tags are enabled
        /// </summary>
        public bool SystemStatusTagsFeatureEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// The configuration for uploading report files
        /// </summary>
        public ReportUploadOptionConfiguration ReportUploadOptions
        {
            get;
            set;
        }

        /// <summary>
        /// Retrieve the options from the TestStand user switch
        /// </summary>
        /// <param name="persistedOptions">Plugin options read from TestStand</param> 
        public void LoadPersistedOptionsFromTestStand(PropertyObject persistedOptions)
        {
            // Each option is read from the same key it is written back to in
            // PersistOptionsIntoTestStand; renaming one side alone would break the round trip.
            DataReportingFeatureEnabled = persistedOptions.GetValBoolean("ReportData", 0);
            SystemStatusTagsFeatureEnabled = persistedOptions.GetValBoolean("SetSystemStatusTags", 0);

            // A new configuration object replaces the old one, so a holder of the previous
            // reference keeps stale values.
            ReportUploadOptions = new ReportUploadOptionConfiguration()
            {
                Enabled = persistedOptions.GetValBoolean("UploadReportFile", 0),
                TestStandReports = persistedOptions.GetValBoolean("UploadTestStandReports", 0),
                SystemSoftwareReports = persistedOptions.GetValBoolean("UploadSystemSoftwareReports", 0),
                AssetReports = persistedOptions.GetValBoolean("UploadAssetReports", 0),
            };
        }

        /// <summary>
        /// Write changes to the plugin options in memory into the active sequence context
        /// </summary>
        /// <param name="sequenceContext">The sequence context for the current sequence</param>
        internal void PersistOptionsIntoTestStand(SequenceContext sequenceContext)
        {
            // Writes the in-memory values back, including any changes made in the dialog since
            // they were loaded.
            var options = sequenceContext.AsPropertyObject();
            PersistSingleBooleanOption("ReportData", Instance.DataReportingFeatureEnabled, options);
            PersistSingleBooleanOption("SetSystemStatusTags", Instance.SystemStatusTagsFeatureEnabled, options);
            PersistSingleBooleanOption("UploadReportFile", Instance.ReportUploadOptions.Enabled, options);
            PersistSingleBooleanOption("UploadTestStandReports", Instance.ReportUploadOptions.TestStandReports, options);
            PersistSingleBooleanOption("UploadSystemSoftwareReports", Instance.ReportUploadOptions.SystemSoftwareReports, options);
            PersistSingleBooleanOption("UploadAssetReports", Instance.ReportUploadOptions.AssetReports, options);
        }

        private void PersistSingleBooleanOption(string persistedOptionKey, bool valueToPersist, PropertyObject sequenceContext)
        {
            // The full lookup path is the fixed prefix plus the key, for example
            // "Parameters.ModelPlugin.PluginSpecific.Options.ReportData".
            sequenceContext.SetValBoolean("Parameters.ModelPlugin.PluginSpecific.Options." + persistedOptionKey, 0, valueToPersist);
        }

        private static object _lock = new object();
    }
}
