namespace NationalInstruments.Skyline.TestMonitorClient.Steps
{
    /// <summary>
    /// Represents a delayed email structure for storing email data to be sent later.
    /// </summary>
    internal struct Email
    {
        /// <summary>
        /// The report identifier associated with the email
        /// </summary>
        public string ResultId;

        /// <summary>
        /// The email address
        /// </summary>
        public string Address;

        /// <summary>
        /// The template identifier
        /// </summary>
        public string TemplateId;

        /// <summary>
        /// The address group identifier
        /// </summary>
        public string AddressGroupId;

        /// <summary>
        /// The delayed email options
        /// </summary>
        public DelayedEmailOptions Options;
    }
}
