/*
 * Checks the email notification endpoint through harness runs. SendEmail steps queue mails that go
 * out at once or when the run ends with a matching outcome. The template and address group queries
 * write their results into the context's Locals, which the tests read back from the harness's
 * printed output.
 */
using System.Linq;
using NationalInstruments.Skyline.TestMonitorClient.Steps;
using Newtonsoft.Json.Linq;
using Xunit;
using static TestMonitorClient.Tests.Harness;

namespace TestMonitorClient.Tests
{
    public class EmailTests
    {
        private static readonly string Endpoint = typeof(EmailNotificationControlEndpoint).FullName;

        /// <summary>
        /// Builds a step that calls SendEmail for one address. Only the flags passed as true decide
        /// when the mail is sent, and the template and group ids are fixed so the tests can check
        /// that they reach the server.
        /// </summary>
        private static JObject SendEmail(int id, string address, bool now = false, bool onPassed = false, bool onFailed = false) =>
            Step(id, 1, "Done", call: Call(Endpoint, "SendEmail", new
            {
                socketThread = 0, address, sendImmediately = now, sendOnPassed = onPassed, sendOnTerminated = false, sendOnFailed = onFailed, sendOnErrored = false,
                templateId = "tpl-1", addressGroupId = "grp-1"
            }));

        /// <summary>
        /// Parses the JSON after the "Locals: " prefix on the one output line that has it; Single
        /// fails if the harness printed no such line or several.
        /// </summary>
        private static JObject Locals(Harness harness) =>
            JObject.Parse(harness.Output.Split('\n').Single(line => line.StartsWith("Locals: ")).Substring("Locals: ".Length));

        [Fact]
        public void RunSendsTheAtOnceEmailAndThoseForItsOutcomeOnly()
        {
            using (var harness = new Harness())
            {
                harness.Run(null,
                    SendEmail(2, "start@example.com", now: true),
                    SendEmail(3, "pass@example.com", onPassed: true),
                    SendEmail(4, "fail@example.com", onFailed: true),
                    Step(1, 0, "Passed"));

                var emails = harness.Server.Emails;
                Assert.Equal(new[] { "start@example.com", "pass@example.com" }, emails.Select(e => e.ToAddresses.Single()));
                // Only the mail sent at once carries a template name; the mail sent for the
                // outcome has none.
                Assert.Equal("TestStand Sequence Started Email Template", emails[0].TemplateName);
                Assert.Null(emails[1].TemplateName);
                // Every mail is tied to the run's single result and keeps the template id and
                // group id given to its step.
                Assert.All(emails, e => Assert.Equal((harness.Server.Results.Single().Id, "tpl-1", "grp-1"), (e.ResultId, e.TemplateId, e.AddressGroupId)));
            }
        }

        [Fact]
        public void EmailWaitingForAnEarlierRunIsDroppedWhenTheSocketsReporterRegistersAgain()
        {
            using (var harness = new Harness())
            {
                // The first run stops in Running, so its onPassed mail is still waiting; the
                // second run ends Passed and must not release it.
                harness.Run(null, SendEmail(2, "pass@example.com", onPassed: true), Step(1, 0, "Running"));
                harness.Run(null, Step(1, 0, "Passed"));

                Assert.Empty(harness.Server.Emails);
            }
        }

        [Fact]
        public void TemplatesAndGroupsAreWrittenIntoTheContextAtTheLocation()
        {
            var seed = JObject.Parse(@"{
                ""templates"": [ { ""Id"": ""tpl-1"", ""Name"": ""Run Finished"", ""Description"": ""At the end"" } ],
                ""addressGroups"": [ { ""Id"": ""grp-1"", ""Name"": ""Leads"", ""ToAddresses"": [ ""a@example.com"", ""b@example.com"" ], ""CcAddresses"": [ ""c@example.com"" ] } ] }");
            using (var harness = new Harness(seed))
            {
                harness.Run(null,
                    Step(2, 1, "Done", call: Call(Endpoint, "GetTemplateInfo", new { socketThread = 0, location = "Locals.Templates" })),
                    Step(3, 1, "Done", call: Call(Endpoint, "GetAddressGroupInfo", new { socketThread = 0, location = "Locals.Groups" })),
                    Step(1, 0, "Passed"));

                JObject locals = Locals(harness);
                Assert.Equal("Run Finished", (string)locals["Templates"][0]["Name"]);
                Assert.Equal("At the end", (string)locals["Templates"][0]["Description"]);
                JToken group = locals["Groups"].Single();
                Assert.Equal(new[] { "a@example.com", "b@example.com" }, group["ToAddresses"].Values<string>());
                Assert.Equal(new[] { "c@example.com" }, group["CcAddresses"].Values<string>());
                // The seed has no Bcc list, yet the group is written with an empty BccAddresses
                // array.
                Assert.Empty(group["BccAddresses"]);
            }
        }

        [Fact]
        public void FailedQueryLeavesTheContextUntouched()
        {
            using (var harness = new Harness())
            {
                // Without a seed the template query fails; the preset string shows whether the
                // location was overwritten.
                harness.Run(JObject.Parse(@"{ ""locals"": { ""Templates"": ""before"" } }"),
                    Step(2, 1, "Done", call: Call(Endpoint, "GetTemplateInfo", new { socketThread = 0, location = "Locals.Templates" })),
                    Step(1, 0, "Passed"));

                Assert.Equal("before", (string)Locals(harness)["Templates"]);
            }
        }
    }
}
