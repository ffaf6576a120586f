/*
 * Builds step parameters for a result that holds a Measurement array, appending one dictionary per
 * measurement after the additional-results dictionary from the base class.
 */
using System.Collections.Generic;
using NationalInstruments.TestStand.Interop.API;

namespace NationalInstruments.Skyline.TestMonitorClient
{
    internal class MultipleReportEntryDataBuilder : ReportEntryDataBuilder
    {
        protected override List<Dictionary<string, string>> BuildParameters(PropertyObject result)
        {
            var additionalParameters = base.BuildParameters(result);

            List<Dictionary<string, string>> measurementParameters = new List<Dictionary<string, string>>();
            // A COMException from this lookup is not caught here; it reaches
            // StepDataBuilder.Build, which then builds the step with the single-entry builder
            // instead.
            PropertyObject measurementPO = result.GetPropertyObject("Measurement", 0);
            int numMeasurements = measurementPO.GetNumElements();
            for (int i = 0; i < numMeasurements; ++i)
            {
                var measure = measurementPO.GetPropertyObjectByOffset(i, 0);
                measurementParameters.Add(BuildParameterFromMeasurement(measure));
            }

            additionalParameters.AddRange(measurementParameters);

            return additionalParameters;
        }

        /// <summary>
        /// Maps one measurement element to the same keys the single-entry builder uses, with the
        /// element's own name as the name; any value that cannot be read as a string or a number
        /// becomes null.
        /// </summary>
        private Dictionary<string, string> BuildParameterFromMeasurement(PropertyObject measurement)
        {
            string limitLow = GetTestStandValueByKeyAsString(measurement, "Limits.Low");
            // An empty or unreadable low limit falls back to Limits.String, so steps with a string
            // limit still fill lowLimit.
            if (string.IsNullOrEmpty(limitLow))
            {
                limitLow = GetTestStandValueByKeyAsString(measurement, "Limits.String");
            }

            return new Dictionary<string, string>
            {
                { "name", measurement.Name },
                { "status", measurement.GetValString("Status", 0) },
                { "measurement", GetTestStandValueByKeyAsString(measurement,"Data") },
                { "units", GetTestStandValueByKeyAsString(measurement, "Units") },
                { "nominalValue", GetTestStandValueByKeyAsString(measurement,"Limits.Nominal") },
                { "lowLimit", limitLow },
                { "highLimit", GetTestStandValueByKeyAsString(measurement, "Limits.High") },
                { "comparisonType", GetTestStandValueByKeyAsString(measurement, "Comp") }
            };
        }
    }
}
