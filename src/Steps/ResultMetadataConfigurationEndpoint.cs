using System;

namespace NationalInstruments.Skyline.TestMonitorClient.Steps
{
    /// <summary>
    /// Class ResultMetadataConfigurationEndpoint.
    /// Implements the <see cref="AdapterVisibleEndpoint{ResultMetadataConfigurationEndpoint}" />
    /// </summary>
    /// <seealso cref="AdapterVisibleEndpoint{ResultMetadataConfigurationEndpoint}" />
    public class ResultMetadataConfigurationEndpoint : AdapterVisibleEndpoint<ResultMetadataConfigurationEndpoint>
    {
        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>The instance.</value>
        public static ResultMetadataConfigurationEndpoint Instance => InstanceInitializer.Value;

        /// <summary>
        /// Adds a keyword to the result metadata.
        /// </summary>
        /// <param name="socketIndex">Thread Index used to get the metadata configuration endpoint to configure.</param>
        /// <param name="keyword">The keyword to add to the result metadata.</param>
        public void AddKeyword(int socketIndex, string keyword)
        {
            // The reporter is looked up by socket (thread) index; when none is registered for that
            // index, the keyword is silently dropped.
            var reporter = ReporterRegistry.Instance.GetSocketReporter(socketIndex);

            reporter?.AddKeyword(keyword);
        }

        /// <summary>
        /// Adds a property to the result metadata.
        /// </summary>
        /// <param name="socketIndex">Thread Index used to get the metadata configuration endpoint to configure.</param>
        /// <param name="key">The name of the property to add to the result metadata.</param>
        /// <param name="value">The value of the new property.</param>
        public void AddProperty(int socketIndex, string key, string value)
        {
            // As with AddKeyword, the property is silently ignored when no reporter exists for
            // socketIndex.
            var reporter = ReporterRegistry.Instance.GetSocketReporter(socketIndex);

            reporter?.AddProperty(key, value);
        }
    }
}
