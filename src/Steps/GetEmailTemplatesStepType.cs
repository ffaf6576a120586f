namespace NationalInstruments.ServiceClient.TestAutomation.TestMonitorClient
{
    /// <summary>
    /// The properties of a Get Templates step, by the names the step holds them under.
    /// </summary>
    public class GetEmailTemplatesStepType
    {
        /// <summary>
        /// Expression naming where the templates are written.
        /// </summary>
        public string OutParameterExpr { get; set; }
    }
}
