/*
 * Abstract base for frontend results; the JsonInheritanceConverter writes a discriminator with
 * each result and reads it back to build the matching subtype, and the four discriminator names
 * below choose between capture, queue selection, confirmation and attachment selection.
 */
using Newtonsoft.Json;
using NJsonSchema.NewtonsoftJson.Converters;

namespace PriraTor.WebApps.App.Indexing.API.Models;

[JsonConverter(typeof(JsonInheritanceConverter))]
[JsonInheritance("capture", typeof(CaptureFrontendResult))]
[JsonInheritance("queue-selection", typeof(PriraTor.WebApps.App.Indexing.API.Models.Frontends.QueueSelectionFrontendResult))]
[JsonInheritance("confirmation", typeof(ConfirmationFrontendResult))]
[JsonInheritance("attachment-selection", typeof(AttachmentSelectionFrontendResult))]
public abstract class FrontendResult
{
    public Guid Id { get; set; }
}
