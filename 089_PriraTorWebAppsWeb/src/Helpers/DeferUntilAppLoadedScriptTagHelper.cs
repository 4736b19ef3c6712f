/*
 * Wraps the body of a script tag that carries the defer-until-app-loaded attribute in a dynamic
 * import of the versioned app bundle, so the inline code runs only after that module has loaded.
 * The helper resolves the bundle's app-relative URL, adds a file version to it, then writes the
 * opening of the import before the existing content and its closing after it.
 */
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.Routing;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Razor.TagHelpers;

namespace PriraTor.WebApps.Web.Helpers;

[HtmlTargetElement("script", Attributes = DeferUntilAppLoadedAttributeName)]
public class DeferUntilAppLoadedScriptTagHelper : TagHelper {
    private const string DeferUntilAppLoadedAttributeName = "defer-until-app-loaded";

    private readonly IFileVersionProvider _fileVersionProvider;
    private readonly IUrlHelperFactory _urlHelperFactory;

    public DeferUntilAppLoadedScriptTagHelper(IFileVersionProvider fileVersionProvider, IUrlHelperFactory urlHelperFactory) {
        _fileVersionProvider = fileVersionProvider;
        _urlHelperFactory = urlHelperFactory;
    }

    [ViewContext, HtmlAttributeNotBound]
    public ViewContext ViewContext { get; set; }

    [HtmlAttributeName(DeferUntilAppLoadedAttributeName)]
    public bool? DeferUntilAppLoaded { get; set; }


    public override void Process(TagHelperContext context, TagHelperOutput output) {
        // A false or null value leaves the script tag exactly as written.
        if (DeferUntilAppLoaded is not true) {
            return;
        }

        var urlHelper = _urlHelperFactory.GetUrlHelper(ViewContext);
        string contentUrl = urlHelper.Content("~/dist/norvetra.js");
        string versionedContentUrl = _fileVersionProvider.AddFileVersionToPath(ViewContext.HttpContext.Request.PathBase,
            contentUrl);

        base.Process(context, output);

        // Doubled braces in the interpolated string produce single braces, so a body of init();
        // becomes import("<versioned url>").then(() => { init(); }); spread over separate lines.
        output.PreContent.AppendLine()
            .AppendHtml($"import(\"{versionedContentUrl}\").then(() => {{");

        output.PostContent.AppendLine().AppendHtml("});").AppendLine();
    }
}
