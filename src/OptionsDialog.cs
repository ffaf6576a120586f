using System.Windows;

namespace NationalInstruments.Skyline.TestMonitorClient
{
    /// <summary>
    /// Window showing the plugin options.
    /// </summary>
    public partial class OptionsDialog : Window
    {
        /// <summary>
        /// Create an OptionsDialog
        /// </summary>
        public OptionsDialog()
        {
            // The view model is made anew each time the window opens. OK only closes the window
            // and does not apply anything itself.
            InitializeComponent();
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            DataContext = new OptionsDialogViewModel();
        }

        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
