/*
 * Renders the processing status page for one queue: a card whose header links back to the queue's
 * list view, and then a table with one row for each entry in Model.Items. ExecuteAsync writes the
 * HTML strictly from top to bottom. Each row maps its ProcessorStatus to an icon, a text colour
 * and a tooltip title, lists one button for each stage coloured by its StageStatus, and shows
 * start and finish times as relative text through Humanizer. Every link is built with the injected
 * Url helper from Model.Page and Model.Queue, so both must be set before the view runs.
 */
namespace AspNetCore
{
    #line hidden
    using System;
    using System.Collections.Generic;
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
#line 2 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\Apps\Indexing\Processing.cshtml"
using Humanizer;

#line default
#line hidden
#line 3 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\Apps\Indexing\Processing.cshtml"
using PriraTor.WebApps.Indexing.Domain.Processor;

#line default
#line hidden
    /// <summary>
    /// Each attribute pairs a SHA1 hash with a view path, so ASP.NET Core can tell whether this
    /// compiled view still matches the current Processing.cshtml and _ViewImports.cshtml files.
    /// </summary>
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"4a446cb86a1fb2d075ba6f8ea8cae3d48cb27d1a", @"/Views/Apps/Indexing/Processing.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"300bc6283f8509f6272bb80aedc06f185c5e62dd", @"/Views/_ViewImports.cshtml")]
    public class Views_Apps_Indexing_Processing : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<PriraTor.WebApps.Web.Models.Apps.Indexing.ProcessingSummaryResponse>
    {
        #pragma warning disable 1998
        /// <summary>
        /// Builds the whole response in one pass with no awaits, which is why warning 1998 is
        /// turned off around it. The order of the Write and WriteLiteral calls is the order of the
        /// HTML, so moving a call moves its markup.
        /// </summary>
        public override async Task ExecuteAsync()
        {
            WriteLiteral("\r\n");
            // Model.Queue is dereferenced with no null check. Model.Page is null for a queue whose
            // type no indexing page lists; the title and links then carry no page.
            ViewBag.Title = Model.Page?.Name;
            // ViewBag is dynamic, so a misspelled key here sets a different entry without any
            // compile-time error.
            ViewBag.SubTitle = "Processing Status";
            WriteLiteral(@"
<div class=""card"">
    <div class=""card-header"">
        Status for
        <a");
            // The arguments are the attribute name, its prefix and suffix text with their
            // character offsets in the .cshtml source, and a count of one value part. The offsets
            // only point back to the source and do not change the output.
            BeginWriteAttribute("href", " href=\"", 389, "\"", 471, 1);
#line 9 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\Apps\Indexing\Processing.cshtml"
// Url.Action is given no controller name, so it targets the List action of the current controller.
// WriteAttributeValue HTML-encodes the URL because the literal flag is false.
WriteAttributeValue("", 396, Url.Action("List", new {pageId = Model.Page?.Id, queueId = Model.Queue.Id}), 396, 75, false);

#line default
#line hidden
            // Writes the closing quote and ends the href attribute that was opened above.
            EndWriteAttribute();
            WriteLiteral(">\r\n            <strong>");
#line 10 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\Apps\Indexing\Processing.cshtml"
               // Write HTML-encodes the queue name, so markup characters in it are shown as text.
               Write(Model.Queue.Name);

#line default
#line hidden
            // Declares five columns (Status, Enqueued, Item, Stages, Completed), and each row
            // below must emit exactly five cells in that order to line up.
            WriteLiteral(@"</strong>
        </a>
    </div>
    <div class=""table-responsive"">
        <table class=""table table-striped table-vertical-align-content"">
            <thead>
                <tr>
                    <th class=""text-center"">
                        Status
                    </th>
                    <th>
                        Enqueued
                    </th>
                    <th>
                        Item
                    </th>
                    <th>
                        Stages
                    </th>
                    <th>
                        Completed
                    </th>
                </tr>
            </thead>
            <tbody>
");
#line 40 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\Apps\Indexing\Processing.cshtml"
                 // One table row for each item. An empty list leaves the body empty, and a null
                 // Items throws before any row is written.
                 foreach (var item in Model.Items)
                {

#line default
#line hidden
            WriteLiteral("                    <tr>\r\n                        <td class=\"text-center\">\r\n");
#line 43 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\Apps\Indexing\Processing.cshtml"
                             
                                // icon and textColor start out empty and get a value appended in
                                // the switch, so each row begins with fresh values.
                                string icon = "";
                                string textColor = "";
                                var btnStyle = "btn btn-sm ";
                                // title gets no initial value because every switch branch assigns
                                // it, which meets C#'s definite-assignment rule before its use in
                                // the tooltip.
                                string title;

                                // Maps the item status to display values. For example, Running
                                // gives icon play-circle, class text-primary and title Running.
                                // Enqueued shares text-primary but uses the clock icon.
                                switch (item.Status)
                                {
                                    case ProcessorStatus.Waiting:
                                        icon += "clock";
                                        textColor += "text-warning";
                                        btnStyle += "btn-warning";
                                        title = "Waiting to start";
                                        break;
                                    case ProcessorStatus.Enqueued:
                                        icon += "clock";
                                        textColor += "text-primary";
                                        btnStyle += "btn-primary";
                                        title = "Queued to run";
                                        break;
                                    case ProcessorStatus.Running:
                                        icon += "play-circle";
                                        textColor += "text-primary";
                                        btnStyle += "btn-primary";
                                        title = "Running";
                                        break;

                                    case ProcessorStatus.Successful:
                                        icon += "check-circle";
                                        textColor += "text-success";
                                        btnStyle += "btn-success";
                                        title = "Successful";
                                        break;
                                    case ProcessorStatus.Failed:
                                        icon += "times-circle";
                                        textColor += "text-danger";
                                        btnStyle += "btn-danger";
                                        title = "Failed";
                                        break;
                                    // Any value not named above, including numbers outside the
                                    // enum, lands here. It shows a question icon with no colour
                                    // class and the title Unknown, and the page still renders.
                                    default:
                                        icon += "question";
                                        textColor = textColor ?? "";
                                        btnStyle += "btn-default";
                                        title = "Unknown";
                                        break;
                                }
                            

#line default
#line hidden
            WriteLiteral("                                <span");
            BeginWriteAttribute("class", " class=\"", 4226, "\"", 4256, 1);
#line 85 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\Apps\Indexing\Processing.cshtml"
// Html.Raw writes the class without HTML encoding. Its text only ever comes from the fixed strings
// set in the switch.
WriteAttributeValue("", 4234, Html.Raw(textColor), 4234, 22, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(" data-toggle=\"tooltip\" data-placement=\"top\"");
            BeginWriteAttribute("title", " title=\"", 4300, "\"", 4319, 1);
#line 85 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\Apps\Indexing\Processing.cshtml"
// The tooltip title is encoded like any other non-literal value.
WriteAttributeValue("", 4308, title, 4308, 11, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(">\r\n                                    <font-awesome-icon");
            BeginWriteAttribute("icon", " icon=\"", 4377, "\"", 4403, 1);
#line 86 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\Apps\Indexing\Processing.cshtml"
// The icon name is written as plain attribute text on the font-awesome-icon element. Turning that
// name into a glyph happens outside this view.
WriteAttributeValue("", 4384, icon, 4384, 19, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral("></font-awesome-icon>\r\n                                </span>\r\n");
            // Closes the status cell and opens the Enqueued cell. The tooltip span gives the full
            // timestamp, and its text gives the relative time.
            WriteLiteral("\r\n                        </td>\r\n                        <td>\r\n\r\n                            <span data-toggle=\"tooltip\" data-placement=\"top\"");
            BeginWriteAttribute("title", " title=\"", 4640, "\"", 4709, 1);
#line 108 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\Apps\Indexing\Processing.cshtml"
// When Started is null, GetValueOrDefault formats the default value of its type here, while the
// visible text below stays empty. "F" is the full date and long time pattern of the current
// culture.
WriteAttributeValue("", 4648, item.Started.GetValueOrDefault().ToLocalTime().ToString("F"), 4648, 61, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(">\r\n                                ");
#line 109 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\Apps\Indexing\Processing.cshtml"
                           // Humanizer turns the time into relative text such as "3 hours ago".
                           // The HasValue check makes a missing start render as nothing.
                           Write(item.Started.HasValue ? item.Started.Humanize() : "");

#line default
#line hidden
            WriteLiteral("\r\n                            </span>\r\n                        </td>\r\n                        <td>\r\n                            <a");
            BeginWriteAttribute("href", " href=\"", 4929, "\"", 5035, 1);
#line 112 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\Apps\Indexing\Processing.cshtml"
// Same route values as the header link plus the row's ItemId, sent to the Detail action of the
// current controller.
WriteAttributeValue("", 4936, Url.Action("Detail", new {pageId = Model.Page?.Id, queueId = Model.Queue.Id, itemId = item.ItemId}), 4936, 99, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(">\r\n                                ");
#line 113 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\Apps\Indexing\Processing.cshtml"
                           Write(item.Name);

#line default
#line hidden
            // Closes the Item cell and opens the Stages cell, which holds one small button for
            // each stage.
            WriteLiteral("\r\n                            </a>\r\n                        </td>\r\n                        <td>\r\n");
#line 116 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\Apps\Indexing\Processing.cshtml"
                             
                                // Buttons appear in the order of item.Stages. An empty list gives
                                // an empty cell, and a null list throws.
                                foreach (var stage in item.Stages)
                                {
                                    // stageIcon and style are declared inside the loop, so each
                                    // stage starts from its own empty icon and base button
                                    // classes.
                                    var stageIcon = "";
                                    var style = "btn btn-sm ";

                                    // Cancelled exists only for stages: it gets the ban icon and
                                    // btn-default, and the row switch above has no matching case.
                                    switch (stage.Status)
                                    {
                                        case StageStatus.Waiting:
                                            stageIcon += "clock";
                                            style += "btn-warning";
                                            break;
                                        case StageStatus.Enqueued:
                                            stageIcon += "clock";
                                            style += "btn-primary";
                                            break;
                                        case StageStatus.Running:
                                            stageIcon += "play-circle";
                                            style += "btn-primary";
                                            break;
                                        case StageStatus.Successful:
                                            stageIcon += "check-circle";
                                            style += "btn-success";
                                            break;
                                        case StageStatus.Cancelled:
                                            stageIcon += "ban";
                                            style += "btn-default";
                                            break;
                                        case StageStatus.Failed:
                                            stageIcon += "times-circle";
                                            style += "btn-danger";
                                            break;
                                        default:
                                            // Unlike the row switch, an unlisted StageStatus
                                            // throws here and the rendering of the whole page
                                            // stops, instead of showing a neutral button.
                                            throw new ArgumentOutOfRangeException();
                                    }
                                    
                                    

#line default
#line hidden
            WriteLiteral("                                    <button");
            BeginWriteAttribute("class", " class=\"", 7314, "\"", 7349, 1);
#line 154 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\Apps\Indexing\Processing.cshtml"
// Html.Raw again, fed only from the fixed class strings chosen in the stage switch.
WriteAttributeValue("", 7322, Html.Raw(style), 7322, 27, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(">\r\n                                        <font-awesome-icon");
            BeginWriteAttribute("icon", " icon=\"", 7411, "\"", 7428, 1);
#line 155 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\Apps\Indexing\Processing.cshtml"
WriteAttributeValue("", 7418, stageIcon, 7418, 10, false);

#line default
#line hidden
            EndWriteAttribute();
            // This title goes on the font-awesome-icon element inside the button, not on the
            // button itself, because the icon's tag is still open at this point.
            BeginWriteAttribute("title", " title=\"", 7429, "\"", 7448, 1);
#line 155 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\Apps\Indexing\Processing.cshtml"
WriteAttributeValue("", 7437, stage.Name, 7437, 11, false);

#line default
#line hidden
            EndWriteAttribute();
            // Ends the icon and the button. The loop then continues with the next stage.
            WriteLiteral(@"></font-awesome-icon>
                                        </button>
");
#line 157 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\Apps\Indexing\Processing.cshtml"
                                }

                            

#line default
#line hidden
            // Closes the Stages cell and opens the Completed cell.
            WriteLiteral("                        </td>\r\n                        <td>\r\n");
#line 162 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\Apps\Indexing\Processing.cshtml"
                             // With no finish time the Completed cell stays empty. Both the
                             // tooltip and the duration are written only inside this block.
                             if (item.Finished != null)
                            {

#line default
#line hidden
            WriteLiteral("                                <span data-toggle=\"tooltip\" data-placement=\"top\"");
            BeginWriteAttribute("title", " title=\"", 7783, "\"", 7853, 1);
#line 163 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\Apps\Indexing\Processing.cshtml"
// The null-conditional operator never short-circuits here because of the check above, so the
// tooltip always holds the full local finish time.
WriteAttributeValue("", 7791, item.Finished?.ToLocalTime().ToString("F"), 7791, 62, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(">\r\n                                    ");
#line 164 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\Apps\Indexing\Processing.cshtml"
                               // Relative finish time, for example "5 minutes ago".
                               Write(item.Finished.Humanize());

#line default
#line hidden
            WriteLiteral(" <small>(took ");
#line 164 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\Apps\Indexing\Processing.cshtml"
                                                                               // Subtracting two nullable values gives null if
                                                                               // Started is missing, and GetValueOrDefault then
                                                                               // yields a zero duration. precision: 1 keeps only
                                                                               // the largest unit, so 1 hour 25 minutes shows as "1
                                                                               // hour".
                                                                               Write((item.Finished - item.Started).GetValueOrDefault().Humanize(precision:1));

#line default
#line hidden
            WriteLiteral(")</small>\r\n                                </span>\r\n");
#line 166 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\Apps\Indexing\Processing.cshtml"
                            }

#line default
#line hidden
            // Closes the last cell and the row. There is one row for each item.
            WriteLiteral("                        </td>\r\n                    </tr>\r\n");
#line 169 "D:\Source\PriraTor\prirator-ria\PriraTor.WebApp.Core\Views\Apps\Indexing\Processing.cshtml"
                }

#line default
#line hidden
            // Closes the table and the card opened before the loop.
            WriteLiteral("            </tbody>\r\n        </table>\r\n    </div>\r\n</div>\r\n");
        }
        #pragma warning restore 1998
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        /// <summary>
        /// Set through dependency injection before ExecuteAsync runs. It builds the List and Detail
        /// links above.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        /// <summary>
        /// Typed to the page model, and set by injection like Url. This view uses it only for
        /// Html.Raw on the class attributes.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<PriraTor.WebApps.Web.Models.Apps.Indexing.ProcessingSummaryResponse> Html { get; private set; }
    }
}
#pragma warning restore 1591
