/*
 * Builds the parameters for a step that reports a single value, appending one dictionary after the
 * base class's additional-results dictionary.
 */
using System.Collections.Generic;
using NationalInstruments.TestStand.Interop.API;

namespace NationalInstruments.Skyline.TestMonitorClient
{
    internal class SingleReportEntryDataBuilder : ReportEntryDataBuilder
    {
        protected override List<Dictionary<string, string>> BuildParameters(PropertyObject result)
        {
            var additionalParameters = base.BuildParameters(result);
            // The string value wins; the numeric value is used only when the string is null or
            // empty, and it is formatted by GetTestStandValueByKeyAsString.
            string reportValue = GetTestStandValueByKeyAsString(result, "String");
            if (string.IsNullOrEmpty(reportValue))
            {
                reportValue = GetTestStandValueByKeyAsString(result, "Numeric");
            }

            // An empty or unreadable low limit falls back to Limits.String, the same rule the
            // multiple-entry builder applies to each measurement.
            string limitLow = GetTestStandValueByKeyAsString(result, "Limits.Low");
            if (string.IsNullOrEmpty(limitLow))
            {
                limitLow = GetTestStandValueByKeyAsString(result, "Limits.String");
            }

            // Unlike the lookups around them, name and status are read with GetValString directly,
            // so a missing TS.StepName or Status raises a COMException to the caller.
            var parametersDictionary = new Dictionary<string, string>
            {
                { "name", result.GetValString("TS.StepName", 0) },
                { "status", result.GetValString("Status", 0) },
                { "measurement", reportValue },
                { "units", GetTestStandValueByKeyAsString(result, "Units") },
                { "nominalValue", GetTestStandValueByKeyAsString(result, "Limits.Nominal") },
                { "lowLimit", limitLow },
                { "highLimit", GetTestStandValueByKeyAsString(result, "Limits.High") },
                { "comparisonType", GetTestStandValueByKeyAsString(result, "Comp") }
            };

            additionalParameters.Add(parametersDictionary);

            return additionalParameters;
        }
    }
}
