/*
 * Turns a TestStand result property object into a StepData that holds report text and parameter
 * dictionaries. Build tries the multiple-measurement builder first and switches to the
 * single-entry builder whenever a COMException escapes it. Both builders share the
 * string-or-number lookup defined here.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using NationalInstruments.Skyline.SkylineMessageLibrary.TestMonitorMessages;
using NationalInstruments.TestStand.Interop.API;

namespace NationalInstruments.Skyline.TestMonitorClient
{
    /// <summary>
    /// Utility for creating the report data object
    /// </summary>
    internal abstract class StepDataBuilder
    {
        public static StepData Build(PropertyObject result)
        {
            try
            {
                return new MultipleReportEntryDataBuilder().BuildStepData(result);
            }
            catch (COMException)
            {
                // A COMException from the single-entry builder is not caught and reaches the
                // caller.
                return new SingleReportEntryDataBuilder().BuildStepData(result);
            }
        }

        protected abstract List<Dictionary<string, string>> BuildParameters(PropertyObject result);

        protected StepData BuildStepData(PropertyObject result)
        {
            // Text is read before parameters, so a COMException while building parameters discards
            // the text along with the whole step.
            return new StepData()
            {
                Text = GetReportText(result),
                Parameters = BuildParameters(result)
            };
        }

        protected string GetTestStandValueByKeyAsString(PropertyObject propertyObject, string lookupString)
        {
            try
            {
                // Strings are tried first, then numbers, which are converted with double.ToString
                // and so follow the current culture; null means neither read worked.
                return propertyObject.GetValString(lookupString, 0);
            }
            catch (COMException)
            {
                try
                {
                    return propertyObject.GetValNumber(lookupString, 0).ToString();
                }
                catch (COMException)
                {
                    return null;
                }
            }
        }

        private string GetReportText(PropertyObject result)
        {
            var s = GetTestStandValueByKeyAsString(result, "ReportText");
            if (string.IsNullOrEmpty(s))
                s = null; // don't send blanks
            return s;
        }
    }
}
