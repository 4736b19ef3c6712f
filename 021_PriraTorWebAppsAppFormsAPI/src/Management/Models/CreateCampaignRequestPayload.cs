/*
 * Request body for a new campaign; the NJsonSchema attributes mark Name as non-null and Expiry as
 * nullable in generated schemas.
 */
using System;
using NJsonSchema.Annotations;

namespace PriraTor.WebApps.App.Forms.API.Management.Models;

public class CreateCampaignRequestPayload
{
    [NotNull]
    public string Name { get; set; }

    [CanBeNull]
    public DateTimeOffset? Expiry { get; set; }
}
