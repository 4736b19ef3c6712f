/*
 * Assembles the context passed to a rule action from a received message and its parsed MIME form.
 * ForMessage starts the builder, WithMetadata, AddMetadata and WithMessageMetadata set optional
 * state fluently, and Build copies the summary and MIME message across. Build also creates a fresh
 * metadata collection that merges any supplied metadata and, when WithMessageMetadata was called,
 * an address.to collection item with one entry per To address.
 */
using System.Linq;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using MimeKit;

namespace PriraTor.WebApps.SMTP.Rules;

public class ActionContextBuilder
{
    private IMetadataCollection _metadata;
    private ReceivedMessage _message;
    private MimeMessage _mime;
    private bool _includeMessageData;

    /// <summary>
    /// Private, so instances come only from ForMessage.
    /// </summary>
    private ActionContextBuilder()
    {
    }

    public static ActionContextBuilder ForMessage(ReceivedMessage message, MimeMessage mime)
    {
        return new ActionContextBuilder
        {
            _message = message,
            _mime = mime
        };
    }

    public ActionContextBuilder WithMetadata(IMetadataCollection metadata)
    {
        _metadata = metadata;
        return this;
    }
    
    /// <summary>
    /// WithMetadata must be called first with a non-null collection, because _metadata starts null.
    /// The item is added to that supplied collection object.
    /// </summary>
    public ActionContextBuilder AddMetadata(IMetaDataItem metadataItem)
    {
        _metadata.Add(metadataItem);
        return this;
    }

    public IActionContext Build()
    {
        return new ActionContext
        {
            Summary = _message.Summary,
            Metadata = buildMetadata(),
            Mime = _mime
        };
    }

    /// <summary>
    /// Merges into a new MetadataCollection on each call rather than building on the stored one.
    /// </summary>
    private IMetadataCollection buildMetadata()
    {
        var metadata = new MetadataCollection();
        
        if (_metadata != null)
        {
            metadata.Merge(_metadata);
        }
        
        if (_includeMessageData)
        {
            addMessageMetadata(metadata);
        }

        return metadata;
    }

    private void addMessageMetadata(MetadataCollection metadata)
    {
        var messageMetadata = new MetadataCollection();

        messageMetadata.Add(new CollectionMetadataItem("address.to", _message.Summary.To.Select(a =>
            new SingleMetadataItem("address", default))));
        
        metadata.Merge(messageMetadata);
    }

    public ActionContextBuilder WithMessageMetadata()
    {
        _includeMessageData = true;
        return this;
    }

    private class ActionContext : IActionContext
    {
        public MimeMessage Mime { get; set; }
        public IMetadataCollection Metadata { get; set; }
        public MessageSummary Summary { get; set; }
    }
}
