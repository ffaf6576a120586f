/*
 * Sends test-run emails through a socket's reporter and serves lists of email templates and
 * address groups to TestStand. SendEmail can send one email at once, and it can also store a
 * delayed Email record under the socket. SendDelayedEmails later compares each stored record's
 * flags with the run's final status, sends the ones that match, and then drops the socket's list.
 * A registration change for a socket in ReporterRegistry discards that socket's pending records
 * without sending them. GetTemplateInfo and GetAddressGroupInfo query the SMTP API through the
 * reporter and copy the results into TestStand property-object arrays.
 */
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.Skyline.SkylineMessageLibrary.SmtpMessages;
using NationalInstruments.Skyline.SkylineMessageLibrary.TestMonitorMessages;
using NationalInstruments.Skyline.SkylineUtilities;
using NationalInstruments.Skyline.TestMonitorClient.Api;
using NationalInstruments.TestStand.Interop.API;
using PropertyObject = NationalInstruments.TestStand.Interop.API.PropertyObject;

namespace NationalInstruments.Skyline.TestMonitorClient.Steps
{
    public class EmailNotificationControlEndpoint : AdapterVisibleEndpoint<EmailNotificationControlEndpoint>
    {
        /// <summary>
        /// Keyed by socket (the socketThread value); each list holds every delayed email registered
        /// for that socket's current run, in registration order. Locked on each use, as parallel
        /// sockets share this endpoint.
        /// </summary>
        private Dictionary<int, List<Email>> _delayedEmailRegistry;

        /// <summary>
        /// Used as the template name only for immediate sends; delayed sends pass null in that
        /// position.
        /// </summary>
        private const string SequenceStartedTemplateName = "TestStand Sequence Started Email Template";

        /// <summary>
        /// The TestStand COM setters take options as an int, so the enum flag is cast once here.
        /// </summary>
        private const int InsertIfMissing = (int)PropertyOptions.PropOption_InsertIfMissing;

        public EmailNotificationControlEndpoint()
        {
            _delayedEmailRegistry = new Dictionary<int, List<Email>>();
            // Subscribing here means any registration change on a socket clears that socket's
            // pending delayed emails.
            ReporterRegistry.Instance.OnRegistrationChanged += OnReporterRegistrationChanged;
        }

        public static EmailNotificationControlEndpoint Instance
        {
            get { return InstanceInitializer.Value; }
        }

        public void SendEmail(int socketThread,
                              string address,
                              bool sendImmediately,
                              bool sendOnPassed,
                              bool sendOnTerminated,
                              bool sendOnFailed,
                              bool sendOnErrored,
                              string templateId,
                              string addressGroupId)
        {
            // If the socket has no reporter, the call does nothing: no immediate send and no
            // registration.
            var reporter = ReporterRegistry.Instance.GetSocketReporter(socketThread);

            if (reporter != null)
            {
                if (sendImmediately)
                {
                    // The immediate send and the delayed registration are independent, so one call
                    // can do both.
                    reporter.TestMonitor.SendCompletionEmail(reporter.GetCurrentResultId(), new List<string> { address }, SequenceStartedTemplateName, templateId, addressGroupId);
                }

                var options = ConstructOptionsEnum(sendOnPassed, sendOnTerminated, sendOnFailed, sendOnErrored);
                // With every outcome flag false the options are None and nothing is stored, so no
                // delayed email is queued.
                if (options != DelayedEmailOptions.None)
                {
                    // The result ID is captured now and stored in the record, so the delayed email
                    // refers to this run's result.
                    RegisterForDelayedEmail(socketThread, reporter.GetCurrentResultId(), address, templateId, addressGroupId, options);
                }
            }
        }

