using NationalInstruments.Skyline.TestMonitorClient.Steps;

namespace NationalInstruments.Skyline.TestMonitorClient
{
    /// <summary>
    /// The public methods in this class are available to TestStand steps via the .NET adapter.
    /// </summary>
    [Adapter(PromoteAnnotations = true), DefaultText("Asset Performance Monitoring")]
    public partial class AssetPerformanceMonitoring
    {
        /// <summary>
        /// Gets the metadata configuration endpoint.
        /// </summary>
        /// <value>
        /// The metadata configuration endpoint.
        /// </value>
        public ResultMetadataConfigurationEndpoint MetadataConfigurationEndpoint => ResultMetadataConfigurationEndpoint.Instance;
    }
}
