#pragma warning disable 1591
namespace AspNetCore
{
    using System.Linq;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;

    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"8a1572145d530599ca8f9ed739715a1a5e0fb3ff", @"/Views/Apps/Dashboard/Index.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"300bc6283f8509f6272bb80aedc06f185c5e62dd", @"/Views/_ViewImports.cshtml")]
    public class Views_Apps_Dashboard_Index : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<PriraTor.WebApps.Web.Models.Apps.Dashboard.DPDPageModel>
    {
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
            ViewBag.Title = Model.Name;
            ViewBag.HideHeading = true;
            
            #line 3 "/Views/Apps/Dashboard/Index.cshtml"
  
    Layout = "~/Views/Shared/_Layout.cshtml";

#line default
#line hidden
            WriteLiteral(@"
<div >
    <button type=""button"" class=""btn btn-outline-primary btn-sm float-right"" id=""btnRefreshData"">
        <font-awesome-icon icon=""sync""></font-awesome-icon>&nbsp;Refresh
    </button>
    <dashboard-view-parameters></dashboard-view-parameters>
    <button type=""button""");
            BeginWriteAttribute("style", " style=\"", 467, "\"", 558, 4);
            WriteAttributeValue("", 475, "display:", 475, 8, true);
            WriteAttributeValue(" ", 483, "inline;", 484, 8, true);
            WriteAttributeValue(" ", 491, "visibility:", 492, 12, true);
#line 10 "/Views/Apps/Dashboard/Index.cshtml"
WriteAttributeValue(" ", 503, Html.Raw(Model.Fields.Any() ? "visible" : "hidden"), 504, 54, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(@"
            class=""btn btn-outline-primary btn-sm""
            id=""btnEditFields""
            onclick=""$('.edit-fields-modal').modal('show')"">
        <font-awesome-icon icon=""edit""></font-awesome-icon>&nbsp;Edit Fields
    </button>
</div>

<div class=""modal fade edit-fields-modal"" tabindex=""-1"" role=""dialog"">
    <div class=""modal-dialog modal-lg"" role=""document"">
        <div class=""modal-content"">
            <div class=""modal-header"">
                <h4 class=""modal-title"">Edit Field values</h4>
                <button type=""button"" class=""close"" data-dismiss=""modal"" aria-label=""Close"">
                    <span aria-hidden=""true"">&times;</span>
                </button>
            </div>
            <div class=""modal-body"">
");
#line 27 "/Views/Apps/Dashboard/Index.cshtml"
                 using (Html.BeginForm("DashboardFields", "DPD", new { urlname = Model.UrlName }, FormMethod.Post, false, new { id = "NORVETRA-MetaData-Form" }))
                {

#line default
#line hidden
#line 29 "/Views/Apps/Dashboard/Index.cshtml"
               Write(Html.Partial("_RenderFields", Model.Fields.ToList(), new ViewDataDictionary(ViewData){ 
                        { "urlname", Model.UrlName },
                        { "VueFields", Model.VueFields }
                    }));

#line default
#line hidden
#line 32 "/Views/Apps/Dashboard/Index.cshtml"
                                                                                                                                       
                }

#line default
#line hidden
            WriteLiteral(@"                <norvetra-modal-section></norvetra-modal-section>
            </div>
            <div class=""modal-footer"">
                <button type=""button"" id=""btnUpdateData"" class=""btn btn-success"" onclick=""$('.edit-fields-modal').modal('hide')"">
                    <font-awesome-icon icon=""save""></font-awesome-icon>&nbsp;Update values
                </button>
            </div>
        </div>
    </div>
</div>
<dashboard-view");
            BeginWriteAttribute("page-id", " page-id=\"", 2131, "\"", 2155, 1);
#line 50 "/Views/Apps/Dashboard/Index.cshtml"
WriteAttributeValue("", 2141, Model.UrlName, 2141, 14, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(@"></dashboard-view>
<script>
    $(document).ready(function () {
        $(""#btnRefreshData"").on('click', function () {
            window.store.dispatch(""page/dashboard/actions/loadDataTiles"");
        });

        $(""#btnUpdateData"").on('click', async function () {
            var form = $('#NORVETRA-MetaData-Form');
            var formCollection = form.serializeArray();
            await window.store.dispatch(""page/dashboard/actions/setFieldData"", formCollection);
            window.store.dispatch(""page/dashboard/actions/loadDataTiles"");
        });
    });
    
</script>");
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
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<PriraTor.WebApps.Web.Models.Apps.Dashboard.DPDPageModel> Html { get; private set; }
    }
}
#pragma warning restore 1591
