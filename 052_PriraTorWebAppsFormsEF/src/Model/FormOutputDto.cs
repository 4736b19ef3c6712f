using System;

namespace PriraTor.WebApps.Forms.EF.Model;

/// <summary>
/// Row of the FormOutputs read table: one output run of a form.
/// </summary>
public class FormOutputDto
{
    public Guid Id { get; set; }

    public Guid FormId { get; set; }

    public Guid OutputId { get; set; }

    public FormOutputStatus Status { get; set; }

    public bool Completed { get; set; }

    public DateTimeOffset? Started { get; set; }

    public DateTimeOffset? Finished { get; set; }

    public FormDto? Form { get; set; }
}
