using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Indexing.Domain.ProcessorV2;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using NodaTime;
using System;

namespace PriraTor.WebApps.Indexing.History;

/// <summary>
/// A history event for successful action configuration execution
/// </summary>
internal class ActionEvent : HistoryEvent
{
    /// <summary>
    /// Event type key written to history, so renaming it separates new entries from ones already
    /// stored under the old value.
    /// </summary>
    private const string Type = "PriraTor.WebApps.Indexing.Action";

    /// <inheritdoc />
    public ActionEvent(IActionConfiguration configuration, ProcessorV2Payload payload, string userId, string? fromHook = null)
        : base(Type, userId)
    {
        // The time is taken when the event is built, not from the payload, so it marks when the
        // action ran.
        Timestamp = Instant.FromDateTimeOffset(DateTimeOffset.UtcNow);
        Metadata = getMetadata(configuration, payload, fromHook);
    }

    /// <summary>
    /// The configuration metadata collection with the payload incorporated.
    /// 
    /// The configuration and its custom properties are considered defaults
    /// to be overridden by values on a <see cref="ProcessorV2Payload"/>
    /// </summary>
    private static IMetadataCollection getMetadata(IActionConfiguration configuration, ProcessorV2Payload payload, string? fromHook = null)
    {
        // Convert Payload to ObjectMetadataItem
        var payloadMetadataItem = payload.Metadata.ToObject();
        // Renamed so the whole payload sits under one "payload" key beside "action", whatever id
        // ToObject gave it.
        payloadMetadataItem.Id = "payload";
            
        // Payload values are stored after the action item, so a reader can treat the configuration
        // as defaults that the payload overrides.
        return new MetadataCollection([
            new ObjectMetadataItem("action")
            {
                new SingleMetadataItem("id", configuration.Id.ToString()),
                new SingleMetadataItem("name", configuration.Name),
                getDisplayMetadata(configuration.Display),
            },
            new SingleMetadataItem("fromHookName",fromHook),
            payloadMetadataItem,
        ]);
    }

    /// <summary>
    /// Returns the colour and icon metadata item
    /// </summary>
    private static IMetaDataItem getDisplayMetadata(IActionDisplay configurationDisplay)
    {
        // Icon and colour are stored as a copy, so the history shows how the action looked when it
        // ran.
        return new ObjectMetadataItem("display")
        {
            new SingleMetadataItem("icon", configurationDisplay.Icon),
            new SingleMetadataItem("colour", configurationDisplay.Colour),
        };
    }
}
