using System;
using PriraTor.WebApps.Forms.Models;

namespace PriraTor.WebApps.Forms.Queries;

/// <summary>
/// Summary of campaign
/// </summary>
public interface ICampaignSummary
{
    /// <summary>
    /// Id of the campaign
    /// </summary>
    Guid Id { get; }
    
    /// <summary>
    /// Total number of submissions for this campaign
    /// </summary>
    long Total { get; }

    /// <summary>
    /// Number of active submissions for this campaign
    /// </summary>
    long Active { get; }
    
    /// <summary>
    /// Number of pending submissions for this campaign
    /// </summary>
    long Pending { get; }

    /// <summary>
    /// Status of the campaign
    /// </summary>
    CampaignStatus Status { get; }

    /// <summary>
    /// Friendly name of campaign
    /// </summary>
    string Name { get; }
    
    /// <summary>
    /// Identifier of campaign page
    /// </summary>
    string PageId { get; }

    /// <summary>
    /// Expiry date of the campaign, if any
    /// </summary>
    DateTimeOffset? Expiry { get; }
    
    /// <summary>
    /// Whether the campaign has expired
    /// </summary>
    bool Expired { get; }
    
    /// <summary>
    /// Number of approved submission for this campaign
    /// </summary>
    long Approved { get; set; }
}
