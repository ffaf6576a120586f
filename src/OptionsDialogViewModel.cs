/*
 * Exposes the global plugin options as bindable properties for the options dialog. It reads and
 * writes the GlobalPluginOptions singleton directly, so the dialog keeps no copy of its own. Each
 * setter raises PropertyChanged only when the value actually changes.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace NationalInstruments.Skyline.TestMonitorClient
{
    /// <summary>
    /// ViewModel that provides a connection between the OptionsDialog UI and GlobalPluginOptions model
    /// </summary>
    internal class OptionsDialogViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Changes made to the singleton from elsewhere, such as when options are loaded from
        /// TestStand, do not raise this event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public bool DataReportingEnabled
        {
            get
            {
                return GlobalPluginOptions.Instance.DataReportingFeatureEnabled;
            }
            set
            {
                if (GlobalPluginOptions.Instance.DataReportingFeatureEnabled != value)
                {
                    GlobalPluginOptions.Instance.DataReportingFeatureEnabled = value;
                    InvokePropertyChanged();
                }
            }
        }

        public bool SystemStatusTagsEnabled
        {
            get
            {
                return GlobalPluginOptions.Instance.SystemStatusTagsFeatureEnabled;
            }
            set
            {
                if (GlobalPluginOptions.Instance.SystemStatusTagsFeatureEnabled != value)
                {
                    GlobalPluginOptions.Instance.SystemStatusTagsFeatureEnabled = value;
                    InvokePropertyChanged();
                }
            }
        }

        public ReportUploadOptionConfiguration ReportUploadOptionState
        {
            get
            {
                return GlobalPluginOptions.Instance.ReportUploadOptions;
            }
            set
            {
                // The configuration is a class with no equality of its own, so this compares
                // references; changing a flag inside the existing object raises no notification.
                if (GlobalPluginOptions.Instance.ReportUploadOptions != value)
                {
                    GlobalPluginOptions.Instance.ReportUploadOptions = value;
                    InvokePropertyChanged();
                }
            }
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name, such as DataReportingEnabled, so
        /// the setters pass no argument.
        /// </summary>
        private void InvokePropertyChanged([CallerMemberName]string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
