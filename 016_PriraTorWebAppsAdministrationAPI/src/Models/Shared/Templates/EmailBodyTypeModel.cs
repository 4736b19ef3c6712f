namespace PriraTor.WebApps.Administration.API.Models.Shared.Templates;
/// <summary>
/// Selects where an email body is loaded from.
/// </summary>
public enum EmailBodyTypeModel
{
    /// <summary>
    /// Use the default <see cref="AdministrationEmailTemplateModel"/>
    /// </summary>
    EmailContent,

    /// <summary>
    /// Load the selected template by <see cref="EmailTemplateId"/>
    /// </summary>
    EmailTemplate,

    /// <summary>
    /// Load email body from the configured file path <see cref="EmailTemplatePath"/>
    /// </summary>
    EmailFile
}
