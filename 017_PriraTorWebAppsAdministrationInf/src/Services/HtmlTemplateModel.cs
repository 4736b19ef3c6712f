using System;

namespace PriraTor.WebApps.Administration.Infrastructure.Services;

/// <summary>
/// Represents a single HTML template to be included in an export bundle.
/// </summary>
public class HtmlTemplateModel
{
    /// <summary>
    /// The unique identifier of the HTML template. 
    /// </summary>
    public Guid Id { get; set; }

    /// <summary>
    /// The name of the file on the file system.
    /// </summary>
    public string FileName { get; set; }

    /// <summary>
    /// The plain text contents of the file.
    /// </summary>
    public string Content { get; set; }
}
