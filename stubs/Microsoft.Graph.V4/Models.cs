// Stand-in for the Microsoft Graph SDK v4 model classes (Microsoft.Graph 4.x) that 107/136/137 read and write,
// serialized as Graph JSON (camelCase, "@odata.type" on derived attachments; unknown members go to AdditionalData).
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Microsoft.Graph
{
    public class Entity
    {
        public string Id { get; set; }

        [JsonPropertyName("@odata.type")]
        public string ODataType { get; set; }

        [JsonExtensionData]
        public IDictionary<string, object> AdditionalData { get; set; }
    }

    public class DirectoryObject : Entity { }

    public class User : DirectoryObject
    {
        public string DisplayName { get; set; }
        public string Mail { get; set; }
        public string UserPrincipalName { get; set; }
        public Drive Drive { get; set; }
        public string GivenName { get; set; }
        public string Surname { get; set; }
        public string JobTitle { get; set; }
    }

    public class ServicePrincipal : DirectoryObject
    {
        public string AppId { get; set; }
        public string DisplayName { get; set; }
    }

    public class Identity
    {
        public string Id { get; set; }
        public string DisplayName { get; set; }
    }

    public class IdentitySet
    {
        public Identity User { get; set; }
        public Identity Application { get; set; }
    }

    public class BaseItem : Entity
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string WebUrl { get; set; }
        public DateTimeOffset? CreatedDateTime { get; set; }
        public DateTimeOffset? LastModifiedDateTime { get; set; }
        public IdentitySet CreatedBy { get; set; }
        public IdentitySet LastModifiedBy { get; set; }
        public ItemReference ParentReference { get; set; }
    }

    public class Site : BaseItem
    {
        public string DisplayName { get; set; }
        public Drive Drive { get; set; }

        [JsonConverter(typeof(PageJsonConverter<ISiteSitesCollectionPage, SiteSitesCollectionPage, Site>))]
        public ISiteSitesCollectionPage Sites { get; set; }

        [JsonConverter(typeof(PageJsonConverter<ISiteDrivesCollectionPage, SiteDrivesCollectionPage, Drive>))]
        public ISiteDrivesCollectionPage Drives { get; set; }
    }

    public interface ISiteSitesCollectionPage : ICollectionPage<Site> { }
    public class SiteSitesCollectionPage : CollectionPage<Site>, ISiteSitesCollectionPage { }
    public interface ISiteDrivesCollectionPage : ICollectionPage<Drive> { }
    public class SiteDrivesCollectionPage : CollectionPage<Drive>, ISiteDrivesCollectionPage { }

    /// <summary>
    /// Graph's quota also reports deleted, state and storagePlanInformation, which the SDK class
    /// reads. This stub keeps only total, used and remaining, and has no extension data, so the
    /// serializer's default handling of unmapped members drops the rest.
    /// </summary>
    public class Quota
    {
        public long? Total { get; set; }
        public long? Used { get; set; }
        public long? Remaining { get; set; }
    }

    public class Drive : BaseItem
    {
        public string DriveType { get; set; }
        public IdentitySet Owner { get; set; }
        public Quota Quota { get; set; }
        public DriveItem Root { get; set; }
    }

    public class ItemReference
    {
        public string DriveId { get; set; }
        public string DriveType { get; set; }
        public string Id { get; set; }
        public string Name { get; set; }
        public string Path { get; set; }
        public string SiteId { get; set; }
    }

    public class Folder
    {
        public int? ChildCount { get; set; }
    }

    /// <summary>
    /// Graph's hashes facet also carries crc32Hash and sha256Hash, which the SDK class reads. This
    /// stub keeps only sha1Hash and quickXorHash, and has no extension data, so the serializer's
    /// default handling of unmapped members drops the other two.
    /// </summary>
    public class Hashes
    {
        public string Sha1Hash { get; set; }
        public string QuickXorHash { get; set; }
    }

    // The file facet of a drive item (Graph names it "file"; named FileFacet here so that it does not clash with
    // System.IO.File in the connectors, which never name the type).
    public class FileFacet
    {
        public string MimeType { get; set; }
        public Hashes Hashes { get; set; }
    }

    public class Root { }

    public class DriveItem : BaseItem
    {
        public long? Size { get; set; }
        public FileFacet File { get; set; }
        public Folder Folder { get; set; }
        public Root Root { get; set; }

        [JsonConverter(typeof(PageJsonConverter<IDriveItemChildrenCollectionPage, DriveItemChildrenCollectionPage, DriveItem>))]
        public IDriveItemChildrenCollectionPage Children { get; set; }
    }

    /// <summary>The item part of a createUploadSession body; AdditionalData carries "@microsoft.graph.conflictBehavior".</summary>
    public class DriveItemUploadableProperties
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public long? FileSize { get; set; }

        [JsonExtensionData]
        public IDictionary<string, object> AdditionalData { get; set; }
    }

    public class UploadSession
    {
        public string UploadUrl { get; set; }
        public DateTimeOffset? ExpirationDateTime { get; set; }
        public IEnumerable<string> NextExpectedRanges { get; set; }
    }

    public class MailFolder : Entity
    {
        public string DisplayName { get; set; }
        public string ParentFolderId { get; set; }
        public int? ChildFolderCount { get; set; }
        public int? TotalItemCount { get; set; }
        public int? UnreadItemCount { get; set; }
    }

    public enum BodyType
    {
        Text,
        Html,
    }

    public enum Importance
    {
        Low,
        Normal,
        High,
    }

    public class ItemBody
    {
        public BodyType? ContentType { get; set; }
        public string Content { get; set; }
    }

    public class EmailAddress
    {
        public string Address { get; set; }
        public string Name { get; set; }
    }

    public class Recipient
    {
        public EmailAddress EmailAddress { get; set; }
    }

    public class OutlookItem : Entity
    {
        public DateTimeOffset? CreatedDateTime { get; set; }
        public DateTimeOffset? LastModifiedDateTime { get; set; }
        public IEnumerable<string> Categories { get; set; }
    }

    public class Message : OutlookItem
    {
        public string Subject { get; set; }
        public ItemBody Body { get; set; }
        public string BodyPreview { get; set; }
        public Recipient From { get; set; }
        public Recipient Sender { get; set; }
        public IEnumerable<Recipient> ToRecipients { get; set; }
        public IEnumerable<Recipient> CcRecipients { get; set; }
        public IEnumerable<Recipient> BccRecipients { get; set; }
        public IEnumerable<Recipient> ReplyTo { get; set; }
        public DateTimeOffset? SentDateTime { get; set; }
        public DateTimeOffset? ReceivedDateTime { get; set; }
        public string InternetMessageId { get; set; }
        public string ConversationId { get; set; }
        public string ParentFolderId { get; set; }
        public Importance? Importance { get; set; }
        public bool? IsRead { get; set; }
        public bool? IsDraft { get; set; }
        public bool? HasAttachments { get; set; }
        public string WebLink { get; set; }

        [JsonConverter(typeof(PageJsonConverter<IMessageAttachmentsCollectionPage, MessageAttachmentsCollectionPage, Attachment>))]
        public IMessageAttachmentsCollectionPage Attachments { get; set; }
    }

    public class Attachment : Entity
    {
        public string Name { get; set; }
        public string ContentType { get; set; }
        public int? Size { get; set; }
        public bool? IsInline { get; set; }
        public DateTimeOffset? LastModifiedDateTime { get; set; }
    }

    public class FileAttachment : Attachment
    {
        public FileAttachment() { ODataType = "#microsoft.graph.fileAttachment"; }
        public byte[] ContentBytes { get; set; }
        public string ContentId { get; set; }
        public string ContentLocation { get; set; }
    }

    public class ItemAttachment : Attachment
    {
        public ItemAttachment() { ODataType = "#microsoft.graph.itemAttachment"; }
        public OutlookItem Item { get; set; }
    }

    public class ReferenceAttachment : Attachment
    {
        public ReferenceAttachment() { ODataType = "#microsoft.graph.referenceAttachment"; }
    }

    /// <summary>Reads an attachment as the type its "@odata.type" names; writes it as its own type.</summary>
    public class AttachmentConverter : JsonConverter<Attachment>
    {
        public override Attachment Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            using var json = JsonDocument.ParseValue(ref reader);
            var odata_type = json.RootElement.TryGetProperty("@odata.type", out var type) ? type.GetString() : null;
            Type target = odata_type switch
            {
                "#microsoft.graph.fileAttachment" => typeof(FileAttachment),
                "#microsoft.graph.itemAttachment" => typeof(ItemAttachment),
                "#microsoft.graph.referenceAttachment" => typeof(ReferenceAttachment),
                _ => typeof(PlainAttachment),
            };
            return (Attachment)json.RootElement.Deserialize(target, options);
        }

        public override void Write(Utf8JsonWriter writer, Attachment value, JsonSerializerOptions options) =>
            JsonSerializer.Serialize(writer, value, value.GetType() == typeof(Attachment) ? typeof(PlainAttachment) : value.GetType(), options);

        private sealed class PlainAttachment : Attachment { }
    }

    /// <summary>A navigation collection held in a model (message attachments, site drives...) read from and written as a JSON array.</summary>
    public class PageJsonConverter<TInterface, TPage, TItem> : JsonConverter<TInterface>
        where TPage : CollectionPage<TItem>, TInterface, new()
        where TInterface : ICollectionPage<TItem>
    {
        public override TInterface Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            var page = new TPage();
            foreach (var item in JsonSerializer.Deserialize<List<TItem>>(ref reader, options) ?? []) page.Add(item);
            return page;
        }

        public override void Write(Utf8JsonWriter writer, TInterface value, JsonSerializerOptions options) =>
            JsonSerializer.Serialize(writer, value.CurrentPage.ToList(), options);
    }
}
