/*
 * Renders the indexing search page, which sets a fixed title and subtitle in ViewBag and writes
 * one indexing-search element carrying the model's PageId and QueueId as page-id and queue-id
 * attributes. The view does no searching itself. Whatever handles that element on the client gets
 * the two ids only through these attributes, so renaming either attribute has to be matched there.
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
    /// These hashes let ASP.NET Core check that this compiled view still matches Search.cshtml and
    /// the shared _ViewImports.cshtml.
    /// </summary>
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"3a0db7f84f19a5050fd31052b3d0a3a0ed6fcada", @"/Views/Apps/Indexing/Search.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"300bc6283f8509f6272bb80aedc06f185c5e62dd", @"/Views/_ViewImports.cshtml")]
    public class Views_Apps_Indexing_Search : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<PriraTor.WebApps.Web.Models.Apps.Indexing.SearchModel>
    {
        #pragma warning disable 1998
        /// <summary>
        /// Runs top to bottom with no awaits. It sets the ViewBag values first and then writes the
        /// element with its two attributes.
        /// </summary>
        public override async Task ExecuteAsync()
        {
            WriteLiteral("\r\n");
            // Fixed strings, so every use of this page shows the same heading whatever ids the
            // model holds.
            ViewBag.Title = "Search";
            ViewBag.SubTitle = "Indexing (RIA) Pages";
            // Opens the custom element. Its closing tag is written only after both attributes.
            WriteLiteral("\r\n<indexing-search");
            // Attribute name, prefix with its source offset, closing quote with its offset, and
            // one value part. The offsets only map back to Search.cshtml.
            BeginWriteAttribute("page-id", " page-id=\"", 161, "\"", 184, 1);
#line 6 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\Apps\Indexing\Search.cshtml"
// The value is HTML-encoded. Under Razor's conditional attributes, a null PageId as the only value
// part leaves the page-id attribute out instead of writing it empty.
WriteAttributeValue("", 171, Model.PageId, 171, 13, false);

#line default
#line hidden
            EndWriteAttribute();
            // queue-id follows page-id directly, and the prefix's leading space keeps the two
            // attributes apart.
            BeginWriteAttribute("queue-id", " queue-id=\"", 185, "\"", 210, 1);
#line 6 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\Apps\Indexing\Search.cshtml"
// Encoded the same way as PageId. A null value drops the queue-id attribute.
WriteAttributeValue("", 196, Model.QueueId, 196, 14, false);

#line default
#line hidden
            EndWriteAttribute();
            // The element is written with no child content, so everything shown inside it has to
            // come from outside this view.
            WriteLiteral("></indexing-search>");
        }
        #pragma warning restore 1998
        /// <summary>
        /// Properties marked RazorInject are filled through dependency injection before
        /// ExecuteAsync runs.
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
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<PriraTor.WebApps.Web.Models.Apps.Indexing.SearchModel> Html { get; private set; }
    }
}
#pragma warning restore 1591
