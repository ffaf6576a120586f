/*
 * Checks that WeaklyOrderedTestMonitorApi holds back each step creation until its parent has been
 * created, and each update until its step has been created, and then forwards them in dependency
 * order. An update for a step it is not holding passes through at once.
 */
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.SkylineMessageLibrary.TestMonitorMessages;
using NationalInstruments.Skyline.TestMonitorClient.Api;
using Xunit;

namespace TestMonitorClient.Tests
{
    public class WeaklyOrderedTestMonitorApiTests
    {
        /// <summary>
        /// Records what reaches the wrapped monitor, in order.
        /// </summary>
        private class RecordingMonitor : ITestMonitor
        {
            /// <summary>
            /// Each forwarded step is recorded as "create id" or "update id", in the order it
            /// arrives.
            /// </summary>
            public readonly List<string> Calls = new List<string>();

            public Error CreateTestResult(ResultCreateRequest request, out ResultResponse createdResult)
            {
                // Result calls are not used by the API under test, so they return null.
                createdResult = null;
                return null;
            }

            public void UpdateTestResult(ResultUpdateRequest request) { }

            public void UpdateTestResults(List<ResultUpdateRequest> requests) { }

            public void CreateTestSteps(List<StepCreateRequest> requests) => Calls.AddRange(requests.Select(r => "create " + r.StepId));

            public void UpdateTestSteps(List<StepUpdateRequest> requests) => Calls.AddRange(requests.Select(r => "update " + r.StepId));

            public void SendCompletionEmail(string resultId, List<string> toAddresses, string templateName, string templateId, string addressGroupId) { }

            public void LogError(string errorMessage) { }

            public void Dispose() { }
        }

        [Fact]
        public void ChildAndGrandchildWaitForTheirParentThenFollowItWithTheirUpdates()
        {
            var monitor = new RecordingMonitor();
            var api = new WeaklyOrderedTestMonitorApi(monitor);

            api.CreateTestSteps(new List<StepCreateRequest> { new StepCreateRequest { StepId = "3", ParentId = "2" } });
            api.UpdateTestSteps(new List<StepUpdateRequest> { new StepUpdateRequest { StepId = "3" }, new StepUpdateRequest { StepId = "9" } });
            api.CreateTestSteps(new List<StepCreateRequest> { new StepCreateRequest { StepId = "2", ParentId = "1" } });
            // Step 2 waits on step 1, step 3 waits on step 2, and update 3 waits on step 3; only
            // update 9 gets through.
            Assert.Equal(new[] { "update 9" }, monitor.Calls);

            // Creating step 1, which has no parent, releases step 2, then step 3, then update 3.
            api.CreateTestSteps(new List<StepCreateRequest> { new StepCreateRequest { StepId = "1" } });

            Assert.Equal(new[] { "update 9", "create 1", "create 2", "create 3", "update 3" }, monitor.Calls);
        }
    }
}
