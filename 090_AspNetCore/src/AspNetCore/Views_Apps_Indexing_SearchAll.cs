/*
 * Renders the search page for all items, which sets a fixed title and subtitle in ViewBag and
 * writes one indexing-search-all element whose term attribute carries Model.Term. The page does no
 * searching itself and only hands the current term to that element. It therefore appears filled
 * when the model carries a term and, when Term is null, the attribute is left out.
 */
namespace AspNetCore
{
    #line hidden
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
#line 1 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\_ViewImports.cshtml"
using Microsoft.AspNetCore.Identity;

#line default
#line hidden
#line 2 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\_ViewImports.cshtml"
using PriraTor.WebApps.Web.Features.Authentication;

#line default
#line hidden
#line 3 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\_ViewImports.cshtml"
using PriraTor.WebApps.Web.Features.Authentication.Models;

#line default
#line hidden
#line 4 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\_ViewImports.cshtml"
using PriraTor.WebApps.Web.Features.Authentication.Validators;

#line default
#line hidden
#line 5 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\_ViewImports.cshtml"
using PriraTor.WebApps.Web.Features.Authentication.ViewModels;

#line default
#line hidden
#line 6 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\_ViewImports.cshtml"
using PriraTor.WebApps.Web.Features.Authentication.Views;

#line default
#line hidden
#line 7 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\_ViewImports.cshtml"
using PriraTor.WebApps.Web.Features.Octopus.Models;

#line default
#line hidden
#line 8 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\_ViewImports.cshtml"
using PriraTor.WebApps.Web.Entities;

#line default
#line hidden
#line 9 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\_ViewImports.cshtml"
using PriraTor.WebApps.Web.Features.Entities;

#line default
#line hidden
#line 10 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\_ViewImports.cshtml"
using PriraTor.WebApps.Web.Features.Ria.Models;

#line default
#line hidden
#line 11 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\_ViewImports.cshtml"
using PriraTor.WebApps.Web.Features.Ria.Services;

#line default
#line hidden
#line 12 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\_ViewImports.cshtml"
using Microsoft.AspNetCore.Mvc.ViewFeatures;

#line default
#line hidden
#line 13 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\_ViewImports.cshtml"
using PriraTor.WebApps.Web.Models;

#line default
#line hidden
#line 14 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\_ViewImports.cshtml"
using PriraTor.WebApps.Web.Models.Account;

#line default
#line hidden
#line 15 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\_ViewImports.cshtml"
using Microsoft.AspNetCore.Identity;

#line default
#line hidden
#line 16 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\_ViewImports.cshtml"
using PriraTor.WebApps.Web.Models.AppDefinitions;

#line default
#line hidden
#line 17 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\_ViewImports.cshtml"
using PriraTor.WebApps.Web.Models.ItemDerivatives;

#line default
#line hidden
#line 18 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\_ViewImports.cshtml"
using PriraTor.WebApps.Web.Models.ItemFiles;

#line default
#line hidden
#line 19 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\_ViewImports.cshtml"
using PriraTor.WebApps.Web.Models.ItemMetadata;

#line default
#line hidden
#line 20 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\_ViewImports.cshtml"
using PriraTor.WebApps.Web.Models.ItemProperties;

#line default
#line hidden
#line 21 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\_ViewImports.cshtml"
using PriraTor.WebApps.Web.Models.Items;

#line default
#line hidden
#line 22 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\_ViewImports.cshtml"
using PriraTor.WebApps.Web.Models.Management;

#line default
#line hidden
#line 23 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\_ViewImports.cshtml"
using PriraTor.WebApps.Web.Models.News;

#line default
#line hidden
#line 24 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\_ViewImports.cshtml"
using PriraTor.WebApps.Web.Models.Pages;

#line default
#line hidden
#line 25 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\_ViewImports.cshtml"
using PriraTor.WebApps.Web.Models.Queues;

#line default
#line hidden
#line 26 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\_ViewImports.cshtml"
using PriraTor.WebApps.Web.Models.Reporting;

#line default
#line hidden
#line 27 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\_ViewImports.cshtml"
using PriraTor.WebApps.Web.Models.Users;

#line default
#line hidden
#line 28 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\_ViewImports.cshtml"
using PriraTor.WebApps.Web.ViewComponents.NewsViewComponent;

#line default
#line hidden
#line 29 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\_ViewImports.cshtml"
using Microsoft.AspNetCore.Identity;

#line default
#line hidden
#line 30 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\_ViewImports.cshtml"
using PriraTor.WebApps.Web.Filters;

#line default
#line hidden
#line 31 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\_ViewImports.cshtml"
using PriraTor.WebApps.Web.Middleware;

#line default
#line hidden
#line 32 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\_ViewImports.cshtml"
using PriraTor.WebApps.Web.Mapping;

#line default
#line hidden
    /// <summary>
    /// The hashes tie this compiled view to SearchAll.cshtml and to the shared _ViewImports.cshtml.
    /// </summary>
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"b4f9c7866e55ba5778586322318fdb271b5d8301", @"/Views/Apps/Indexing/SearchAll.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"300bc6283f8509f6272bb80aedc06f185c5e62dd", @"/Views/_ViewImports.cshtml")]
    public class Views_Apps_Indexing_SearchAll : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<PriraTor.WebApps.Web.Models.Apps.Indexing.SearchAllModel>
    {
        #pragma warning disable 1998
        /// <summary>
        /// No awaits. It sets the ViewBag entries and then writes the element, in that order.
        /// </summary>
        public override async Task ExecuteAsync()
        {
            WriteLiteral("\r\n");
            // Fixed heading strings that do not depend on the model.
            ViewBag.Title = "Search";
            ViewBag.SubTitle = "RIA ITEMS";
            // Opens the element. The term attribute is added before the tag is closed.
            WriteLiteral("\r\n<indexing-search-all");
            // Attribute name, prefix and closing quote with their character offsets in
            // SearchAll.cshtml, and a single value part.
            BeginWriteAttribute("term", " term=\"", 157, "\"", 175, 1);
#line 6 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\Apps\Indexing\SearchAll.cshtml"
// The term is HTML-encoded, so a term such as a "b" is written as a &quot;b&quot;. A null Term,
// being the only value part, drops the attribute.
WriteAttributeValue("", 164, Model.Term, 164, 11, false);

#line default
#line hidden
            EndWriteAttribute();
            // The element has no inner content, and only the attribute carries data to it.
            WriteLiteral("></indexing-search-all>");
        }
        #pragma warning restore 1998
        /// <summary>
        /// Properties marked RazorInject are set through dependency injection before ExecuteAsync
        /// runs.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<PriraTor.WebApps.Web.Models.Apps.Indexing.SearchAllModel> Html { get; private set; }
    }
}
#pragma warning restore 1591
