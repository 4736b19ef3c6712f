using PriraTor.WebApps.Administration.API.Models.Shared.Templates;
using System;
using System.ComponentModel;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;

public class HtmlField : Field
{
    public new const string TypeId = "html";

    /// <summary>
    /// Default to Text so that we can match the behaviour in older profiles
    /// </summary>
    [DefaultValue(HtmlFieldRenderType.Text)]
    public HtmlFieldRenderType Display { get; set; }
    public string Content { get; set; }

    public HtmlContentTypeModel ContentType { get; set; }

    /// <summary>
    /// The user can select an existing template from the template storage
    /// instead of entering content directly
    /// </summary>
    public Guid? HtmlTemplateId { get; set; }
}
