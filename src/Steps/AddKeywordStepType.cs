namespace NationalInstruments.Skyline.TestMonitorClient.Steps
{
    /// <summary>
    /// The properties of an Add Keyword step, by the names the step holds them under.
    /// </summary>
    public class AddKeywordStepType
    {
        /// <summary>
        /// Expression giving the keyword to add.
        /// </summary>
        public string KeywordExpr { get; set; }
    }
}