        public PropertyObject GetTemplateInfo(int socketThread, string location, SequenceContext context)
        {
            var reporter = ReporterRegistry.Instance.GetSocketReporter(socketThread);
            // Starts as an empty array. The early returns below hand it back without writing
            // anything at location, so the sequence variable is left unchanged.
            var results = context.Engine.NewPropertyObject(PropertyValueTypes.PropValType_Number, true, string.Empty, 0);
            if (reporter == null)
            {
                return results;
            }

            var api = new SmtpAmqpApi(reporter);
            ResultTuple<List<SmtpTemplateListItem>> queryResponse = api.GetTemplateListItems();
            if (queryResponse == null || queryResponse.HasError)
            {
                return results;
            }

            // Templates land at offsets 0, 1, 2… in the order the API returns them; with three
            // templates the array ends with three elements.
            int index = 0;
            foreach (var template in queryResponse.Result)
            {
                var item = context.Engine.NewPropertyObject(PropertyValueTypes.PropValType_Number, false, string.Empty, 0);
                item.SetValString("Id", InsertIfMissing, template.Id);
                item.SetValString("Name", InsertIfMissing, template.Name);
                item.SetValString("Description", InsertIfMissing, template.Description);
                results.SetPropertyObjectByOffset(index, InsertIfMissing, item);
                index++;
            }

            // context as PropertyObject is a dynamic cast necessary to set the object through COM.
            // Setting directly generates a Cast Invalid error
            ((PropertyObject)context).SetPropertyObject(location, InsertIfMissing, results);
            return results;
        }

        public PropertyObject GetAddressGroupInfo(int socketThread, string location, SequenceContext context)
        {
            var reporter = ReporterRegistry.Instance.GetSocketReporter(socketThread);
            var results = context.Engine.NewPropertyObject(PropertyValueTypes.PropValType_Number, true, string.Empty, 0);
            if (reporter == null)
            {
                return results;
            }

            var api = new SmtpAmqpApi(reporter);
            ResultTuple<List<SmtpAddressGroupEntry>> queryResponse = api.GetAddressGroups();
            if (queryResponse == null || queryResponse.HasError)
            {
                return results;
            }

            // Pairing each group with its index gives the same 0-based offsets as the counter in
            // GetTemplateInfo.
            foreach (var entry in queryResponse.Result.Select((item, index) => new { index, item }))
            {
                var addressGroup = context.Engine.NewPropertyObject(PropertyValueTypes.PropValType_Number, false, string.Empty, 0);
                addressGroup.SetValString("Id", InsertIfMissing, entry.item.Id);
                addressGroup.SetValString("Name", InsertIfMissing, entry.item.Name);
                // Each address list becomes its own string array, and a null list becomes an empty
                // one.
                var toItems = ConvertToPropertyObject(entry.item.ToAddresses, context.Engine);
                addressGroup.SetPropertyObject("ToAddresses", InsertIfMissing, toItems);
                var ccItems = ConvertToPropertyObject(entry.item.CcAddresses, context.Engine);
                addressGroup.SetPropertyObject("CcAddresses", InsertIfMissing, ccItems);
                var bccItems = ConvertToPropertyObject(entry.item.BccAddresses, context.Engine);
                addressGroup.SetPropertyObject("BccAddresses", InsertIfMissing, bccItems);
                results.SetPropertyObjectByOffset(entry.index, InsertIfMissing, addressGroup);
            }

            // context as PropertyObject is a dynamic cast necessary to set the object through COM.
            // Setting directly generates a Cast Invalid error
            ((PropertyObject)context).SetPropertyObject(location, InsertIfMissing, results);
            return results;
        }

        public void SendDelayedEmails(int socket, StatusType comparisonStatus)
        {
            // The lock is held for the whole pass, including the sends, so no registration or
            // clear for any socket can interleave.
            lock (_delayedEmailRegistry)
            {
                if (_delayedEmailRegistry.ContainsKey(socket))
                {
                    var emailsAwaitingSend = _delayedEmailRegistry[socket];
                    // A socket whose list is null or has no matches still has its entry removed
                    // below, so each run's emails are evaluated at most once.
                    if (emailsAwaitingSend != null)
                    {
                        foreach (var emailEntry in emailsAwaitingSend)
                        {
                            SendDelayedEmail(socket, comparisonStatus, emailEntry);
                        }
                    }

                    _delayedEmailRegistry.Remove(socket);
                }
            }
        }

