// Stand-in for the test-data server the plug-in reports to: plain, in memory, doing the work each
// message asks for. It holds results and steps, status tags, the email templates and address groups
// and the assets and systems the host seeds, the emails it is asked to send, and files (sent in
// packets, or made as the system software report and the assets report from what it holds).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using NationalInstruments.Skyline.FileIngestion.FileIngestionMessages;
using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.MessageBus.Errors;
using NationalInstruments.Skyline.SkylineMessageLibrary.AssetPerformanceManagementMessages;
using NationalInstruments.Skyline.SkylineMessageLibrary.SmtpMessages;
using NationalInstruments.Skyline.SkylineMessageLibrary.TagInfoMessages;
using NationalInstruments.Skyline.SkylineMessageLibrary.TagIngestionMessages;
using NationalInstruments.Skyline.SkylineMessageLibrary.TagMessageObjects;
using NationalInstruments.Skyline.SkylineMessageLibrary.TestMonitorMessages;
using NationalInstruments.SystemsManagement.SystemsManagementMessages;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Stubs.Server
{
    public class StoredTag
    {
        public Tag Tag { get; set; }

        public TimestampedValue Value { get; set; }
    }

    public class StoredFile
    {
        internal readonly SortedDictionary<int, byte[]> Packets = new SortedDictionary<int, byte[]>();

        public string Id { get; set; }

        public Dictionary<string, string> Properties { get; set; }

        public byte[] Data { get; set; }

        public bool Complete => Data != null;
    }

    public class TestDataServer : IDisposable
    {
        private static readonly ErrorCode NotFound = ErrorCode.Register("TestDataServer", "NotFound", "The item was not found.");
        private static readonly ErrorCode AlreadyExists = ErrorCode.Register("TestDataServer", "AlreadyExists", "The item already exists.");
        private static readonly ErrorCode NotConfigured = ErrorCode.Register("TestDataServer", "NotConfigured", "The service is not configured.");
        private static readonly ErrorCode Incomplete = ErrorCode.Register("TestDataServer", "Incomplete", "Packets of the file are missing.");
        private static readonly ErrorCode UnknownMessage = ErrorCode.Register("TestDataServer", "UnknownMessage", "The server does not handle this message.");

        private readonly object _lock = new object();
        private readonly List<ResultResponse> _results = new List<ResultResponse>();
        private readonly List<StepCreateRequest> _steps = new List<StepCreateRequest>();
        private readonly List<StoredTag> _tags = new List<StoredTag>();
        private readonly List<TestMonitorSendResultEmailRoutedMessage> _emails = new List<TestMonitorSendResultEmailRoutedMessage>();
        private readonly List<StoredFile> _files = new List<StoredFile>();
        private readonly List<SmtpTemplateListItem> _templates;
        private readonly List<SmtpAddressGroupEntry> _addressGroups;
        private readonly JArray _systems;
        private readonly JArray _assets;
        private string _host;
        private int _port;

        /// <summary>
        /// Seed: "templates" and "addressGroups" (SMTP is not configured without them), "systems"
        /// (each with an "Id"), "assets", and "tags" left by earlier runs (Tag fields and a "Value").
        /// </summary>
        public TestDataServer(JObject seed = null)
        {
            seed = seed ?? new JObject();
            _templates = seed["templates"]?.ToObject<List<SmtpTemplateListItem>>();
            _addressGroups = seed["addressGroups"]?.ToObject<List<SmtpAddressGroupEntry>>();
            _systems = seed["systems"] as JArray ?? new JArray();
            _assets = seed["assets"] as JArray ?? new JArray();
            foreach (JToken tag in seed["tags"] ?? new JArray())
            {
                _tags.Add(new StoredTag
                {
                    Tag = tag.ToObject<Tag>(),
                    Value = new TimestampedValue { Timestamp = DateTime.UtcNow, Value = new TypedValue { String = (string)tag["Value"] } }
                });
            }
        }

        public List<ResultResponse> Results => Read(() => _results.Select(Copy).ToList());

        public List<StepCreateRequest> Steps => Read(() => _steps.Select(Copy).ToList());

        public List<StoredTag> Tags => Read(() => _tags.Select(Copy).ToList());

        public List<TestMonitorSendResultEmailRoutedMessage> Emails => Read(() => _emails.Select(Copy).ToList());

        /// <summary>
        /// The files whose last packet has arrived.
        /// </summary>
        public List<StoredFile> Files => Read(() => _files.Where(f => f.Complete).Select(f => new StoredFile { Id = f.Id, Properties = new Dictionary<string, string>(f.Properties), Data = f.Data }).ToList());

        public TestDataServer Start(string host, int port)
        {
            _host = host;
            _port = port;
            MessageBroker.Listen(host, port, Handle);
            return this;
        }

        public void Dispose()
        {
            if (_host != null)
            {
                MessageBroker.Stop(_host, _port);
            }
        }

        private ResponseMessage Handle(Message message, List<RoutedMessage> published)
        {
            lock (_lock)
            {
                switch (message)
                {
                    case TestMonitorCreateTestResultsRequest request:
                        return new TestMonitorCreateTestResultsResponse { Results = request.Results.Select(CreateResult).ToList() };
                    case TestMonitorUpdateTestResultsRequest request:
                        return WithErrors(new TestMonitorUpdateTestResultsResponse(), request.Results.Select(r => UpdateResult(r, request.Replace)), (response, errors) => response.Errors = errors);
                    case TestMonitorCreateTestStepsRequest request:
                        return WithErrors(new TestMonitorCreateTestStepsResponse(), request.Steps.Select(CreateStep), (response, errors) => response.Errors = errors);
                    case TestMonitorUpdateTestStepsRequest request:
                        return WithErrors(new TestMonitorUpdateTestStepsResponse(), request.Steps.Select(UpdateStep), (response, errors) => response.Errors = errors);
                    case TestMonitorSendResultEmailRoutedMessage email:
                        _emails.Add(email);
                        return null;
                    case TagInfoCreateTagRoutedMessage create:
                        CreateTag(create.Tag);
                        return null;
                    case TagUpdateValuesRoutedMessage update:
                        UpdateTags(update.Updates);
                        return null;
                    case TagInfoQueryTagsRequest query:
                        return new TagInfoQueryTagsResponse { Tags = QueryTags(query) };
                    case SmtpGetTemplateListItemsRequest _:
                        return _templates == null
                            ? new SmtpGetTemplateListItemsResponse { Error = new Error(NotConfigured, "No email templates are configured.") }
                            : new SmtpGetTemplateListItemsResponse { Templates = _templates.Select(Copy).ToList() };
                    case SmtpGetAddressGroupsRequest _:
                        return _addressGroups == null
                            ? new SmtpGetAddressGroupsResponse { Error = new Error(NotConfigured, "No address groups are configured.") }
                            : new SmtpGetAddressGroupsResponse { AddressGroups = _addressGroups.Select(Copy).ToList() };
                    case FileSendRequest send:
                        var file = new StoredFile { Id = Guid.NewGuid().ToString("N"), Properties = send.Properties ?? new Dictionary<string, string>() };
                        _files.Add(file);
                        return new FileSendResponse { Id = file.Id };
                    case FilePacketRoutedMessage packet:
                        return ReceivePacket(packet, published);
                    case FileUpdateMetadataRequest update:
                        return UpdateFileProperties(update);
                    case SystemsManagementPutSystemsSoftwareReportRequest request:
                        return MakeSoftwareReport(request);
                    case AssetPerformanceManagementQueryAssetsForFileIngestionRequest request:
                        return MakeAssetsReport(request);
                    case RequestMessage _:
                        return new ResponseMessage { Error = new Error(UnknownMessage, message.GetType().Name) };
                    default:
                        return null;
                }
            }
        }

        private ResultResponse CreateResult(ResultCreateRequest request)
        {
            var result = JsonConvert.DeserializeObject<ResultResponse>(JsonConvert.SerializeObject(request));
            result.Id = Guid.NewGuid().ToString();
            result.StartedAt = DateTime.UtcNow;
            result.Keywords = result.Keywords ?? new List<string>();
            result.Properties = result.Properties ?? new Dictionary<string, string>();
            result.FileIds = result.FileIds ?? new List<string>();
            _results.Add(result);
            return Copy(result);
        }

        /// <summary>
        /// Unless replace is set, keywords and file ids are added to the result's and properties are
        /// set among its others.
        /// </summary>
        private ErrorEntry UpdateResult(ResultUpdateRequest update, bool replace)
        {
            ResultResponse result = _results.FirstOrDefault(r => r.Id == update.Id);
            if (result == null)
            {
                return new ErrorEntry { Name = NotFound.ToString(), Message = $"No result has the id '{update.Id}'." };
            }

            result.ProgramName = update.ProgramName ?? result.ProgramName;
            result.Status = update.Status ?? result.Status;
            result.SystemId = update.SystemId ?? result.SystemId;
            result.StartedAt = update.StartedAt ?? result.StartedAt;
            result.TotalTimeInSeconds = update.TotalTimeInSeconds ?? result.TotalTimeInSeconds;
            result.Keywords = Merge(result.Keywords, update.Keywords, replace);
            result.FileIds = Merge(result.FileIds, update.FileIds, replace);
            if (update.Properties != null)
            {
                result.Properties = replace ? new Dictionary<string, string>() : result.Properties;
                SetProperties(result.Properties, update.Properties);
            }
            return null;
        }

        private ErrorEntry CreateStep(StepCreateRequest step)
        {
            if (_results.All(r => r.Id != step.ResultId))
            {
                return new ErrorEntry { Name = NotFound.ToString(), Message = $"Step '{step.StepId}': no result has the id '{step.ResultId}'." };
            }
            if (step.ParentId != null && FindStep(step.ResultId, step.ParentId) == null)
            {
                return new ErrorEntry { Name = NotFound.ToString(), Message = $"Step '{step.StepId}': the result has no parent step '{step.ParentId}'." };
            }
            if (FindStep(step.ResultId, step.StepId) != null)
            {
                return new ErrorEntry { Name = AlreadyExists.ToString(), Message = $"The result already has a step '{step.StepId}'." };
            }
            _steps.Add(step);
            return null;
        }

        private ErrorEntry UpdateStep(StepUpdateRequest update)
        {
            StepCreateRequest step = FindStep(update.ResultId, update.StepId);
            if (step == null)
            {
                return new ErrorEntry { Name = NotFound.ToString(), Message = $"The result '{update.ResultId}' has no step '{update.StepId}'." };
            }
            step.Name = update.Name ?? step.Name;
            step.StepType = update.StepType ?? step.StepType;
            step.Status = update.Status ?? step.Status;
            step.StartedAt = update.StartedAt ?? step.StartedAt;
            step.TotalTimeInSeconds = update.TotalTimeInSeconds ?? step.TotalTimeInSeconds;
            step.DataModel = update.DataModel ?? step.DataModel;
            step.Data = update.Data ?? step.Data;
            return null;
        }

        private StepCreateRequest FindStep(string resultId, string stepId) => _steps.FirstOrDefault(s => s.ResultId == resultId && s.StepId == stepId);

        /// <summary>
        /// A tag that exists takes the new properties and keywords beside its own.
        /// </summary>
        private void CreateTag(Tag tag)
        {
            StoredTag stored = _tags.FirstOrDefault(t => t.Tag.Path == tag.Path);
            if (stored == null)
            {
                tag.Properties = tag.Properties ?? new Dictionary<string, string>();
                tag.Keywords = tag.Keywords ?? new List<string>();
                _tags.Add(new StoredTag { Tag = tag });
                return;
            }
            SetProperties(stored.Tag.Properties, tag.Properties);
            stored.Tag.Keywords = Merge(stored.Tag.Keywords, tag.Keywords, false);
        }

        /// <summary>
        /// Each tag keeps its latest value; values for a path with no tag are dropped.
        /// </summary>
        private void UpdateTags(List<Update> updates)
        {
            foreach (Update update in updates ?? new List<Update>())
            {
                StoredTag stored = _tags.FirstOrDefault(t => t.Tag.Path == update.Path);
                TimestampedValue latest = update.Updates?.OrderBy(u => u.Timestamp).LastOrDefault();
                if (stored != null && latest != null && (stored.Value == null || latest.Timestamp >= stored.Value.Timestamp))
                {
                    stored.Value = latest;
                }
            }
        }

        private List<Tag> QueryTags(TagInfoQueryTagsRequest query)
        {
            IEnumerable<Tag> tags = _tags.Select(t => t.Tag)
                .Where(t => query.Paths == null || query.Paths.Contains(t.Path))
                .Where(t => query.Keywords == null || query.Keywords.All(t.Keywords.Contains))
                .Where(t => query.Properties == null || query.Properties.All(p => t.Properties.TryGetValue(p.Key, out string value) && value == p.Value))
                .Skip(query.Skip);
            return (query.Take > 0 ? tags.Take(query.Take) : tags).Select(Copy).ToList();
        }

        /// <summary>
        /// Packets are kept by number; the last one joins them in order and completes the file,
        /// which is announced with FileCompleteRoutedMessage (with an error when one is missing).
        /// </summary>
        private ResponseMessage ReceivePacket(FilePacketRoutedMessage packet, List<RoutedMessage> published)
        {
            StoredFile file = _files.FirstOrDefault(f => f.Id == packet.Id);
            if (file == null || file.Complete)
            {
                return new ResponseMessage { Error = new Error(NotFound, $"No file '{packet.Id}' is waiting for packets.") };
            }

            file.Packets[packet.Index] = packet.Data ?? new byte[0];
            if (!packet.Last)
            {
                return new ResponseMessage();
            }

            var complete = new FileCompleteRoutedMessage { Id = file.Id };
            if (file.Packets.Keys.SequenceEqual(Enumerable.Range(0, packet.Index + 1)))
            {
                file.Data = file.Packets.Values.SelectMany(data => data).ToArray();
            }
            else
            {
                complete.Error = new Error(Incomplete, $"The file '{file.Id}' is missing packets.");
                _files.Remove(file);
            }
            file.Packets.Clear();
            published.Add(complete);
            return new ResponseMessage { Error = complete.Error };
        }

        private ResponseMessage UpdateFileProperties(FileUpdateMetadataRequest update)
        {
            StoredFile file = _files.FirstOrDefault(f => f.Id == update.Id && f.Complete);
            if (file == null)
            {
                return new FileUpdateMetadataResponse { Error = new Error(NotFound, $"No file has the id '{update.Id}'.") };
            }
            SetProperties(file.Properties, update.Properties);
            return new FileUpdateMetadataResponse();
        }

        private ResponseMessage MakeSoftwareReport(SystemsManagementPutSystemsSoftwareReportRequest request)
        {
            var systems = new JArray(_systems.Where(s => request.Ids.Contains((string)s["Id"])));
            if (systems.Count < request.Ids.Count)
            {
                return new SystemsManagementPutSystemsSoftwareReportResponse { Error = new Error(NotFound, "A requested system is not managed by this server.") };
            }
            string id = StoreFile("SystemSoftwareReport.json", systems);
            return new SystemsManagementPutSystemsSoftwareReportResponse { Result = new JObject { ["Uri"] = "/files/" + id }.ToString() };
        }

        private ResponseMessage MakeAssetsReport(AssetPerformanceManagementQueryAssetsForFileIngestionRequest request)
        {
            var query = request.Filter?.MinionIdQuery;
            var assets = new JArray(_assets
                .Where(a => request.Ids == null || request.Ids.Contains((string)a["Id"]))
                .Where(a => query == null || (string)a.SelectToken(query.Key) == query.Value));
            if (assets.Count == 0)
            {
                return new AssetPerformanceManagementQueryAssetsForFileIngestionResponse { Error = new Error(NotFound, "No assets match the query.") };
            }
            return new AssetPerformanceManagementQueryAssetsForFileIngestionResponse { FileId = StoreFile("CalibratableAssetsReport.json", assets) };
        }

        private string StoreFile(string name, JToken content)
        {
            var file = new StoredFile
            {
                Id = Guid.NewGuid().ToString("N"),
                Properties = new Dictionary<string, string> { { "Name", name } },
                Data = Encoding.UTF8.GetBytes(content.ToString())
            };
            _files.Add(file);
            return file.Id;
        }

        private static TResponse WithErrors<TResponse>(TResponse response, IEnumerable<ErrorEntry> outcomes, Action<TResponse, ErrorEntry> setErrors)
            where TResponse : ResponseMessage
        {
            List<ErrorEntry> errors = outcomes.Where(e => e != null).ToList();
            if (errors.Count > 0)
            {
                setErrors(response, new ErrorEntry { Name = $"{errors.Count} item(s) failed", InnerErrors = errors });
                response.Error = new Error(NotFound, string.Join(" ", errors.Select(e => e.Message)));
            }
            return response;
        }

        private static void SetProperties(Dictionary<string, string> properties, Dictionary<string, string> added)
        {
            foreach (var property in added ?? new Dictionary<string, string>())
            {
                properties[property.Key] = property.Value;
            }
        }

        private static List<string> Merge(List<string> existing, List<string> added, bool replace)
        {
            if (added == null)
            {
                return existing;
            }
            return (replace ? added : (existing ?? new List<string>()).Concat(added)).Distinct().ToList();
        }

        private T Read<T>(Func<T> read)
        {
            lock (_lock)
            {
                return read();
            }
        }

        private static T Copy<T>(T item) => JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(item));
    }
}
