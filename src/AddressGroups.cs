using System.Collections.Generic;

namespace NationalInstruments.Skyline.TestMonitorClient
{
    /// <summary>
    /// An email address group as a step receives it.
    /// </summary>
    public class AddressGroups
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public List<string> ToAddresses { get; set; }

        public List<string> CcAddresses { get; set; }

        public List<string> BccAddresses { get; set; }
    }
}
