#pragma warning disable 1591
namespace AspNetCore
{
    using Microsoft.AspNetCore.Mvc.Rendering;

    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"28d4900b704796eefcb5f002d984cf0ea7a62183", @"/Views/Apps/Forms/VerificationRequired.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"300bc6283f8509f6272bb80aedc06f185c5e62dd", @"/Views/_ViewImports.cshtml")]
    public class Views_Apps_Forms_VerificationRequired : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<PriraTor.WebApps.Web.Models.Apps.Forms.SavedModel>
    {
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
#line 2 "/Views/Apps/Forms/VerificationRequired.cshtml"
  
    if (Model.IsEmbedded)
    {
        Layout = "_LayoutEmbedded.cshtml";
    }
    else
    {
        ViewBag.Title = Model.Page.Name;
    }

    if (!string.IsNullOrEmpty(Model.CssUrl))
    {
        ViewBag.DfaCustomCss = Model.CssUrl;
    }            

#line default
#line hidden
            WriteLiteral("\r\n\r\n");
#line 18 "/Views/Apps/Forms/VerificationRequired.cshtml"
Write(await Html.PartialAsync("_VerificationRequired", Model));

#line default
#line hidden
        }
        #pragma warning restore 1998
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<PriraTor.WebApps.Web.Models.Apps.Forms.SavedModel> Html { get; private set; }
    }
}
#pragma warning restore 1591
