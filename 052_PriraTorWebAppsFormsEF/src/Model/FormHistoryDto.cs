using System;

namespace PriraTor.WebApps.Forms.EF.Model;

/// <summary>
/// Row of the FormHistory read table: one history entry of a form.
/// </summary>
public class FormHistoryDto
{
    public Guid Id { get; set; }

    public Guid FormId { get; set; }

    public FormDto? Form { get; set; }
}
