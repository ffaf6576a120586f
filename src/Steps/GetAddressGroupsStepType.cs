namespace NationalInstruments.ServiceClient.TestAutomation.TestMonitorClient
{
    /// <summary>
    /// The properties of a Get Address Groups step, by the names the step holds them under.
    /// </summary>
    public class GetAddressGroupsStepType
    {
        /// <summary>
        /// Expression naming where the address groups are written.
        /// </summary>
        public string OutParameterExpr { get; set; }
    }
}
