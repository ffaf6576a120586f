/*
 * Publishes tag creations and value updates as routed messages without waiting for replies, and
 * queries tags with a blocking request. It uses the base constructor taking a service name rather
 * than a messenger provider, so it works under its own service name.
 */
using System.Collections.Generic;
using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.SkylineMessageLibrary.TagInfoMessages;
using NationalInstruments.Skyline.SkylineMessageLibrary.TagIngestionMessages;
using NationalInstruments.Skyline.SkylineMessageLibrary.TagMessageObjects;

namespace NationalInstruments.Skyline.TestMonitorClient.Api
{
	internal class TagIngestionAmqpApi : AmqpApiBase
	{
		public TagIngestionAmqpApi() 
			: base("TestStandPluginStatusTagClient")
		{
		}

		public void CreateTag(Tag tag)
		{
			var message = new TagInfoCreateTagRoutedMessage(tag);
			Messenger.PublishRoutedMessage(message);
		}

		public void UpdateTags(List<Update> updates)
		{
			var routedMessage = new TagUpdateValuesRoutedMessage(updates);
			Messenger.PublishRoutedMessage(routedMessage);
		}

		public List<Tag> QueryTagsSynchronous(List<string> paths = null, Dictionary<string, string> properties = null, List<string> keywords = null, int skip = 0, int take = 0, bool allowStale = false)
		{
			var request = new TagInfoQueryTagsRequest(paths, properties, keywords, skip, take, allowStale);
			// The query blocks until the service replies or its synchronous call gives up.
			GenericMessage response = Messenger.PublishSynchronousMessage(request);

			TagInfoQueryTagsResponse deserializedResponse = response.ToTagInfoQueryTagsResponse();

			// An error reply and an absent deserialized response both give null, so callers cannot
			// tell them apart.
			if (deserializedResponse != null && !deserializedResponse.HasError)
			{
				return deserializedResponse.Tags;
			}
			return null;
		}
	}
}
