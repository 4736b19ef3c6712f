/*
 * Transfer models for templates: a downloadable template stream, email and HTML template records,
 * a generic template entry, and the pages and fields where a template is used.
 */
namespace PriraTor.WebApps.Administration.API.Models.Templates;

public class DownloadTemplateResponse : IDisposable
{
    public string TemplateName { get; set; }
    public Stream Data { get; set; }

    /// <summary>
    /// Disposing the response disposes Data, and the null-conditional call makes this a no-op when
    /// no stream was set.
    /// </summary>
    public void Dispose()
    {
        Data?.Dispose();
    }
}

public class EmailTemplateModel
{
    /// <summary>
    /// Each new instance gets a fresh Guid and the current local time as Created. Modified stays at
    /// its default until it is assigned.
    /// </summary>
    public Guid Id { get; set; } = Guid.NewGuid();
    public string Name { get; set; }
    public string Description { get; set; }
    public string Content { get; set; }
    public int EmailTemplateUses { get; set; }
    public DateTimeOffset Created { get; set; } = DateTimeOffset.Now;
    public DateTimeOffset Modified { get; set; }
}

public class HtmlTemplateModel
{
    /// <summary>
    /// Same defaults as the email template: a new Guid and a local-time Created for each instance.
    /// </summary>
    public Guid Id { get; set; } = Guid.NewGuid();
    public string Name { get; set; }
    public string Description { get; set; }
    public string Content { get; set; }
    public int HtmlTemplateUses { get; set; }
    public DateTimeOffset Created { get; set; } = DateTimeOffset.Now;
    public DateTimeOffset Modified { get; set; }
}

public class TemplateModel
{
    public bool IsSystem { get; set; }
    public string Name { get; set; }
    public string Module { get; set; }
    public string Content { get; set; }
}

public class TemplateUsageResponseModel
{
    public List<TemplateUsageModel> Usages { get; set; } = new List<TemplateUsageModel>();
}

public class TemplateUsageModel
{
    public string PageType { get; set; }
    public string PageName { get; set; }
    public string FieldName { get; set; }
}
