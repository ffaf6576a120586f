namespace NationalInstruments.Skyline.TestMonitorClient
{
    /// <summary>
    /// An email template as a step receives it.
    /// </summary>
    public class EmailTemplates
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }
    }
}
