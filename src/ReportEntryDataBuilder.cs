/*
 * Base class for the report-entry builders. It collects the result's AdditionalResults into one
 * name-to-value dictionary, placed first in the parameter list, which subclasses then extend.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using NationalInstruments.TestStand.Interop.API;

namespace NationalInstruments.Skyline.TestMonitorClient
{
    internal abstract class ReportEntryDataBuilder : StepDataBuilder
    {
        protected override List<Dictionary<string, string>> BuildParameters(PropertyObject result)
        {
            var parameterDictEntries = new List<Dictionary<string, string>>();

            try
            {
                var additionalResultsDictionary = new Dictionary<string, string>();
                PropertyObject additionalResults = result.GetPropertyObject("AdditionalResults", 0);
                int numChildren = additionalResults.GetNumElements();
                for (int i = 0; i < numChildren; i++)
                {
                    var child = additionalResults.GetPropertyObjectByOffset(i, 0);
                    // An empty lookup string reads the child's own value; a later child with the
                    // same name overwrites the earlier one.
                    additionalResultsDictionary[child.Name] = GetTestStandValueByKeyAsString(child, string.Empty);
                }

                // The dictionary is added only after the loop finishes, so a COMException at any
                // point leaves the list empty rather than partly filled.
                parameterDictEntries.Add(additionalResultsDictionary);
            }
            catch (COMException) { } // No additional results found, return default parameters

            return parameterDictEntries;
        }
    }
}