        private void SendDelayedEmail(int socket, StatusType comparisonStatus, Email email)
        {
            // The reporter is looked up again for each email, so if the socket no longer has one,
            // that email is silently dropped.
            var reporter = ReporterRegistry.Instance.GetSocketReporter(socket);
            if (reporter == null)
            {
                return;
            }

            // Example: a record with SendOnFailed|SendOnErrored is sent for Failed or Error but
            // skipped for Passed. Any status other than these four cases sends nothing, and the
            // record is still discarded by the caller.
            switch (comparisonStatus)
            {
                case StatusType.Passed:
                    if (email.Options.HasFlag(DelayedEmailOptions.SendOnPassed))
                    {
                        reporter.TestMonitor.SendCompletionEmail(email.ResultId, new List<string> { email.Address }, null, email.TemplateId, email.AddressGroupId);
                    }

                    break;
                case StatusType.Terminated:
                    if (email.Options.HasFlag(DelayedEmailOptions.SendOnTerminated))
                    {
                        reporter.TestMonitor.SendCompletionEmail(email.ResultId, new List<string> { email.Address }, null, email.TemplateId, email.AddressGroupId);
                    }

                    break;
                case StatusType.Failed:
                    if (email.Options.HasFlag(DelayedEmailOptions.SendOnFailed))
                    {
                        reporter.TestMonitor.SendCompletionEmail(email.ResultId, new List<string> { email.Address }, null, email.TemplateId, email.AddressGroupId);
                    }

                    break;
                case StatusType.Error:
                    if (email.Options.HasFlag(DelayedEmailOptions.SendOnErrored))
                    {
                        reporter.TestMonitor.SendCompletionEmail(email.ResultId, new List<string> { email.Address }, null, email.TemplateId, email.AddressGroupId);
                    }

                    break;
            }
        }

        private void OnReporterRegistrationChanged(int socket)
        {
            lock (_delayedEmailRegistry)
            {
                // Removing a key that is not present does nothing, so this is harmless for sockets
                // that have no pending emails.
                _delayedEmailRegistry.Remove(socket);
            }
        }

        private void RegisterForDelayedEmail(int socket, string resultId, string address, string templateId, string addressGroupId, DelayedEmailOptions delayedEmailOptions)
        {
            lock (_delayedEmailRegistry)
            {
                // The list is created on a socket's first registration. Duplicate entries are
                // kept, so registering the same address twice sends two emails.
                if (!_delayedEmailRegistry.ContainsKey(socket))
                {
                    _delayedEmailRegistry[socket] = new List<Email>();
                }

                _delayedEmailRegistry[socket].Add(new Email { ResultId = resultId,
                    Address = address,
                    TemplateId = templateId,
                    AddressGroupId = addressGroupId,
                    Options = delayedEmailOptions,
                });
            }
        }

        /// <summary>
        /// Each true flag ORs in its bit. For example, passed=true and failed=true give
        /// SendOnPassed|SendOnFailed, and all false gives None.
        /// </summary>
        private DelayedEmailOptions ConstructOptionsEnum(bool sendOnPassed, bool sendOnTerminated, bool sendOnFailed, bool sendOnErrored)
        {
            var enumResult = DelayedEmailOptions.None;
            if (sendOnPassed)
            {
                enumResult |= DelayedEmailOptions.SendOnPassed;
            }

            if (sendOnTerminated)
            {
                enumResult |= DelayedEmailOptions.SendOnTerminated;
            }

            if (sendOnFailed)
            {
                enumResult |= DelayedEmailOptions.SendOnFailed;
            }

            if (sendOnErrored)
            {
                enumResult |= DelayedEmailOptions.SendOnErrored;
            }

            return enumResult;
        }

        private PropertyObject ConvertToPropertyObject(List<string> list, IEngine engine)
        {
            var propertyObject = engine.NewPropertyObject(PropertyValueTypes.PropValType_String, true, string.Empty, 0);
            int index = 0;
            // A null list is treated as empty, so the result is an empty string array rather than
            // an error.
            foreach (string listElement in list ?? Enumerable.Empty<string>())
            {
                propertyObject.SetValStringByOffset(index, InsertIfMissing, listElement);
                index++;
            }

            return propertyObject;
        }
    }
}
