using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using NationalInstruments.Skyline.TestMonitorClient.Api;
using NationalInstruments.Skyline.SkylineMessageLibrary.TagMessageObjects;
using NationalInstruments.Skyline.SkylineMessageLibrary.TestMonitorMessages;
using NationalInstruments.Skyline.SkylineMessageLibrary;
using System;
using System.Linq;

namespace NationalInstruments.Skyline.TestMonitorClient
{
    /// <summary>
    /// A manager class for socket status tags, responsible for top-level state changes and disposal.
    /// </summary>
    internal class SocketStatusManager : IDisposable
    {
        /// <summary>
        /// Stays null when the status-tag feature is disabled, so every use below sits behind that
        /// same option check.
        /// </summary>
        readonly TagIngestionAmqpApi _tagIngestion;

        private readonly string _socketStatusTagPath;
        private readonly Dictionary<string, string> _socketStatusTagProperties;
        private readonly List<string> _socketStatusTagKeywords;
        private StatusType _currentStatus;
        private bool _disposed;

        /// <summary>
        /// Constructor to create the SocketStatusManager object. This object does two things upon creation:
        /// 1) Marks stale System Socket Status tags as disabled
        /// 2) Creates a new tag for the incoming test socket.
        /// </summary>
        public SocketStatusManager(string resultId, ResultCreateRequest result, string hostname, StatusType initialStatus = StatusType.Running)
        {
            // Set before the feature check so CurrentStatus returns the initial status even when
            // no tag is ever created.
            _currentStatus = initialStatus;

            // With the feature off the constructor returns early, leaving the tag path,
            // properties, keywords and ingestion API all null.
            if (!GlobalPluginOptions.Instance.SystemStatusTagsFeatureEnabled)
            {
                return;
            }

            _tagIngestion = new TagIngestionAmqpApi();

            // TS has no concept of test socket index, so we do have to assume the first socket is index 0.
            if (result.Properties == null || !result.Properties.TryGetValue("nitmTestSocketIndex", out string testSocketIndex))
            {
                // A missing index, or no properties at all, maps to socket 0, giving a path such as
                // "SYS1.TestMonitor.0.Status".
                testSocketIndex = TestMonitorClientConstants.SingleThreadedPathSocketIndex;
            }

            // TS has no concept of max active test sockets, so we assume only one is active if the property is not set.
            string testSocketsCountPropertyValue = GetActiveTestSocketCount(result);

            // Build up tag path, properties, and keywords
            _socketStatusTagPath = BuildSocketStatusTagPath(result.SystemId, testSocketIndex);
            // Properties and keywords are built once here and sent again on every status change.
            _socketStatusTagProperties = BuildSocketStatusTagProperties(resultId, result, hostname);
            // The copied keywords always gain "nitmSocketStatus", which is how
            // MarkStaleTagsAsDisabled later finds these tags.
            _socketStatusTagKeywords = BuildSocketStatusTagKeywords(result);

            // Mark existing tags as Disabled for clean up.
            MarkStaleTagsAsDisabled(testSocketsCountPropertyValue);

            // Create tag and update with the current status
            CreateOrUpdateSocketStatusTag(_socketStatusTagPath, _currentStatus, _socketStatusTagProperties, _socketStatusTagKeywords);
        }

        /// <summary>
        /// Property for the current status of the test. Gets and sets current status of the test and then
        /// updates the socket status tag.
        /// </summary>
        public StatusType CurrentStatus
        {
            get
            {
                return _currentStatus;
            }
            set
            {
                _currentStatus = value;
                // Checked again on each set because the option is global and read at the time of
                // the change, not at construction.
                if (GlobalPluginOptions.Instance.SystemStatusTagsFeatureEnabled)
                {
                    // Every status change re-sends the create request before writing the value, so
                    // a tag removed from the server is recreated.
                    CreateOrUpdateSocketStatusTag(_socketStatusTagPath, _currentStatus, _socketStatusTagProperties, _socketStatusTagKeywords);
                }
            }
        }

