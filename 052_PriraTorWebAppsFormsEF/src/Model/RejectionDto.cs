using System;

namespace PriraTor.WebApps.Forms.EF.Model;

/// <summary>
/// Row of the Rejections read table; the form points to it through FormDto.RejectionId.
/// </summary>
public class RejectionDto
{
    public Guid Id { get; set; }

    public Guid FormId { get; set; }

    public string? Comments { get; set; }

    public string? UserId { get; set; }

    public DateTimeOffset Timestamp { get; set; }

    public FormDto? Form { get; set; }
}
