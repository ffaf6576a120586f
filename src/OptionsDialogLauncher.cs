using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Threading;
using NationalInstruments.TestStand.Interop.API;

namespace NationalInstruments.Skyline.TestMonitorClient
{
    /// <summary>
    /// Singleton class for launching the options dialog
    /// </summary>
    public sealed class OptionsDialogLauncher
    {
        /// <summary>
        /// The singleton instance
        /// </summary>
        private static volatile OptionsDialogLauncher _instance;

        private OptionsDialogLauncher() { }

        /// <summary>
        /// OptionsDialogLauncher singleton instance
        /// </summary>
        public static OptionsDialogLauncher Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new OptionsDialogLauncher();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Launch the options dialog to allow the user to specify target options
        /// </summary>
        /// <param name="sequenceContext">The sequence context for the current sequence</param>
        /// <param name="persistedOptions">The user-persisted options.</param>
        /// <param name="errorOccurred">The value is true if an error occurred while using the TestStand API for opening the options dialog.</param>
        /// <param name="errorCode">COM exception error code</param>
        /// <param name="errorMessage">Error message</param>
        public void LaunchOptionsDialog(SequenceContext sequenceContext, PropertyObject persistedOptions, 
            out bool errorOccurred, out int errorCode, out string errorMessage)
        {
            errorOccurred = false;
            errorCode = 0;
            errorMessage = string.Empty;
            Engine engine = sequenceContext.Engine;

            try
            {
                // Loads options before showing the dialog so it shows the persisted values.
                GlobalPluginOptions.Instance.LoadPersistedOptionsFromTestStand(persistedOptions);
                // The modal notifications bracket the dialog; when TestStand is already modal the
                // dialog is skipped but the options are still persisted.
                int cookie = engine.NotifyStartOfModalDialogEx(sequenceContext, out var alreadyModal);
                if (!alreadyModal)
                {
                    ShowDialog();
                }
                // Always paired with the start call so the modal state is released even when no
                // dialog was shown.
                engine.NotifyEndOfModalDialog(cookie);

                // Persist parameters into the sequence context
                GlobalPluginOptions.Instance.PersistOptionsIntoTestStand(sequenceContext);
            }
            catch (COMException ex)
            {
                errorOccurred = true;
                errorMessage = ex.Message;
                errorCode = ex.ErrorCode;
            }
        }

        private void ShowDialog()
        {
            // WPF needs an STA thread with its own dispatcher; Join blocks the caller until the
            // dialog closes.
            var thread = new Thread(() =>
            {
                var dialog = new OptionsDialog();
                dialog.Show();
                // Ending the dispatcher loop on close lets Dispatcher.Run return and the thread
                // finish.
                dialog.Closed += (s, e) => dialog.Dispatcher.InvokeShutdown();
                Dispatcher.Run();
            });
            thread.SetApartmentState(ApartmentState.STA);
            // A background thread does not keep the process alive if the host exits.
            thread.IsBackground = true;
            thread.Start();
            thread.Join();
        }

        private static object _lock = new object();
    }
}