        /// <summary>
        /// This gets the nitmTestSocketCount property from the ResultCreateRequest. If not specified, it will
        /// default to using only 1 test socket.
        /// </summary>
        private string GetActiveTestSocketCount(ResultCreateRequest result)
        {
            // Only a missing property falls back to "1"; a present but non-numeric value is
            // returned as is, and then nothing is disabled.
            if (result?.Properties != null && result.Properties.TryGetValue("nitmTestSocketCount", out string testSocketsCountPropertyValue))
            {
                return testSocketsCountPropertyValue;
            }

            // nitmTestSocketCount is optional, so it can default to 1.
            return TestMonitorClientConstants.SingleThreadedSocketCount;
        }

        /// <summary>
        /// The SocketStatusTag properties are the same as the result properties, but with additional fields.
        /// This method builds those properties using the result and appends them.
        /// </summary>
        /// <param name="resultId">The resultId of the result on SystemLink</param>
        /// <param name="result">The result from TestStand that is used to build the status tag properties off of.</param>
        /// <param name="hostname">The ComputerName tag property for the incoming TestStand result</param>
        private Dictionary<string, string> BuildSocketStatusTagProperties(string resultId, ResultCreateRequest result, string hostname)
        {
            // The result's properties are copied, so the added nitm fields never reach the
            // caller's dictionary.
            Dictionary<string, string> tagProperties = result.Properties != null
                ? new Dictionary<string, string>(result.Properties)
                : new Dictionary<string, string>();

            tagProperties["nitmProgramName"] = result.ProgramName;
            tagProperties["nitmOperator"] = result.Operator;
            tagProperties["nitmSerialNumber"] = result.SerialNumber;
            // An empty result id leaves out nitmResultId, so a value copied from the result's own
            // properties is kept.
            if (!string.IsNullOrEmpty(resultId))
            {
                tagProperties["nitmResultId"] = resultId;
            }

            tagProperties["nitmHostname"] = hostname;

            return tagProperties;
        }

        /// <summary>
        /// The socket status tag keywords are the same as the result keywords, but with one additional keyword
        /// signifying that it is a system socket status tag.
        /// </summary>
        /// <param name="result">The result from TestStand that is used to build the status tag keywords off of.</param>
        private List<string> BuildSocketStatusTagKeywords(ResultCreateRequest result)
        {
            List<string> tagKeywords = result.Keywords != null ? new List<string>(result.Keywords) : new List<string>();
            tagKeywords.Add("nitmSocketStatus");

            return tagKeywords;
        }

        /// <summary>
        /// Builds the Socket Status Tag Path in the form: SUT Alias.TestMonitor.<testSocketIndex>.Status
        /// </summary>
        /// <param name="systemId">The ID of the SUT</param>
        /// <param name="testSocketIndex">The index of the test socket in the system. Normally starts at 0.</param>
        /// <returns>A String containing the tag path</returns>
        private string BuildSocketStatusTagPath(string systemId, string testSocketIndex)
        {
            return $"{systemId}.TestMonitor.{testSocketIndex}.Status";
        }

