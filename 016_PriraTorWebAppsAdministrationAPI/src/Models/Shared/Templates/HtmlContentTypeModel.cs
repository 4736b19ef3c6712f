namespace PriraTor.WebApps.Administration.API.Models.Shared.Templates;
/// <summary>
/// Selects where HTML content comes from.
/// </summary>
public enum HtmlContentTypeModel
{
    /// <summary>
    /// Use <see cref="HtmlContent.Html"/> to supply the text content
    /// </summary>
    HtmlContent,

    /// <summary>
    /// Use a template from the available templates in the template slide out
    /// </summary>
    HtmlTemplate,

    /// <summary>
    /// Download content from the file location <see cref="HtmlContent.Html"/> for the content
    /// </summary>
    HtmlFile
}
