/*
 * Renders the detail page for one indexing item: a viewer that receives the item's client model as
 * camel-cased JSON, a fields column beside it, an optional block of large grids, a move-to
 * control, submission controls and a set of hidden inputs that client scripts fill before posting.
 * ExecuteAsync writes the markup top to bottom. It uses HasLargeGridField both for the height
 * arithmetic and to choose where the large grids go: inside the viewer column, or in a full-width
 * row below both columns. Three script blocks pass through DeferUntilAppLoadedScriptTagHelper,
 * each with its own instance and DeferUntilAppLoaded value. After the main form closes, every
 * MetadataCaptureFrontendModel found among the actions' frontends gets its own portal and form.
 */
namespace AspNetCoreGeneratedDocument
{
    using System;
    using System.Collections.Generic;
    using System.IO.Pipelines;
    using System.Linq;
    using System.Net.Http;
    using System.Security.Claims;
    using System.Text.Encodings.Web;
    using System.Text.Json;
    using System.Text.Json.Nodes;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Authentication;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Html;
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Localization;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using Microsoft.AspNetCore.Routing;
#nullable restore
#line 1 "/Views/Apps/Indexing/Detail.cshtml"
using PriraTor.WebApps.Administration.Fields;

#line default
#line hidden
#nullable disable
    using PriraTor.WebApps.Web;
    using PriraTor.WebApps.Web.Extensions;
    using PriraTor.WebApps.Web.Helpers;
    using PriraTor.WebApps.Web.Models;
    using PriraTor.WebApps.Web.Models.Accounts;
    using PriraTor.WebApps.Web.Models.Apps;
    using PriraTor.WebApps.Web.Models.Shared.Fields;
    using PriraTor.WebApps.Web.ModelView.Forms;
    using PriraTor.WebApps.Web.Services;
    using PriraTor.WebApps.Web.Services.Jobs;
    using PriraTor.WebApps.Web.Tasks;
    using Microsoft.AspNetCore.Razor;
    using Microsoft.AspNetCore.Razor.Runtime.TagHelpers;
#nullable restore
#line 2 "/Views/Apps/Indexing/Detail.cshtml"
using Newtonsoft.Json;

#line default
#line hidden
#nullable disable
#nullable restore
#line 3 "/Views/Apps/Indexing/Detail.cshtml"
using Newtonsoft.Json.Serialization;

#line default
#line hidden
#nullable disable
#nullable restore
#line 4 "/Views/Apps/Indexing/Detail.cshtml"
using System.Linq;

#line default
#line hidden
#nullable disable
#nullable restore
#line 5 "/Views/Apps/Indexing/Detail.cshtml"
using PriraTor.WebApps.Web.Models.Apps.Indexing;

#line default
#line hidden
#nullable disable
#nullable restore
#line 6 "/Views/Apps/Indexing/Detail.cshtml"
using PriraTor.WebApps.Web.Models.Apps.Indexing.FrontEnds;

#line default
#line hidden
#nullable disable
    /// <summary>
    /// Each checksum attribute pairs a SHA-256 hash with a view path, and the identifier attribute
    /// names the view path under which this page is registered.
    /// </summary>
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"6d35156bbad7175b3edb33a6b5e406c08937b06e8c53d440da2b3309538b9eac", @"/Views/Apps/Indexing/Detail.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"0f57b63574ced16c5aab157c4a78a8b9a7e5b249e15a47358c39f04294854f39", @"/Views/_ViewImports.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/Apps/Indexing/Detail.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Views_Apps_Indexing_Detail : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<PriraTor.WebApps.Web.Models.Apps.Indexing.DetailModel>
    {
        /// <summary>
        /// A shared, immutable type="application/javascript" attribute, added to each of the three
        /// script tag helper contexts below.
        /// </summary>
        private static readonly global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute __tagHelperAttribute_0 = new global::Microsoft.AspNetCore.Razor.TagHelpers.TagHelperAttribute("type", new global::Microsoft.AspNetCore.Html.HtmlString("application/javascript"), global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
        #line hidden
        #pragma warning disable 0169
        private string __tagHelperStringValueBuffer;
        #pragma warning restore 0169
        /// <summary>
        /// Holds the context of the script element being processed. Begin replaces it and End
        /// restores the previous one, so it is only meaningful between those two calls.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext;
        /// <summary>
        /// One runner is reused for every script element on the page; it runs whichever tag helpers
        /// were added to the current context.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager = null;
        /// <summary>
        /// Lazily creates the scope manager with the page's own start and end writing-scope
        /// delegates. Content written inside a Begin callback is then buffered for the tag helper
        /// rather than sent straight to the response.
        /// </summary>
        private global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __tagHelperScopeManager
        {
            get
            {
                if (__backed__tagHelperScopeManager == null)
                {
                    __backed__tagHelperScopeManager = new global::Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager(StartTagHelperWritingScope, EndTagHelperWritingScope);
                }
                return __backed__tagHelperScopeManager;
            }
        }
        /// <summary>
        /// Reassigned by CreateTagHelper before each script block, so the three blocks never share
        /// an instance or its DeferUntilAppLoaded setting.
        /// </summary>
        private global::PriraTor.WebApps.Web.Helpers.DeferUntilAppLoadedScriptTagHelper __PriraTor_WebApps_Web_Helpers_DeferUntilAppLoadedScriptTagHelper;
        #pragma warning disable 1998
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
            WriteLiteral("\r\n");
            WriteLiteral("\r\n");
#nullable restore
#line 10 "/Views/Apps/Indexing/Detail.cshtml"
  
    // Model.Page is dereferenced here and throughout without a null check, so a DetailModel
    // without a Page fails before any body markup is written.
    ViewBag.PageId = Model.Page.Id;
    ViewBag.Title = Model.Page.Name;
    ViewBag.HideHeading = true;

    // Camel-casing turns a property such as ClientModel.Name into "name" in the JSON. The
    // resulting string becomes the viewer's payload attribute and is HTML-encoded when written
    // there.
    var item = JsonConvert.SerializeObject(Model.ClientModel, new JsonSerializerSettings
    {
        ContractResolver = new CamelCasePropertyNamesContractResolver()
    });

    // Stays empty unless the group allows moving and has at least one enabled member. The move-to
    // control is guarded by the same condition, so it never receives the empty string.
    var membersString = "";
    // The property pattern is false for a null Group, so Members is only read when a group exists
    // and CanMoveItems is true.
    if (Model.Page.Group is {CanMoveItems: true} && Model.Page.Group.Members.Any(m => m.Enabled))
    {
        // Only enabled members are serialized, as a camel-cased JSON array. With three members of
        // which one is disabled, the array has two entries.
        membersString = JsonConvert.SerializeObject(Model.Page.Group.Members.Where(m => m.Enabled).ToList(), new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        });
    }

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n<norvetra-form>\r\n    <div class=\"row px-0\">\r\n        <div class=\"col\">\r\n");
#nullable restore
#line 35 "/Views/Apps/Indexing/Detail.cshtml"
             // The anonymous object adds SourceQueueId and Filter as route values, taking their
             // names from the member names. pageId, queueId and itemId are named explicitly.
             using (Html.BeginForm("Process", "Indexing", new {pageId = Model.Page.Id, queueId = Model.Queue.Id, itemId = Model.Item.Id, Model.SourceQueueId, ViewBag.Filter}, FormMethod.Post, null, htmlAttributes: new {@class = "NORVETRA-MetaData-Form"}))
            {

#line default
#line hidden
#nullable disable
            WriteLiteral("                <div class=\"row\">\r\n");
#nullable restore
#line 38 "/Views/Apps/Indexing/Detail.cshtml"
                     // All heights are in vh units. With no large grid, the viewer and fields
                     // columns both get 100vh and the grid style stays empty. With a large grid
                     // and no configured height, the viewer gets 85vh and the grids 15vh. With
                     // GridFieldsHeight "30", the split is 70vh and 30vh.
                     int columnWidth = 100;
                    var defaultGridFieldsHeight = 15;

                    var viewerHeightStyle = columnWidth + "vh";
                    var fieldsHeightStyle = columnWidth + "vh";
                    var gridFieldsHeightStyle = "";

                    // Only enabled Grid or TableGrid fields at TopOrLeft count here; grids at
                    // BottomOrRight stay in the fields column and do not shrink the viewer.
                    if (HasLargeGridField())
                    {
                        gridFieldsHeightStyle = defaultGridFieldsHeight + "vh";

                        // Convert.ToInt32 on this string throws FormatException when the value is
                        // not an integer, so GridFieldsHeight must be empty or numeric.
                        if (!string.IsNullOrEmpty(Model.Page.GridFieldsHeight))
                        {
                            defaultGridFieldsHeight = Convert.ToInt32(Model.Page.GridFieldsHeight);
                            viewerHeightStyle = (columnWidth - defaultGridFieldsHeight) + "vh";
                            gridFieldsHeightStyle = defaultGridFieldsHeight + "vh";
                        }
                        else
                        {
                            viewerHeightStyle = (columnWidth - defaultGridFieldsHeight) + "vh";
                            gridFieldsHeightStyle = defaultGridFieldsHeight + "vh";
                        }

                        // When the grids span the full width below both columns, the fields column
                        // is shortened to the viewer's height. This leaves room for the grid row
                        // under both columns.
                        if (Model.Page.UseFullWidthGrids)
                        {
                            fieldsHeightStyle = viewerHeightStyle;
                        }
                    }

                    // The viewer takes whatever remains of the 12-column grid row. For example, a
                    // FieldsColWidth of 4 gives col-md-8 here and col-md-4 for the fields column.
                    var columnSize = 12 - Convert.ToInt32(Model.Page.FieldsColWidth);

#line default
#line hidden
#nullable disable
                WriteLiteral("                    <div id=\"norvetra-ria-detail-viewer\"");
                // The last argument is the number of WriteAttributeValue calls before
                // EndWriteAttribute. Here there are two: the literal "col-md-" and columnSize.
                BeginWriteAttribute("class", " class=\"", 3417, "\"", 3447, 2);
                WriteAttributeValue("", 3425, "col-md-", 3425, 7, true);
#nullable restore
#line 69 "/Views/Apps/Indexing/Detail.cshtml"
WriteAttributeValue("", 3432, columnSize, 3432, 15, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                WriteLiteral(">\r\n                        <div");
                // The five parts join into, for example, height: calc(85vh - 56px);. Each part
                // written with a space prefix adds that space, which keeps the calc expression's
                // operators separated.
                BeginWriteAttribute("style", " style=\"", 3479, "\"", 3527, 5);
                WriteAttributeValue("", 3487, "height:", 3487, 7, true);
                WriteAttributeValue(" ", 3494, "calc(", 3495, 6, true);
#nullable restore
#line 71 "/Views/Apps/Indexing/Detail.cshtml"
WriteAttributeValue("", 3500, viewerHeightStyle, 3500, 18, false);

#line default
#line hidden
#nullable disable
                WriteAttributeValue(" ", 3518, "-", 3519, 2, true);
                WriteAttributeValue(" ", 3520, "56px);", 3521, 7, true);
                EndWriteAttribute();
                WriteLiteral(" class=\"pt-3\">\r\n                            <ria-viewer");
                // The JSON string is attribute-encoded here, so its quotes cannot end the payload
                // attribute early.
                BeginWriteAttribute("payload", " payload=\"", 3583, "\"", 3620, 1);
#nullable restore
#line 72 "/Views/Apps/Indexing/Detail.cshtml"
WriteAttributeValue("", 3593, item, 3593, 27, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                WriteLiteral("></ria-viewer>\r\n                        </div>\r\n");
#nullable restore
#line 74 "/Views/Apps/Indexing/Detail.cshtml"
                         // The in-column grid block and the full-width block at 409 test opposite
                         // values of UseFullWidthGrids, so at most one of them renders. Both use
                         // the norvetra-ria-detail-large-grids id.
                         if (!Model.Page.UseFullWidthGrids && HasLargeGridField())
                        {

#line default
#line hidden
#nullable disable
                // The height is only the grid share, for example 15vh. Unlike the viewer and
                // fields columns, it has no 56px subtraction.
                WriteLiteral("                            <div id=\"norvetra-ria-detail-large-grids\" class=\"ria-viewer-scrollbars pt-3\"");
                BeginWriteAttribute("style", " style=\"", 3879, "\"", 3917, 2);
                WriteAttributeValue("", 3887, "height:", 3887, 7, true);
#nullable restore
#line 76 "/Views/Apps/Indexing/Detail.cshtml"
WriteAttributeValue(" ", 3894, gridFieldsHeightStyle, 3895, 22, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                WriteLiteral(">\r\n                                ");
#nullable restore
#line 77 "/Views/Apps/Indexing/Detail.cshtml"
                           // The filter matches HasLargeGridField exactly, so this block only
                           // renders when the list is non-empty. The copied ViewDataDictionary
                           // keeps keys such as isGrid and container out of the page's own
                           // ViewData. Unlike the full-width variant, this call does not pass
                           // columnCount.
                           Write(await Html.PartialAsync("_RenderFields", Model.Fields.Where(f => !f.Disabled).Where(f => f.FieldType == FieldTypes.Grid || f.FieldType == FieldTypes.TableGrid).Where(f => f.GridPosition == GridPosition.TopOrLeft).ToList(), new ViewDataDictionary(ViewData)
                            {
                                {"isGrid", "true"},
                                {"urlname", Model.Page.Id},
                                {"container", Model.Page.Id + "-LargeGrid"},
                                {"watchViewer", "true"},
                                {"entityId", Model.Item.Id}
                            }));

#line default
#line hidden
#nullable disable
                WriteLiteral("\r\n                            </div>\r\n");
#nullable restore
#line 87 "/Views/Apps/Indexing/Detail.cshtml"
                        }

#line default
#line hidden
#nullable disable
                // FieldsColWidth is written as given, so it must be a valid Bootstrap column
                // count. Together with columnSize it adds up to 12.
                WriteLiteral("                    </div>\r\n                    <div id=\"norvetra-ria-detail-fields\"");
                BeginWriteAttribute("class", " class=\"", 4888, "\"", 4970, 5);
                WriteAttributeValue("", 4896, "pt-3", 4896, 4, true);
                WriteAttributeValue(" ", 4900, "col-md-", 4901, 8, true);
#nullable restore
#line 91 "/Views/Apps/Indexing/Detail.cshtml"
WriteAttributeValue("", 4908, Model.Page.FieldsColWidth, 4908, 26, false);

#line default
#line hidden
#nullable disable
                WriteAttributeValue(" ", 4934, "ria-viewer-scrollbars", 4935, 22, true);
                WriteAttributeValue(" ", 4956, "border-bottom", 4957, 14, true);
                EndWriteAttribute();
                // Same calc form as the viewer. fieldsHeightStyle equals the viewer height only
                // when full-width grids are used; otherwise it stays 100vh.
                BeginWriteAttribute("style", " style=\"", 4971, "\"", 5019, 5);
                WriteAttributeValue("", 4979, "height:", 4979, 7, true);
                WriteAttributeValue(" ", 4986, "calc(", 4987, 6, true);
#nullable restore
#line 91 "/Views/Apps/Indexing/Detail.cshtml"
WriteAttributeValue("", 4992, fieldsHeightStyle, 4992, 18, false);

#line default
#line hidden
#nullable disable
                WriteAttributeValue(" ", 5010, "-", 5011, 2, true);
                WriteAttributeValue(" ", 5012, "56px);", 5013, 7, true);
                EndWriteAttribute();
                WriteLiteral(">\r\n");
#nullable restore
#line 93 "/Views/Apps/Indexing/Detail.cshtml"
                             if (Model.Page.ShowFieldsHeader)
                            {

#line default
#line hidden
#nullable disable
                WriteLiteral("                            <h2>\r\n                                <small>Fields</small>\r\n                            </h2>\r\n");
#nullable restore
#line 98 "/Views/Apps/Indexing/Detail.cshtml"
                            }

#line default
#line hidden
#nullable disable
#nullable restore
#line 99 "/Views/Apps/Indexing/Detail.cshtml"
                             // Same test as the one that filled membersString, so the
                             // members-string attribute always holds a JSON array here.
                             if (Model.Page.Group is {CanMoveItems: true} && Model.Page.Group.Members.Any(m => m.Enabled))
                            {

#line default
#line hidden
#nullable disable
                WriteLiteral("                            <indexing-move-to-control");
                // Each attribute after page-id carries a line break and indentation in its prefix,
                // so the control's attributes appear on separate lines in the output.
                BeginWriteAttribute("page-id", " page-id=\"", 5477, "\"", 5501, 1);
#nullable restore
#line 101 "/Views/Apps/Indexing/Detail.cshtml"
WriteAttributeValue("", 5487, Model.Page.Id, 5487, 14, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                BeginWriteAttribute("control-name", " \r\n                                control-name=\"", 5502, "\"", 5580, 1);
#nullable restore
#line 102 "/Views/Apps/Indexing/Detail.cshtml"
WriteAttributeValue("", 5551, Model.Page.Group.ControlName, 5551, 29, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                BeginWriteAttribute("action-url", " \r\n                                action-url=\"", 5581, "\"", 5753, 1);
#nullable restore
#line 103 "/Views/Apps/Indexing/Detail.cshtml"
// The move URL carries the itemId, SourceQueueId and Filter as route values, and Html.Raw writes
// it without further HTML encoding.
WriteAttributeValue("", 5628, Html.Raw(Url.Action("MoveItem", new {itemId = Model.Item.Id, Model.SourceQueueId, ViewBag.Filter})), 5628, 125, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                BeginWriteAttribute("members-string", "\r\n                                members-string=\"", 5754, "\"", 5818, 1);
#nullable restore
#line 104 "/Views/Apps/Indexing/Detail.cshtml"
// The JSON array of enabled members is attribute-encoded in the same way as the viewer payload.
WriteAttributeValue("", 5804, membersString, 5804, 14, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                WriteLiteral("\r\n                            >\r\n                            </indexing-move-to-control>\r\n");
#nullable restore
#line 106 "/Views/Apps/Indexing/Detail.cshtml"
                            }

#line default
#line hidden
#nullable disable
                WriteLiteral("                        ");
#nullable restore
#line 107 "/Views/Apps/Indexing/Detail.cshtml"
                   // && binds tighter than ||, so the list holds Grid or TableGrid fields at
                   // BottomOrRight plus every non-grid field, whatever its position. A TableGrid
                   // at TopOrLeft is excluded because the large-grid block renders it. No Disabled
                   // check is applied here, unlike the large-grid partials.
                   Write(await Html.PartialAsync("_RenderFields", Model.Fields.Where(f => (f.FieldType == FieldTypes.Grid || f.FieldType == FieldTypes.TableGrid) && f.GridPosition == GridPosition.BottomOrRight || f.FieldType != FieldTypes.Grid && f.FieldType != FieldTypes.TableGrid).ToList(), new ViewDataDictionary(ViewData)
                        {
                            {"urlname", Model.Page.Id},
                            {"VueFields", Model.VueFields},
                            {"splitLargeGrids", true},
                            {"columnCount", Model.ColumnCount},
                            {"watchViewer", "true"},
                            {"entityId", Model.Item.Id}
                        }));

#line default
#line hidden
#nullable disable
                // Validation progress uses Model.Page.Id as its container, the same value the
                // field partials receive as urlname.
                WriteLiteral("\r\n                        <indexing-submission-controls");
                BeginWriteAttribute("invalid-fields-modal", " invalid-fields-modal=\"", 6778, "\"", 6830, 1);
#nullable restore
#line 116 "/Views/Apps/Indexing/Detail.cshtml"
WriteAttributeValue("", 6801, Model.ShowInvalidFieldsModal, 6801, 29, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                WriteLiteral("></indexing-submission-controls>\r\n                        <validation-progress");
                BeginWriteAttribute("container", " container=\"", 6909, "\"", 6935, 1);
#nullable restore
#line 117 "/Views/Apps/Indexing/Detail.cshtml"
WriteAttributeValue("", 6921, Model.Page.Id, 6921, 14, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                WriteLiteral("></validation-progress>\r\n                        <indexing-submission-payload></indexing-submission-payload>\r\n                        <p>\r\n                            <a");
                // A count of zero with no value calls writes an empty class attribute on the back
                // link.
                BeginWriteAttribute("class", " class=\"", 7105, "\"", 7113, 0);
                EndWriteAttribute();
                BeginWriteAttribute("href", " href=\"", 7114, "\"", 7209, 1);
#nullable restore
#line 120 "/Views/Apps/Indexing/Detail.cshtml"
// The back link passes the queue id as queueId and keeps the current filter, so the list reopens
// with the same filter.
WriteAttributeValue("", 7121, Url.Action("List", "Indexing", new {queueId = Model.Queue.Id, ViewBag.Filter}), 7121, 88, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                // Each bus handler in the second script finds its inputs by id: split fills
                // splitPageNumber, copyMetadata and newDocumentName; edit-pdf fills
                // NORVETRAEditPdfPayload; delete fills deleteDocumentPageNumbers; rotate fills the
                // page numbers and degrees; the move dropdown fills moveFileField. Renaming an id
                // here breaks the matching handler.
                WriteLiteral(">\r\n                                Back to List\r\n                            </a>\r\n                        </p>\r\n                        \r\n                        <input type=\"hidden\" name=\"deleteDocumentPageNumbers\" id=\"deleteDocumentPageNumbers\"/>\r\n                        <input type=\"hidden\" name=\"rotateDocumentPageNumbers\" id=\"rotateDocumentPageNumbers\"/>\r\n                        <input type=\"hidden\" name=\"rotateDocumentPageDegrees\" id=\"rotateDocumentPageDegrees\"/>\r\n                        <input type=\"hidden\" name=\"startPageNumber\" id=\"startPageNumber\"/>\r\n                        <input type=\"hidden\" name=\"NORVETRAEditPdfPayload\" id=\"NORVETRAEditPdfPayload\" />\r\n                        <input type=\"hidden\" name=\"splitPageNumber\" id=\"splitPageNumber\"/>\r\n                        <input type=\"hidden\" name=\"copyMetadata\" id=\"copyMetadata\"/>\r\n                        <input type=\"hidden\" name=\"newDocumentName\" id=\"newDocumentName\"/>\r\n                        <input type=\"hidden\" name=\"routeTargetQueue\" id=\"routeTargetQueue\"/>\r\n                        <input type=\"hidden\" name=\"rou" +
                    "teComments\" id=\"routeComments\"/>\r\n                        <input type=\"hidden\" name=\"rejectComments\" id=\"rejectComments\"/>\r\n                        <input type=\"hidden\" name=\"moveFileField\" id=\"moveFileField\"/>\r\n                    </div>\r\n                </div>\r\n");
#nullable restore
#line 136 "/Views/Apps/Indexing/Detail.cshtml"
                 // This block is the one used when UseFullWidthGrids is set. It sits in its own
                 // row after both columns close, so it spans the full width.
                 if (Model.Page.UseFullWidthGrids && HasLargeGridField())
                {

#line default
#line hidden
#nullable disable
                WriteLiteral("                    <div class=\"row\">\r\n                        <div id=\"norvetra-ria-detail-large-grids\" class=\"col ria-viewer-scrollbars pt-3-md\"");
                BeginWriteAttribute("style", " style=\"", 8791, "\"", 8829, 2);
                WriteAttributeValue("", 8799, "height:", 8799, 7, true);
#nullable restore
#line 138 "/Views/Apps/Indexing/Detail.cshtml"
WriteAttributeValue(" ", 8806, gridFieldsHeightStyle, 8807, 22, false);

#line default
#line hidden
#nullable disable
                EndWriteAttribute();
                WriteLiteral(">\r\n                            ");
#nullable restore
#line 139 "/Views/Apps/Indexing/Detail.cshtml"
                       // Same field filter and container as the in-column grid block, plus
                       // columnCount so the grids can lay out across the wider row.
                       Write(await Html.PartialAsync("_RenderFields", Model.Fields.Where(f => !f.Disabled).Where(f => f.FieldType == FieldTypes.Grid || f.FieldType == FieldTypes.TableGrid).Where(f => f.GridPosition == GridPosition.TopOrLeft).ToList(), new ViewDataDictionary(ViewData)
                        {
                            {"isGrid", "true"},
                            {"urlname", Model.Page.Id},
                            {"container", Model.Page.Id + "-LargeGrid"},
                            {"columnCount", Model.ColumnCount},
                            {"watchViewer", "true"},
                            {"entityId", Model.Item.Id}
                        }));

#line default
#line hidden
#nullable disable
                WriteLiteral("\r\n                        </div>\r\n                    </div>\r\n");
#nullable restore
#line 150 "/Views/Apps/Indexing/Detail.cshtml"
                }

#line default
#line hidden
#nullable disable
#nullable restore
#line 156 "/Views/Apps/Indexing/Detail.cshtml"
        }

#line default
#line hidden
#nullable disable
            // The three modal elements are placed inside the form wrapper. showLoginModal and
            // showErrorModal below dispatch the store actions whose payloads they build from their
            // arguments.
            WriteLiteral(@"
        </div>
    </div>

    <error-modal></error-modal>
    <integration-login-modal></integration-login-modal>
    <norvetra-field-editor-modal page-type=""RIA""></norvetra-field-editor-modal>

    ");
            // The third argument is a unique key for this script element. The callback writes the
            // script body into the buffered scope, and it only runs when the tag helper output's
            // content is requested.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("script", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "6d35156bbad7175b3edb33a6b5e406c08937b06e8c53d440da2b3309538b9eac24413", async() => {
                // setFormButtonLoading walks every button in #riaActionsContainer. With no
                // resetClass, all of them are disabled and only the one whose id matches gets the
                // spinner classes. With a resetClass, all are re-enabled, lose the spinner and
                // gain that class. For example, setFormButtonLoading("save") disables every button
                // and spins only #save.
                WriteLiteral(@"

            function showLoginModal(integrationName, integrationId) {
                window.store.dispatch(""form/fields/login/actions/show"",
                {
                    loginTarget: integrationName,
                    integrationId: integrationId
                });
            }

            function showErrorModal(title, errorMessage, errorDetails) {
                window.store.dispatch(""form/modals/error/actions/show"",
                    {
                    title: title,
                    errorMessage: errorMessage,
                    errorDetails: errorDetails
                });
            }

            function setFormButtonLoading(selectedButtonId, resetClass) {
                var buttons = $(""#riaActionsContainer"").find(""button"");
                buttons.each(function () {
                    var selectedButton = selectedButtonId === this.id;
                    setActionButtonAccessibility(""#"" + this.id, selectedButton, resetClass);
                });
            }

            function setActionButtonAccessibi" +
                "lity(buttonId, addSpin, className) {\r\n                var button = $(buttonId);\r\n                var span = button.find(\"span\");\r\n                if (!className) {\r\n                    button.attr(\"disabled\", true);\r\n                    if (addSpin) {\r\n                        span.addClass(\"glyphicon glyphicon-repeat glyphicon-spin\");\r\n                    }\r\n                }\r\n                else {\r\n                    button.attr(\"disabled\", false);\r\n                    span.removeClass(\"glyphicon glyphicon-repeat glyphicon-spin\");\r\n                    span.addClass(className);\r\n                }\r\n            }\r\n    ");
            }
            );
            __PriraTor_WebApps_Web_Helpers_DeferUntilAppLoadedScriptTagHelper = CreateTagHelper<global::PriraTor.WebApps.Web.Helpers.DeferUntilAppLoadedScriptTagHelper>();
            // The helper must be added before RunAsync, and attributes before it runs, so it sees
            // them during processing.
            __tagHelperExecutionContext.Add(__PriraTor_WebApps_Web_Helpers_DeferUntilAppLoadedScriptTagHelper);
            __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_0);
#nullable restore
#line 48 "/Views/Apps/Indexing/Detail.cshtml"
// The first block sets DeferUntilAppLoaded to false; the other two set it to true.
__PriraTor_WebApps_Web_Helpers_DeferUntilAppLoadedScriptTagHelper.DeferUntilAppLoaded = false;

#line default
#line hidden
#nullable disable
            __tagHelperExecutionContext.AddTagHelperAttribute("defer-until-app-loaded", __PriraTor_WebApps_Web_Helpers_DeferUntilAppLoadedScriptTagHelper.DeferUntilAppLoaded, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            // If the helper left the content untouched, SetOutputContentAsync runs the callback so
            // the literal script body becomes the element's content. The output is then written,
            // and End restores the previous context before the next element begins.
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral("\r\n    ");
            // Every handler in this block follows the same order. It fills its hidden inputs,
            // removes any buttonAction input, dispatches GLOBAL_POPULATE_GRID and sets the
            // validator to ignore every field. It then calls DisableNORVETRAIgnoreFields, unbinds
            // submit handlers so validation cannot cancel the post, points the form action at a
            // server URL and submits.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("script", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "6d35156bbad7175b3edb33a6b5e406c08937b06e8c53d440da2b3309538b9eac27855", async() => {
                WriteLiteral(@"
        $(document).ready(function () {
               
              //Split pdf
            window.bus.on('split-document',
                function (data) {
                    var form = $('#NORVETRA-MetaData-Form');

                    form.find('#splitPageNumber').val(data.pageNumber);
                    form.find('#copyMetadata').val(data.copyMetadata);
                    form.find('#newDocumentName').val(data.newDocumentName);

                    form.find('input:hidden[name=""buttonAction""]').remove();
                    window.store.dispatch('GLOBAL_POPULATE_GRID');
                    form.validate().settings.ignore = ""*"";
                    console.log(""form.valid = "" + form.valid());
                    window.globalMethods.DisableNORVETRAIgnoreFields(form);
                    form.unbind('submit'); //unbind submit to stop jquery validate from stopping the form being submitted.
                    form.attr(""action"", """);
#nullable restore
#line 208 "/Views/Apps/Indexing/Detail.cshtml"
                                             // The split URL carries itemId and Filter but not
                                             // SourceQueueId. It is written straight into the
                                             // JavaScript string as the new form action.
                                             Write(Url.Action("SplitDocument", new {itemId = Model.Item.Id, ViewBag.Filter}));

#line default
#line hidden
#nullable disable
                WriteLiteral("\");\r\n                    form.submit();\r\n                });\r\n            \r\n                window.bus.on(\'edit-pdf\',\r\n                function (data) {\r\n                    var form = $(\'#NORVETRA-MetaData-Form\');\r\n                    form.find(\'#NORVETRAEditPdfPayload\').val(JSON.stringify(data));\r\n\r\n                    form.find(\'input:hidden[name=\"buttonAction\"]\').remove();\r\n                    window.store.dispatch(\'GLOBAL_POPULATE_GRID\');\r\n                    form.validate().settings.ignore = \"*\";\r\n                    console.log(\"form.valid = \" + form.valid());\r\n                    window.globalMethods.DisableNORVETRAIgnoreFields(form);\r\n                    form.unbind(\'submit\'); //unbind submit to stop jquery validate from stopping the form being submitted.\r\n                    form.attr(\"action\", \"");
#nullable restore
#line 223 "/Views/Apps/Indexing/Detail.cshtml"
                                             // Edit-pdf sends the whole event object,
                                             // JSON-stringified, in a single hidden input rather
                                             // than in separate fields.
                                             Write(Url.Action("EditPdf", new {itemId = Model.Item.Id, ViewBag.Filter}));

#line default
#line hidden
#nullable disable
                WriteLiteral("\");\r\n                    form.submit();\r\n                });\r\n\r\n              //Delete document page\r\n            window.bus.on(\'delete-document-page\',\r\n                function (data) {\r\n                    var form = $(\'#NORVETRA-MetaData-Form\');\r\n                    form.find(\'#deleteDocumentPageNumbers\').val(data.pageNumbers);\r\n\r\n                    form.find(\'input:hidden[name=\"buttonAction\"]\').remove();\r\n                    window.store.dispatch(\'GLOBAL_POPULATE_GRID\');\r\n                    form.validate().settings.ignore = \"*\";\r\n                    console.log(\"form.valid = \" + form.valid());\r\n                    window.globalMethods.DisableNORVETRAIgnoreFields(form);\r\n                    form.unbind(\'submit\');\r\n                    form.attr(\"action\", \"");
#nullable restore
#line 240 "/Views/Apps/Indexing/Detail.cshtml"
                                             // pageNumbers is stored exactly as the event supplies
                                             // it, so a list of pages reaches the server as the
                                             // input's string value.
                                             Write(Url.Action("DeleteDocumentPage", new {itemId = Model.Item.Id, ViewBag.Filter}));

#line default
#line hidden
#nullable disable
                WriteLiteral("\");\r\n                    form.submit();\r\n                });\r\n\r\n            window.bus.on(\'rotate-document-page\',\r\n                function (data) {\r\n                    var form = $(\'#NORVETRA-MetaData-Form\');\r\n                    form.find(\'#rotateDocumentPageNumbers\').val(data.pageNumbers);\r\n                    form.find(\'#rotateDocumentPageDegrees\').val(data.rotateDegrees);\r\n                    form.find(\'input:hidden[name=\"buttonAction\"]\').remove();\r\n                    window.store.dispatch(\'GLOBAL_POPULATE_GRID\');\r\n                    form.validate().settings.ignore = \"*\";\r\n                    console.log(\"form.valid = \" + form.valid());\r\n                    window.globalMethods.DisableNORVETRAIgnoreFields(form);\r\n                    form.unbind(\'submit\');\r\n                    form.attr(\"action\", \"");
#nullable restore
#line 257 "/Views/Apps/Indexing/Detail.cshtml"
                                             // Rotation posts two inputs, the page numbers and the
                                             // degrees, to RotateDocumentPage with the same itemId
                                             // and Filter route values.
                                             Write(Url.Action("RotateDocumentPage", new {itemId = Model.Item.Id, ViewBag.Filter}));

#line default
#line hidden
#nullable disable
                // moveFileToFieldChanged is assigned without var, so it becomes a global function.
                // It expects a jQuery dropdown and stores the dropdown's id, not its selected
                // value, in moveFileField.
                WriteLiteral(@""");
                    form.submit();
                });

            //MoveFile
            moveFileToFieldChanged = function (moveDropDown) {
                var form = $('#NORVETRA-MetaData-Form');
                var selectedValue = moveDropDown.val();
                console.log(selectedValue);

                form.find('input:hidden[name=""buttonAction""]').remove();
                window.store.dispatch('GLOBAL_POPULATE_GRID');
                form.find('#moveFileField').val(moveDropDown.attr('id'));
                form.validate().settings.ignore = ""*"";
                console.log(""form.valid = "" + form.valid());
                window.globalMethods.DisableNORVETRAIgnoreFields(form);
                form.unbind('submit'); //unbind submit to stop jquery validate from stopping the form being submitted.
                form.attr(""action"", """);
#nullable restore
#line 276 "/Views/Apps/Indexing/Detail.cshtml"
                                         // This MoveItem URL carries only itemId, whereas the
                                         // move-to control's URL also carries SourceQueueId and
                                         // Filter.
                                         Write(Url.Action("MoveItem", new {itemId = Model.Item.Id}));

#line default
#line hidden
#nullable disable
                WriteLiteral("\");\r\n                form.submit();\r\n            }\r\n        });\r\n    ");
            }
            );
            __PriraTor_WebApps_Web_Helpers_DeferUntilAppLoadedScriptTagHelper = CreateTagHelper<global::PriraTor.WebApps.Web.Helpers.DeferUntilAppLoadedScriptTagHelper>();
            __tagHelperExecutionContext.Add(__PriraTor_WebApps_Web_Helpers_DeferUntilAppLoadedScriptTagHelper);
            __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_0);
#nullable restore
#line 180 "/Views/Apps/Indexing/Detail.cshtml"
// The bus handlers are registered inside a document-ready callback, and this block is marked to
// defer until the app has loaded.
__PriraTor_WebApps_Web_Helpers_DeferUntilAppLoadedScriptTagHelper.DeferUntilAppLoaded = true;

#line default
#line hidden
#nullable disable
            __tagHelperExecutionContext.AddTagHelperAttribute("defer-until-app-loaded", __PriraTor_WebApps_Web_Helpers_DeferUntilAppLoadedScriptTagHelper.DeferUntilAppLoaded, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            WriteLiteral("\r\n    ");
            // Every .history-tip receives the HTML of the first div.tip on the page as its
            // tooltip, so all such tips show the same content.
            __tagHelperExecutionContext = __tagHelperScopeManager.Begin("script", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "6d35156bbad7175b3edb33a6b5e406c08937b06e8c53d440da2b3309538b9eac35604", async() => {
                WriteLiteral(@"
        $(function () {
            $('.history-tip').each(function () {
                var tooltipBody = $('div.tip')[0];
                console.log(tooltipBody);
                $(this).tooltip({
                    html: true,
                    title: $(tooltipBody).html(),
                    placement: 'right'
                });
            });
        })
    ");
            }
            );
            __PriraTor_WebApps_Web_Helpers_DeferUntilAppLoadedScriptTagHelper = CreateTagHelper<global::PriraTor.WebApps.Web.Helpers.DeferUntilAppLoadedScriptTagHelper>();
            __tagHelperExecutionContext.Add(__PriraTor_WebApps_Web_Helpers_DeferUntilAppLoadedScriptTagHelper);
            __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_0);
#nullable restore
#line 296 "/Views/Apps/Indexing/Detail.cshtml"
__PriraTor_WebApps_Web_Helpers_DeferUntilAppLoadedScriptTagHelper.DeferUntilAppLoaded = true;

#line default
#line hidden
#nullable disable
            __tagHelperExecutionContext.AddTagHelperAttribute("defer-until-app-loaded", __PriraTor_WebApps_Web_Helpers_DeferUntilAppLoadedScriptTagHelper.DeferUntilAppLoaded, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
            await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
            if (!__tagHelperExecutionContext.Output.IsContentModified)
            {
                await __tagHelperExecutionContext.SetOutputContentAsync();
            }
            Write(__tagHelperExecutionContext.Output);
            __tagHelperExecutionContext = __tagHelperScopeManager.End();
            // The frontend portals written next fall after the closing norvetra-form tag, so their
            // forms are not nested in the metadata form.
            WriteLiteral("\r\n    <indexing-frontend-modal></indexing-frontend-modal>\r\n</norvetra-form>\r\n\r\n");
#nullable restore
#line 310 "/Views/Apps/Indexing/Detail.cshtml"
 // SelectMany flattens each action's Frontends, and OfType keeps only MetadataCaptureFrontendModel
 // entries, skipping other types and nulls. With no such frontends, nothing further is written.
 foreach (var frontEnd in Model.Actions.SelectMany(model => model.Frontends).OfType<MetadataCaptureFrontendModel>())
{

#line default
#line hidden
#nullable disable
            WriteLiteral("    <portal");
            // The portal target is "frontend-" plus the frontend's Id, for example frontend-7 for
            // an Id of 7.
            BeginWriteAttribute("to", " to=\"", 17123, "\"", 17151, 2);
            WriteAttributeValue("", 17128, "frontend-", 17128, 9, true);
#nullable restore
#line 312 "/Views/Apps/Indexing/Detail.cshtml"
WriteAttributeValue("", 17137, frontEnd.Id, 17137, 14, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            WriteLiteral(">\r\n");
#nullable restore
#line 313 "/Views/Apps/Indexing/Detail.cshtml"
         // Each frontend gets its own form posting to SubmitFrontendData with its frontendId.
         // Disposing the using block writes the closing form tag.
         using (Html.BeginForm("SubmitFrontendData", "IndexingCaptureFrontend", new {frontendId = frontEnd.Id}, FormMethod.Post))
        {

#line default
#line hidden
#nullable disable
#nullable restore
#line 315 "/Views/Apps/Indexing/Detail.cshtml"
       // The container key combines the page id and frontend id, so each frontend's fields get
       // their own container. showEditButton is false for these fields.
       Write(await Html.PartialAsync("_RenderFields", frontEnd.Fields, new ViewDataDictionary(ViewData)
                    {
                        {"urlname", Model.Page.Id},
                        {"container", Model.Page.Id + "-" + frontEnd.Id},
                        {"entityId", Model.Item.Id},
                        {"showEditButton", false}
                    }));

#line default
#line hidden
#nullable disable
#nullable restore
#line 321 "/Views/Apps/Indexing/Detail.cshtml"
                                                                                 
        }

#line default
#line hidden
#nullable disable
            WriteLiteral("    </portal>\r\n");
#nullable restore
#line 324 "/Views/Apps/Indexing/Detail.cshtml"
}

#line default
#line hidden
#nullable disable
        }
        #pragma warning restore 1998

        /// <summary>
        /// True when at least one enabled Grid or TableGrid field sits at TopOrLeft. It enumerates
        /// Model.Fields on every call, up to three times per render, and throws if Fields is null.
        /// </summary>
        private bool HasLargeGridField()
        {
            return Model.Fields.Any(itemMetaDataField => (itemMetaDataField.FieldType == FieldTypes.Grid || itemMetaDataField.FieldType == FieldTypes.TableGrid) && !itemMetaDataField.Disabled && itemMetaDataField.GridPosition == GridPosition.TopOrLeft);
        }

        /// <summary>
        /// These properties are filled by the view activator before ExecuteAsync runs. Url builds
        /// every action link and script target, and Html provides BeginForm, PartialAsync and Raw.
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
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<PriraTor.WebApps.Web.Models.Apps.Indexing.DetailModel> Html { get; private set; }
    }
}
#pragma warning restore 1591