        /// <summary>
        /// This method marks stale tags as disabled. A stale tag is defined by having the property nitmTestSocketIndex at or above the number of currently allowed active test sockets.
        /// This handles the nitmTestSocketCount issues surrounding going from say, 4 test sockets to 1 test socket over the course of two different runs on different sockets where
        /// the status tags might not exist anymore.
        /// </summary>
        /// <param name="activeTestSocketsPropertyValue">The value of the nitmTestSocketCount property for the given run.</param>
        private void MarkStaleTagsAsDisabled(string activeTestSocketsPropertyValue)
        {
            // Query for all status tags from the system
            List<Tag> tags = _tagIngestion.QueryTagsSynchronous(keywords: new List<string> { "nitmSocketStatus" });
            // A failed query skips the clean-up step, but the socket's own tag is still created
            // afterwards.
            if (tags == null)
            {
                return;
            }

            // In the list of tags, find all tags that are beyond the limit of socket indexes
            List<Update> updates = new List<Update>();
            foreach (Tag tag in tags)
            {
                // Tags with no index property count as socket 0, the same default the constructor
                // uses.
                if (tag.Properties == null || !tag.Properties.TryGetValue("nitmTestSocketIndex", out string testSocketIndex))
                {
                    testSocketIndex = TestMonitorClientConstants.SingleThreadedPathSocketIndex;
                }

                // The count does not change inside the loop; if it is not an integer, no tag is
                // disabled.
                if (int.TryParse(activeTestSocketsPropertyValue, out int activeTestSockets))
                {
                    if (int.TryParse(testSocketIndex, out int testSocketIndexInt))
                    {
                        // Indexes run from zero, so with a count of 2, sockets 0 and 1 stay active
                        // and 2 and above are disabled. The current socket can be disabled too
                        // when its index is at or above the count, but the status update that
                        // follows overwrites it.
                        if (testSocketIndexInt >= activeTestSockets)
                        {
                            updates.Add(new Update
                            {
                                Path = tag.Path,
                                Updates = new List<TimestampedValue>
                                {
                                    new TimestampedValue
                                    {
                                        // Each stale tag receives the string "Disabled" in place
                                        // of a StatusType name.
                                        Timestamp = DateTime.UtcNow,
                                        Value = new TypedValue
                                        {
                                            String = "Disabled"
                                        }
                                    }
                                }
                            });
                        }
                    }
                }
            }

            // Update the list of "stale" tags to be disabled
            _tagIngestion.UpdateTags(updates);
        }

        /// <summary>
        /// This method creates a SystemLink tag if it doesn't exist already, now or at some point in the past, and sets the properties and keywords configured above.
        /// This method also then updates the tag with the new status. The `nitmSocketStatus` keywords are used to help disable job-based tags for the next test.
        /// </summary>
        /// <param name="path">The tag path for the system status tag.</param>
        /// <param name="newStatus">The current status of the run to be set by default on tag creation.</param>
        /// <param name="tagProperties">The dictionary of tag properties to add to a new tag at creation (i.e. result properties)</param>
        /// <param name="tagKeywords">The list of tag keywords to add to a new tag at creation (i.e. result keywords)</param>
        private void CreateOrUpdateSocketStatusTag(string path, StatusType newStatus, Dictionary<string, string> tagProperties, List<string> tagKeywords)
        {
            // In case the caller passes a null reference, we initialize with an empty dictionary or a list
            tagProperties = tagProperties ?? new Dictionary<string, string>();
            // Null properties or keywords become empty collections, so the Tag message always
            // carries both.
            tagKeywords = tagKeywords ?? new List<string>();

            // Construct tag creation message to repeatedly request
            Tag tag = new Tag()
            {
                CollectAggregates = true,
                Properties = tagProperties,
                Keywords = tagKeywords,
                Path = path,
                Type = DataType.STRING,
                RetentionType = RetentionType.UNTIL_WRITER_DISABLED
            };

            // Create or set the tag as existing, whichever is necessary to update it with a value
            _tagIngestion.CreateTag(tag);

            // Update the last tag with a value
            TimestampedValue tsv = new TimestampedValue()
            {
                Timestamp = System.DateTime.UtcNow,
                Value = new TypedValue()
                {
                    String = newStatus.ToString()
                }
            };
            // The value is written as the enum name, for example "Running".
            Update upTagValue = new Update
            {
                Path = path,
                Updates = new List<TimestampedValue>() { tsv }
            };
            // Sent after CreateTag so the path exists before its value is written.
            _tagIngestion.UpdateTags(new List<Update>() { upTagValue });
        }

        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed",
            MessageId = "_tagIngestion",
            Justification = "CA bug, it is being disposed")]
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Repeated Dispose calls do nothing; _tagIngestion can be null when the feature
                // was disabled.
                if (!_disposed)
                {
                    // See http://msdn.microsoft.com/en-us/library/ms244737.aspx
                    _tagIngestion?.Dispose();
                    _disposed = true;
                }
            }
        }
    }
}
