using System.Collections.Generic;
using NationalInstruments.Skyline.SkylineMessageLibrary.TagInfoMessages;
using NationalInstruments.Skyline.SkylineMessageLibrary.TagIngestionMessages;
using NationalInstruments.Skyline.SkylineMessageLibrary.TagMessageObjects;

namespace NationalInstruments.Skyline.TestMonitorClient.Apis
{
	internal class TagIngestionAmqpApi : AmqpApiBase
	{
		/// <summary>
		/// Opens its own message service under this name rather than sharing the test monitor's.
		/// </summary>
		public TagIngestionAmqpApi() : base("TestStand Status Tag Client") { }

		/// <summary>
		/// Creates an instance of <see cref="TagInfoCreateTagRoutedMessage"/> to create a new tag.
		/// </summary>
		/// <param name="tag">The indivial <see cref="Tag"/>.</param>
		public void CreateTag(Tag tag)
		{
			var createTagMessage = new TagInfoCreateTagRoutedMessage(tag);
			// Routed publish returns nothing, so a failed tag creation is not reported to the
			// caller.
			MessageService.PublishRoutedMessage(createTagMessage, true);
		}

		/// <summary>
		/// Creates an instance of <see cref="TagUpdateValuesRoutedMessage"/> to update an existing tag.
		/// </summary>
		/// <param name="updates">List of all update objects to publish with tag ingestion.</param>
		public void UpdateTags(List<Update> updates)
		{
			var updateValuesMessage = new TagUpdateValuesRoutedMessage(updates);
			MessageService.PublishRoutedMessage(updateValuesMessage, true);
		}

		/// <summary>
		/// Queries the TIP service by synchronously issuing a TagInfoQueryTagsRequest
		/// </summary>
		/// <param name="paths">Tags to ask about</param>
		/// <param name="properties">PathPrefixes must with these properties.</param>
		/// <param name="keywords">Tags must contain these properties</param>
		/// <param name="skip">The number of tags to skip before returning results.</param>
		/// <param name="take">The number of tags to limit the results to.</param>
		/// <param name="allowStale">If true, search will include unindexed data. Queries will be much faster.</param>
		/// <returns>null if there was a timeout (error), empty list if none were found</returns>
		public List<Tag> QueryTagsSynchronous(
			List<string> paths = null,
			Dictionary<string, string> properties = null,
			List<string> keywords = null,
			int skip = 0,
			int take = 0,
			bool allowStale = false)
		{
			var queryTagsRequest = new TagInfoQueryTagsRequest(paths, properties, keywords, skip, take, allowStale);
			// The conversion runs on the raw reply before any null check, so a missing reply may
			// fail here rather than reach the null return below.
			var queryTagsResponse = MessageService.PublishSynchronousMessage(queryTagsRequest).ToTagInfoQueryTagsResponse();

			// A service error and a missing reply both yield null; an empty list means the query
			// ran and matched nothing.
			if (queryTagsResponse != null && !queryTagsResponse.HasError) return queryTagsResponse.Tags;

			return null;
		}
	}
}
