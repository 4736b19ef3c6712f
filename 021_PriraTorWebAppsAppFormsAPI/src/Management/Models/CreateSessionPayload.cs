/*
 * Input for a session: an optional campaign id, metadata items typed by the shared contracts, and
 * a notification address.
 */
using System;
using PriraTor.WebApps.API.Contracts.Shared.Metadata;

namespace PriraTor.WebApps.App.Forms.API.Management.Models;

public class CreateSessionPayload
{
    public Guid? CampaignId { get; set; }
    public MetadataItemModel[] Metadata { get; set; }
    public string NotificationAddress { get; set; }
}
