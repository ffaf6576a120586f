using System;

namespace NationalInstruments.Skyline.TestMonitorClient.Steps
{
    /// <summary>
    /// Options to use when deciding to send an email when a report completes.
    /// </summary>
    [Flags]
    internal enum DelayedEmailOptions
    {
        /// <summary>
        /// No additional options specified.
        /// </summary>
        None = 0,

        /// <summary>
        /// Send the email when a report is errored out.
        /// </summary>
        SendOnErrored = 1,

        /// <summary>
        /// Send the email when a report failed.
        /// </summary>
        SendOnFailed = 1 << 1,

        /// <summary>
        /// Send the email when a report terminated.
        /// </summary>
        SendOnTerminated = 1 << 2,

        /// <summary>
        /// Send the email when a report passed.
        /// </summary>
        SendOnPassed = 1 << 3
    }
}
