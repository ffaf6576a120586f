// Stand-in for the server's systems management and asset performance management message types
// (NationalInstruments.SystemsManagement.SystemsManagementMessages, NationalInstruments.Skyline
// .SkylineMessageLibrary.AssetPerformanceManagementMessages and ...MessageObjects): the requests that
// make the system software report and the assets report.
using System.Collections.Generic;
using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.SkylineMessageLibrary.AssetPerformanceManagementMessageObjects;

namespace NationalInstruments.SystemsManagement.SystemsManagementMessages
{
    public class SystemsManagementPutSystemsSoftwareReportRequest : RequestMessage
    {
        public SystemsManagementPutSystemsSoftwareReportRequest()
        {
        }

        public SystemsManagementPutSystemsSoftwareReportRequest(List<string> ids)
        {
            Ids = ids;
        }

        public List<string> Ids { get; set; }
    }

    /// <summary>
    /// Result is a JSON object whose Uri names the report file.
    /// </summary>
    public class SystemsManagementPutSystemsSoftwareReportResponse : ResponseMessage
    {
        public string Result { get; set; }
    }

    public static class SystemsManagementMessageExtensions
    {
        public static SystemsManagementPutSystemsSoftwareReportResponse ToSystemsManagementPutSystemsSoftwareReportResponse(this GenericMessage message) => message?.As<SystemsManagementPutSystemsSoftwareReportResponse>();
    }
}

namespace NationalInstruments.Skyline.SkylineMessageLibrary.AssetPerformanceManagementMessageObjects
{
    public enum QueryOperator
    {
        Equal
    }

    /// <summary>
    /// Compares the asset value at the dotted Key with Value.
    /// </summary>
    public class StringQueryEntry
    {
        public string Key { get; set; }

        public string Value { get; set; }

        public QueryOperator Operation { get; set; }
    }

    public class QueryAssetsFilter
    {
        public StringQueryEntry MinionIdQuery { get; set; }
    }
}

namespace NationalInstruments.Skyline.SkylineMessageLibrary.AssetPerformanceManagementMessages
{
    /// <summary>
    /// Assets with one of the ids (all when null) that pass the filter, written as a report file.
    /// The paging and ordering fields are carried but not used.
    /// </summary>
    public class AssetPerformanceManagementQueryAssetsForFileIngestionRequest : RequestMessage
    {
        public AssetPerformanceManagementQueryAssetsForFileIngestionRequest()
        {
        }

        public AssetPerformanceManagementQueryAssetsForFileIngestionRequest(List<string> ids, int? skip, int? take, string orderBy, bool? descending, QueryAssetsFilter filter)
        {
            Ids = ids;
            Skip = skip;
            Take = take;
            OrderBy = orderBy;
            Descending = descending;
            Filter = filter;
        }

        public List<string> Ids { get; set; }

        public int? Skip { get; set; }

        public int? Take { get; set; }

        public string OrderBy { get; set; }

        public bool? Descending { get; set; }

        public QueryAssetsFilter Filter { get; set; }
    }

    public class AssetPerformanceManagementQueryAssetsForFileIngestionResponse : ResponseMessage
    {
        public string FileId { get; set; }
    }

    public static class AssetPerformanceManagementMessageExtensions
    {
        public static AssetPerformanceManagementQueryAssetsForFileIngestionResponse ToAssetPerformanceManagementQueryAssetsForFileIngestionResponse(this GenericMessage message) => message?.As<AssetPerformanceManagementQueryAssetsForFileIngestionResponse>();
    }
}
