using System;
using System.Collections.Generic;

namespace PriraTor.WebApps.Forms.EF.Model;

/// <summary>
/// Row of the Campaigns read table; a campaign groups forms.
/// </summary>
public class CampaignDto
{
    public Guid Id { get; set; }

    public string PageId { get; set; }

    public bool Active { get; set; }

    public string Name { get; set; }

    public DateTimeOffset? Expiry { get; set; }

    public ICollection<FormDto> Forms { get; set; } = new List<FormDto>();
}
