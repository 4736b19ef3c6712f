using System;

namespace PriraTor.WebApps.Forms.EF.Model;

/// <summary>
/// Row of the FormOutputs read table: one output run of a form.
/// </summary>
public class FormOutputDto
{
    public Guid Id { get; set; }

    public Guid FormId { get; set; }

    public FormDto? Form { get; set; }
}
