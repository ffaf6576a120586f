// Stand-in for the server's tag message types (NationalInstruments.Skyline.SkylineMessageLibrary
// .TagMessageObjects, .TagInfoMessages, .TagIngestionMessages): tags, value updates, tag creation and
// the tag query.
using System;
using System.Collections.Generic;
using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.SkylineMessageLibrary.TagMessageObjects;

namespace NationalInstruments.Skyline.SkylineMessageLibrary.TagMessageObjects
{
    public enum DataType
    {
        STRING
    }

    public enum RetentionType
    {
        UNTIL_WRITER_DISABLED
    }

    public class Tag
    {
        public string Path { get; set; }

        public DataType Type { get; set; }

        public bool CollectAggregates { get; set; }

        public RetentionType RetentionType { get; set; }

        public Dictionary<string, string> Properties { get; set; }

        public List<string> Keywords { get; set; }
    }

    public class TypedValue
    {
        public string String { get; set; }
    }

    public class TimestampedValue
    {
        public DateTime Timestamp { get; set; }

        public TypedValue Value { get; set; }
    }

    public class Update
    {
        public string Path { get; set; }

        public List<TimestampedValue> Updates { get; set; }
    }
}

namespace NationalInstruments.Skyline.SkylineMessageLibrary.TagInfoMessages
{
    public class TagInfoCreateTagRoutedMessage : RoutedMessage
    {
        public TagInfoCreateTagRoutedMessage()
        {
        }

        public TagInfoCreateTagRoutedMessage(Tag tag)
        {
            Tag = tag;
        }

        public Tag Tag { get; set; }
    }

    /// <summary>
    /// Tags whose path is one of the paths, that have every property and every keyword; a null
    /// filter matches all. Take 0 takes all.
    /// </summary>
    public class TagInfoQueryTagsRequest : RequestMessage
    {
        public TagInfoQueryTagsRequest()
        {
        }

        public TagInfoQueryTagsRequest(List<string> paths, Dictionary<string, string> properties, List<string> keywords, int skip, int take, bool allowStale)
        {
            Paths = paths;
            Properties = properties;
            Keywords = keywords;
            Skip = skip;
            Take = take;
            AllowStale = allowStale;
        }

        public List<string> Paths { get; set; }

        public Dictionary<string, string> Properties { get; set; }

        public List<string> Keywords { get; set; }

        public int Skip { get; set; }

        public int Take { get; set; }

        public bool AllowStale { get; set; }
    }

    public class TagInfoQueryTagsResponse : ResponseMessage
    {
        public List<Tag> Tags { get; set; }
    }

    public static class TagInfoMessageExtensions
    {
        public static TagInfoQueryTagsResponse ToTagInfoQueryTagsResponse(this GenericMessage message) => message?.As<TagInfoQueryTagsResponse>();
    }
}

namespace NationalInstruments.Skyline.SkylineMessageLibrary.TagIngestionMessages
{
    public class TagUpdateValuesRoutedMessage : RoutedMessage
    {
        public TagUpdateValuesRoutedMessage()
        {
        }

        public TagUpdateValuesRoutedMessage(List<Update> updates)
        {
            Updates = updates;
        }

        public List<Update> Updates { get; set; }
    }
}
