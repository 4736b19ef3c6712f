/*
 * Abstract base for the frontend steps an item action can carry; NJsonSchema's
 * JsonInheritanceConverter writes and reads a discriminator naming the concrete subclass, so a
 * list of mixed steps keeps each element's type through JSON.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using Newtonsoft.Json;
using NJsonSchema.Annotations;
using NJsonSchema.NewtonsoftJson.Converters;
using System;

namespace PriraTor.WebApps.App.Indexing.API.Models.Frontends
{
    /// <summary>
    /// Each JsonInheritance attribute pairs a discriminator value with a subclass; these values are
    /// what appear in the JSON, so renaming one changes the wire format.
    /// </summary>
    [JsonConverter(typeof(JsonInheritanceConverter))]
    [JsonInheritance("confirmation", typeof(ConfirmationFrontendModel))]
    [JsonInheritance("capture", typeof(CaptureFrontendModel))]
    [JsonInheritance("queue-selection", typeof(QueueSelectionFrontendModel))]
    [JsonInheritance("attachment-selection", typeof(AttachmentSelectionFrontEndModel))]
    public abstract class ItemActionFrontendModel
    {
        public Guid Id { get; set; }
        
        public string Heading { get; set; }
    }
}
