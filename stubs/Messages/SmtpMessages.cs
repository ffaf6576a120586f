// Stand-in for the server's SMTP message types (NationalInstruments.Skyline.SkylineMessageLibrary
// .SmtpMessages): the email template list and the address groups.
using System.Collections.Generic;
using NationalInstruments.Skyline.MessageBus;

namespace NationalInstruments.Skyline.SkylineMessageLibrary.SmtpMessages
{
    public class SmtpTemplateListItem
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }
    }

    public class SmtpAddressGroupEntry
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public List<string> ToAddresses { get; set; }

        public List<string> CcAddresses { get; set; }

        public List<string> BccAddresses { get; set; }
    }

    public class SmtpGetTemplateListItemsRequest : RequestMessage
    {
    }

    public class SmtpGetTemplateListItemsResponse : ResponseMessage
    {
        public List<SmtpTemplateListItem> Templates { get; set; }
    }

    public class SmtpGetAddressGroupsRequest : RequestMessage
    {
    }

    public class SmtpGetAddressGroupsResponse : ResponseMessage
    {
        public List<SmtpAddressGroupEntry> AddressGroups { get; set; }
    }

    public static class SmtpMessageExtensions
    {
        public static SmtpGetTemplateListItemsResponse ToSmtpGetTemplateListItemsResponse(this GenericMessage message) => message?.As<SmtpGetTemplateListItemsResponse>();

        public static SmtpGetAddressGroupsResponse ToSmtpGetAddressGroupsResponse(this GenericMessage message) => message?.As<SmtpGetAddressGroupsResponse>();
    }
}
