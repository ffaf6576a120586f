using Newtonsoft.Json;
using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.MessageBus.Errors;
using NationalInstruments.Skyline.SkylineMessageLibrary.AssetPerformanceManagementMessages;
using NationalInstruments.Skyline.SkylineMessageLibrary.AssetPerformanceManagementMessageObjects;
using System.Threading.Tasks;
using System.Collections.Generic;
using System;

namespace NationalInstruments.Skyline.TestMonitorClient.Api
{
    /// <summary>
    /// Provides access to the Asset Performance Management Service in the Test Monitor
    /// </summary>
    internal class AssetPerformanceManagementAmqpApi : AmqpApiBase
    {
        public AssetPerformanceManagementAmqpApi(IMessengerProvider provider) : base(provider)
        {
        }

        /// <summary>
        /// Queries the assets to get the assets that are appropriate for the file ingestion routing.
        /// </summary>
        /// <param name="ids">The ids.</param>
        /// <param name="filter">The filter.</param>
        /// <returns></returns>
        /// <exception cref="SkylineException">RequestTimedOut</exception>
        public async Task<string> QueryAssetsForFileIngestionAsync(List<string> ids, QueryAssetsFilter filter) {
            // Only the ids and the filter are set; the other request fields are left null.
            var message = new AssetPerformanceManagementQueryAssetsForFileIngestionRequest(ids, null, null, null, null, filter);
            GenericMessage response = null;
            try
            {
                response = await Messenger.PublishRequestAsync<AssetPerformanceManagementQueryAssetsForFileIngestionResponse>(message);
            }
            catch (TimeoutException)
            {
            }

            // No response in time is raised as RequestTimedOut.
            if (response == null) throw new SkylineException(new Error(SkylineErrorCodes.RequestTimedOut));
            if (response.HasError) {
                throw new SkylineException(response.Error);
            }

            return response.ToAssetPerformanceManagementQueryAssetsForFileIngestionResponse().FileId;
        }

        /// <summary>
        /// The asset query is limited to assets whose Location.MinionId equals minionId; no ID list
        /// is given, so null is passed.
        /// </summary>
        public async Task<string> QueryAssetsForFileIngestionByMinionIdAsync(string minionId)
        {
            var query = new StringQueryEntry()
            {
                Key = "Location.MinionId",
                Value = minionId,
                Operation = QueryOperator.Equal
            };

            var filter = new QueryAssetsFilter()
            {
                MinionIdQuery = query,
            };

            return await QueryAssetsForFileIngestionAsync(null, filter);
        }
    }
}
