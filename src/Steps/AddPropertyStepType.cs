namespace NationalInstruments.Skyline.TestMonitorClient.Steps
{
    /// <summary>
    /// The properties of an Add Property step, by the names the step holds them under.
    /// </summary>
    public class AddPropertyStepType
    {
        /// <summary>
        /// Expression giving the property name.
        /// </summary>
        public string KeyExpr { get; set; }

        /// <summary>
        /// Expression giving the property value.
        /// </summary>
        public string ValueExpr { get; set; }
    }
}
