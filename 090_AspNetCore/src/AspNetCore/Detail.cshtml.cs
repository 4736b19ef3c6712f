/*
 * Renders the detail page for one indexing item: a document viewer fed a camel-cased JSON copy of
 * the client model, the item's fields, action buttons, confirmation modals and the client script
 * that drives them. ExecuteAsync writes the markup in page order, and three private helpers
 * inspect Model.Fields to decide which grid-related markup and script lines to emit. Every action
 * ends by posting the single metadata form opened with BeginForm; the scripts pick the action by
 * appending a hidden buttonAction input, and some redirect the form to MoveItem, SaveItem or
 * SplitDocument first. The vh heights computed near the start are shared by the viewer, fields and
 * large-grid containers.
 */
namespace AspNetCore {
    #line hidden
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.Encodings.Web;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using Microsoft.AspNetCore.Razor;
    using Microsoft.AspNetCore.Razor.Runtime.TagHelpers;
    using PriraTor.WebApps.Web;
    using PriraTor.WebApps.Web.Models;
    using PriraTor.WebApps.Web.Models.Helpers;
    using PriraTor.WebApps.Web.Models.Apps.Indexing;
    using PriraTor.WebApps.Web.Models.Shared.Api;
    using PriraTor.WebApps.Web.Models.Shared.Breadcrumbs;
    using PriraTor.WebApps.Web.Models.Shared.Fields;
    using PriraTor.WebApps.Web.Models.Shared.Navigation;
    using PriraTor.WebApps.Web.Models.Shared.Routing;
    using PriraTor.WebApps.Administration.Fields;
    using System.Threading.Tasks;
    using System.Text.Encodings.Web;
    using Newtonsoft.Json;
    using NodaTime;
    using NodaTime.Text;
    using Humanizer;
    using Humanizer.Localisation;
    using PriraTor.WebApps.Web.Models.Shared.Helpers;
    using PriraTor.WebApps.Web.Models.Helpers.Sorting;
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"f588d1edac187ca0c1b8a70b343a2f73e9dd78d9", @"/Views/Apps/Indexing/Detail.cshtml")]
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"300bc6283f8509f6272bb80aedc06f185c5e62dd", @"/Views/_ViewImports.cshtml")]
    public class Views_Apps_Indexing_Detail : Microsoft.AspNetCore.Mvc.Razor.RazorPage<PriraTor.WebApps.Web.Models.Apps.Indexing.DetailModel>
    {
        #line hidden
        #pragma warning disable 0169
        /// <summary>
        /// Holds the text captured between BeginWriteTagHelperAttribute and
        /// EndWriteTagHelperAttribute; reused for each option's value and for its empty "selected"
        /// attribute.
        /// </summary>
        private string __tagHelperStringValueBuffer;
        #pragma warning restore 0169
        /// <summary>
        /// Context of the tag helper element being rendered right now; each scope manager Begin
        /// replaces it and the matching End restores the outer one, so Begin and End must stay
        /// paired.
        /// </summary>
        private Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperExecutionContext __tagHelperExecutionContext;
        /// <summary>
        /// One runner is shared by every option element in the move dropdown; it runs whatever tag
        /// helpers were added to the current context.
        /// </summary>
        private Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner __tagHelperRunner = new Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperRunner();
        /// <summary>
        /// Backing field for the lazily built scope manager below; it starts as null.
        /// </summary>
        private Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __backed__tagHelperScopeManager = null;
        /// <summary>
        /// Built on first access rather than in a field initializer because it needs delegates to
        /// this page's instance methods, which a C# field initializer cannot reference.
        /// </summary>
        private Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager __tagHelperScopeManager
        {
            get
            {
                if (__backed__tagHelperScopeManager == null)
                {
                    __backed__tagHelperScopeManager = new Microsoft.AspNetCore.Razor.Runtime.TagHelpers.TagHelperScopeManager(StartTagHelperWritingScope, EndTagHelperWritingScope);
                }
                return __backed__tagHelperScopeManager;
            }
        }
        /// <summary>
        /// Reassigned with a fresh OptionTagHelper for every option written in the move dropdown,
        /// so no value carries over between options.
        /// </summary>
        private Microsoft.AspNetCore.Mvc.TagHelpers.OptionTagHelper __Microsoft_AspNetCore_Mvc_TagHelpers_OptionTagHelper;
        #pragma warning disable 1998
        /// <summary>
        /// Writes the whole page in one pass. The order of the Write and WriteLiteral calls is the
        /// order of the HTML in the response, so moving a call moves markup. The form opened below
        /// stays open until the end of its using block, which puts the modals that come after it
        /// outside the form.
        /// </summary>
        public override async Task ExecuteAsync()
        {
WriteLiteral("\r\n");
WriteLiteral("\r\n");
 // These ViewBag entries are only stored here and are not read back anywhere in this page.
 ViewBag.PageId = Model.Page.Id; 
 ViewBag.Title = Model.Page.Name; 
 ViewBag.HideHeading = true; 
 
    // Property names are camel-cased in the payload, so a model property named PageCount is
    // written as pageCount.
    var jsonSettings = new JsonSerializerSettings { ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver() };
    // The serialized string is written later as the payload attribute of the ria-viewer element.
    var json = JsonConvert.SerializeObject(Model.ClientModel, jsonSettings);

            WriteLiteral("\r\n<norvetra-form>\r\n    <div class=\"row px-0\">\r\n        <div class=\"col\">\r\n");
         // Posts to Process on Indexing with the page, queue, item, source queue and filter as
         // route values. The element id given here is the selector every client handler uses to
         // find the form. Everything up to the closing brace of this using block, including the
         // large-grid row, is inside the form.
         using(Html.BeginForm("Process", "Indexing", new {
                                         pageId =  Model.Page.Id, queueId = Model.Queue.Id, itemId = Model.Item.Id, sourceQueueId = Model.SourceQueueId, Filter = ViewBag.Filter 
                                     },
                                     FormMethod.Post,
                                     null,
                                     new { @id = "NORVETRA-MetaData-Form" }))
        {
            WriteLiteral("                <div class=\"row\">\r\n");
 
                        // Heights below are built as vh strings. With no large grid the viewer and
                        // fields both use 100vh.
                        int containerHeight = 100;

                        // Default share of the viewport for large grids when the page gives no
                        // GridFieldsHeight.
                        int fieldsTopMargin = 15;
                        string fieldsMargin = containerHeight + "" + "vh";

                        string fieldsContainerHeight = containerHeight + "" + "vh";
                        // Stays empty unless a large grid exists; it is only written out in the
                        // two large-grid blocks, which also require a large grid.
                        string gridFieldsContainerHeight = "";
                        // Example with GridFieldsHeight "30": fieldsTopMargin becomes 30,
                        // fieldsMargin "70vh" and the grid height "30vh". With no GridFieldsHeight
                        // the defaults give "85vh" and "15vh".
                        if (HasLargeGridField())
                        {
                            gridFieldsContainerHeight = string.Concat(fieldsTopMargin, "vh");

                            if (!String.IsNullOrEmpty(Model.Page.GridFieldsHeight))
                            {
                                // Convert.ToInt32 throws a FormatException if GridFieldsHeight
                                // holds non-numeric text; no range is applied to the number.
                                fieldsTopMargin = Convert.ToInt32(Model.Page.GridFieldsHeight);
                                int containerHeightInt = containerHeight - fieldsTopMargin;
                                fieldsMargin = containerHeightInt + "" + "vh";
                                gridFieldsContainerHeight = fieldsTopMargin + "" + "vh";
                            }
                            else
                            {
                                int containerHeightInt = containerHeight - fieldsTopMargin;
                                fieldsMargin = containerHeightInt + "" + "vh";
                                gridFieldsContainerHeight = fieldsTopMargin + "" + "vh";
                            }
                            // With full-width grids the grids sit in a row below both columns, so
                            // the fields column shrinks to the same height as the viewer;
                            // otherwise the fields column keeps the full 100vh while only the
                            // viewer column shares its space with the grids.
                            if (Model.Page.UseFullWidthGrids)
                            {
                                fieldsContainerHeight = fieldsMargin;
                            }
                        }

                        // Bootstrap's twelve-column grid is split between viewer and fields: a
                        // FieldsColWidth of 4 gives the viewer col-md-8 and the fields col-md-4.
                        int documentPreviewColWidth = 12 - Convert.ToInt32(Model.Page.FieldsColWidth);
            WriteLiteral("                    <div id=\"norvetra-ria-detail-viewer\"");
            // The final argument is how many WriteAttributeValue calls follow before
            // EndWriteAttribute; here two, the literal "col-md-" and the computed width.
            BeginWriteAttribute("class", " class=\"", 2949, "\"", 2979, 2);
            WriteAttributeValue("", 2957, "col-md-", 2957, 7, true);
#line 51 "/Views/Apps/Indexing/Detail.cshtml"
// A non-literal value (last flag false) is HTML-encoded as it is written; for a width of 8 the
// class becomes "col-md-8".
WriteAttributeValue("", 2964, documentPreviewColWidth, 2964, 15, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(">\r\n                        <div");
            // Five parts build the style. With fieldsMargin "85vh" the output is height: calc(85vh
            // - 56px); the leading " " on later parts supplies the spaces the calc expression
            // needs around the minus sign.
            BeginWriteAttribute("style", " style=\"", 3011, "\"", 3059, 5);
            WriteAttributeValue("", 3019, "height:", 3019, 7, true);
            WriteAttributeValue(" ", 3026, "calc(", 3027, 6, true);
#line 53 "/Views/Apps/Indexing/Detail.cshtml"
WriteAttributeValue("", 3032, fieldsMargin, 3032, 18, false);

#line default
#line hidden
            WriteAttributeValue(" ", 3050, "-", 3051, 2, true);
            WriteAttributeValue(" ", 3052, "56px);", 3053, 7, true);
            EndWriteAttribute();
            WriteLiteral(" class=\"pt-3\">\r\n                            <ria-viewer");
            BeginWriteAttribute("payload", " payload=\"", 3115, "\"", 3152, 1);
#line 54 "/Views/Apps/Indexing/Detail.cshtml"
// The JSON is written as a non-literal value, so it is HTML-encoded; its double quotes become
// entities and the attribute stays well formed, and the browser decodes them back when the
// attribute is read.
WriteAttributeValue("", 3125, json, 3125, 27, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral("></ria-viewer>\r\n                        </div>\r\n");
#line 56 "/Views/Apps/Indexing/Detail.cshtml"
                        // Large grids render here, under the viewer, only when they are not
                        // full-width. The full-width case renders them after the main row, so at
                        // most one element with id norvetra-ria-detail-large-grids is emitted.
                        if (Model.Page.UseFullWidthGrids == false && HasLargeGridField())
                        {

            // Emitted only when grids are not full width, so the page has at most one element with
            // this id.
            WriteLiteral("                            <div id=\"norvetra-ria-detail-large-grids\" class=\"ria-viewer-scrollb" +
"ars pt-3\"");
            BeginWriteAttribute("style", " style=\"", 3411, "\"", 3449, 2);
            WriteAttributeValue("", 3419, "height:", 3419, 7, true);
#line 58 "/Views/Apps/Indexing/Detail.cshtml"
// Gives the grid container its vh height, for example height: 15vh with the default margin.
WriteAttributeValue(" ", 3426, gridFieldsContainerHeight, 3427, 22, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(">\r\n                                ");
#line 59 "/Views/Apps/Indexing/Detail.cshtml"
                           // The partial gets the field list and this page's own ViewData, so it
                           // sees the ViewBag values set at the top.
                           Write(await Html.PartialAsync("_RenderFields_LargeGrids", Model.Fields, ViewData));

#line default
#line hidden
            WriteLiteral("\r\n                            </div>\r\n");
#line 61 "/Views/Apps/Indexing/Detail.cshtml"
                        }

            // Fields column; with FieldsColWidth 4 its class is "pt-3 col-md-4
            // ria-viewer-scrollbars border-bottom".
            WriteLiteral("                    </div>\r\n                    <div id=\"norvetra-ria-detail-fields\"");
            BeginWriteAttribute("class", " class=\"", 3705, "\"", 3787, 5);
            WriteAttributeValue("", 3713, "pt-3", 3713, 4, true);
            WriteAttributeValue(" ", 3717, "col-md-", 3718, 8, true);
#line 63 "/Views/Apps/Indexing/Detail.cshtml"
WriteAttributeValue("", 3725, Model.Page.FieldsColWidth, 3725, 26, false);

#line default
#line hidden
            WriteAttributeValue(" ", 3751, "ria-viewer-scrollbars", 3752, 22, true);
            WriteAttributeValue(" ", 3773, "border-bottom", 3774, 14, true);
            EndWriteAttribute();
            BeginWriteAttribute("style", " style=\"", 3788, "\"", 3836, 5);
            WriteAttributeValue("", 3796, "height:", 3796, 7, true);
            WriteAttributeValue(" ", 3803, "calc(", 3804, 6, true);
#line 64 "/Views/Apps/Indexing/Detail.cshtml"
// fieldsContainerHeight is "100vh" unless full-width grids are on, in which case it equals
// fieldsMargin, for example calc(85vh - 56px).
WriteAttributeValue("", 3809, fieldsContainerHeight, 3809, 18, false);

#line default
#line hidden
            WriteAttributeValue(" ", 3827, "-", 3828, 2, true);
            WriteAttributeValue(" ", 3829, "56px);", 3830, 7, true);
            EndWriteAttribute();
            WriteLiteral(">\r\n");
#line 65 "/Views/Apps/Indexing/Detail.cshtml"
                            // The "Fields" heading is optional and controlled by the page
                            // settings.
                            if (Model.Page.ShowFieldsHeader)
                            {

            WriteLiteral("                            <h2>\r\n                                <small>Fields</smal" +
"l>\r\n                            </h2>\r\n");
#line 69 "/Views/Apps/Indexing/Detail.cshtml"
                            }

#line default
#line hidden
#line 70 "/Views/Apps/Indexing/Detail.cshtml"
                             // The move dropdown needs a group that allows moving and more than
                             // one member; with a single member there would be no other page to
                             // move to. Group is checked for null first, so Members is only read
                             // when a group exists.
                             if (Model.Page.Group != null && Model.Page.Group.CanMoveItems==true && Model.Page.Group.Members.Length > 1)
                            {

            WriteLiteral("                            <label class=\"font-weight-bold\">");
#line 72 "/Views/Apps/Indexing/Detail.cshtml"
                                                     // The group's ControlName is used as the label text.
                                                     Write(Model.Page.Group.ControlName);

#line default
#line hidden
            WriteLiteral("</label>\r\n                            <div class=\"form-group\">\r\n                         " +
"       <select class=\"form-control\" name=\"MoveIndexingItemTo\" id=\"MoveIndexingItemTo\">\r" +
"\n");
#line 75 "/Views/Apps/Indexing/Detail.cshtml"
                                    // Each group member becomes one option whose value is the
                                    // member Id and whose text is its Name.
                                    var members = Model.Page.Group.Members;
                                    for (int i = 0; i < members.Length; i++)
                                    {
                                        var member = members[i];
                                        // The member whose Id equals the current page Id is
                                        // written with the selected attribute, so the dropdown
                                        // first shows the current page and any change means a move
                                        // elsewhere.
                                        if (member.Id.Equals(Model.Page.Id))
                                        {

            WriteLiteral("                                            ");
                // Opens a tag helper scope for an option element. The async lambda writes
                // member.Name as the child content and runs only when the output content is
                // requested below. The string argument identifies this tag helper location and
                // differs from the one in the other branch.
                __tagHelperExecutionContext = __tagHelperScopeManager.Begin("option", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "f588d1edac187ca0c1b8a70b343a2f73e9dd78d914012", async() => {
#line 78 "/Views/Apps/Indexing/Detail.cshtml"
                                                                           Write(member.Name);

#line default
#line hidden
                }
                );
                // CreateTagHelper makes a new OptionTagHelper, which is attached to the current
                // context so the runner will execute it.
                __Microsoft_AspNetCore_Mvc_TagHelpers_OptionTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.OptionTagHelper>();
                __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_OptionTagHelper);
                // member.Id is captured through a writing scope instead of going to the response,
                // then handed to the helper as its Value and recorded as the element's value
                // attribute.
                BeginWriteTagHelperAttribute();
#line 78 "/Views/Apps/Indexing/Detail.cshtml"
                                           WriteLiteral(member.Id);

#line default
#line hidden
                __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
                __Microsoft_AspNetCore_Mvc_TagHelpers_OptionTagHelper.Value = __tagHelperStringValueBuffer;
                __tagHelperExecutionContext.AddTagHelperAttribute("value", __Microsoft_AspNetCore_Mvc_TagHelpers_OptionTagHelper.Value, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
                // An empty capture gives the "selected" attribute no value; the Minimized style
                // writes it as a bare selected.
                BeginWriteTagHelperAttribute();
                __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
                __tagHelperExecutionContext.AddHtmlAttribute("selected", Html.Raw(__tagHelperStringValueBuffer), global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.Minimized);
                // Runs the attached helpers. If none of them set content, the lambda above is
                // invoked so the member name becomes the option text.
                await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
                if (!__tagHelperExecutionContext.Output.IsContentModified)
                {
                    await __tagHelperExecutionContext.SetOutputContentAsync();
                }
                // Writes the finished option element, then End returns to the outer context;
                // skipping End would leave later tag helpers nested inside this one.
                Write(__tagHelperExecutionContext.Output);
                __tagHelperExecutionContext = __tagHelperScopeManager.End();
                WriteLiteral("\r\n");
#line 79 "/Views/Apps/Indexing/Detail.cshtml"
                                        }
                                        else
                                        {

            WriteLiteral("                                            ");
                // Same option rendering as above for every other member, without the selected
                // attribute.
                __tagHelperExecutionContext = __tagHelperScopeManager.Begin("option", global::Microsoft.AspNetCore.Razor.TagHelpers.TagMode.StartTagAndEndTag, "f588d1edac187ca0c1b8a70b343a2f73e9dd78d916632", async() => {
#line 81 "/Views/Apps/Indexing/Detail.cshtml"
                                                                           Write(member.Name);

#line default
#line hidden
                }
                );
                __Microsoft_AspNetCore_Mvc_TagHelpers_OptionTagHelper = CreateTagHelper<global::Microsoft.AspNetCore.Mvc.TagHelpers.OptionTagHelper>();
                __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_TagHelpers_OptionTagHelper);
                BeginWriteTagHelperAttribute();
#line 81 "/Views/Apps/Indexing/Detail.cshtml"
                                           WriteLiteral(member.Id);

#line default
#line hidden
                __tagHelperStringValueBuffer = EndWriteTagHelperAttribute();
                __Microsoft_AspNetCore_Mvc_TagHelpers_OptionTagHelper.Value = __tagHelperStringValueBuffer;
                __tagHelperExecutionContext.AddTagHelperAttribute("value", __Microsoft_AspNetCore_Mvc_TagHelpers_OptionTagHelper.Value, global::Microsoft.AspNetCore.Razor.TagHelpers.HtmlAttributeValueStyle.DoubleQuotes);
                await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
                if (!__tagHelperExecutionContext.Output.IsContentModified)
                {
                    await __tagHelperExecutionContext.SetOutputContentAsync();
                }
                Write(__tagHelperExecutionContext.Output);
                __tagHelperExecutionContext = __tagHelperScopeManager.End();
                WriteLiteral("\r\n");
#line 82 "/Views/Apps/Indexing/Detail.cshtml"
                                        }
                                    }

#line default
#line hidden
            // Client script for the move dropdown. moveIndexingItemToChanged is assigned without
            // var, so it becomes a global; the change handler looks it up only when the event
            // fires, by which time the assignment has run. The handler removes any buttonAction
            // input, adds a moveTo.target input holding the chosen member Id, sets the validator
            // to ignore every field and unbinds submit so validation cannot stop the post, and
            // then points the form at MoveItem.
            WriteLiteral("                                </select>\r\n                            </div>\r\n  " +
"                          <script type=\"text/javascript\">\r\n                        /*" +
"get all the update buttons and assign the on click*/\r\n                        $(" +
"function() {\r\n                            $(\"#MoveIndexingItemTo\").change(function() {" +
"\r\n                                moveIndexingItemToChanged($(this));\r\n       " +
"                     });\r\n\r\n                            //MoveIndexingItemTo\r\n    " +
"                        moveIndexingItemToChanged = function(moveDropDown) {\r\n   " +
"                             var form = $(\'#NORVETRA-MetaData-Form\');\r\n                " +
"                var selectedValue = moveDropDown.val();\r\n                          " +
"      console.log(selectedValue);\r\n\r\n                                form.find(\'i" +
"nput:hidden[name=\"buttonAction\"]\').remove();\r\n                                ");
#line 108 "/Views/Apps/Indexing/Detail.cshtml"
                           // The populateGridFields call is emitted only when some Grid field
                           // exists; this test counts disabled grids as well, unlike HasGridField.
                           Write(Model.Fields.Any(p => p.FieldType == FieldTypes.Grid) ? Html.Raw("window.populateGridFields();") : Html.Raw(""));


#line default
#line hidden
            WriteLiteral("\r\n                                form.append(\'<input type=\"hidden\" name=\"moveTo" +
".target\"/>\');\r\n                                form.find(\'input[name=\"moveTo.target\"]" +
"\').val(selectedValue);\r\n                                form.validate().settings.i" +
"gnore = \"*\";\r\n                                console.log(\"form.valid = \" + form.v" +
"alid());\r\n                                DisableNORVETRAIgnoreFields(form);\r\n            " +
"                    form.unbind(\'submit\'); //unbind submit to stop jquery validate " +
"from stopping the form being submitted.\r\n                                form.attr(\"" +
"action\", \"");
#line 114 "/Views/Apps/Indexing/Detail.cshtml"
                                       // Html.Raw keeps the URL from being HTML-encoded; text
                                       // inside a script element is not entity-decoded, so an
                                       // encoded ampersand between query values would reach the
                                       // browser literally.
                                       Write(Html.Raw(Url.Action("MoveItem", new { target = Model.Item.Id, srcQueue = Model.SourceQueueId, Filter = ViewBag.Filter })));

#line default
#line hidden
            WriteLiteral("\");\r\n                                form.submit();\r\n                            }\r\n   " +
"                     });\r\n                            </script>\r\n");
#line 117 "/Views/Apps/Indexing/Detail.cshtml"
                            }

#line default
#line hidden
            WriteLiteral("\r\n                        ");
#line 119 "/Views/Apps/Indexing/Detail.cshtml"
                   // The extra keys go into a new dictionary built from ViewData, so the partial
                   // sees urlname, VueFields and splitLargeGrids while this page's own ViewData is
                   // not extended.
                   Write(await Html.PartialAsync("_RenderFields", Model.Fields, new ViewDataDictionary(ViewData){
                                {"urlname", Model.Page.Id},
                                {"VueFields", Model.VueFields},
                                {"splitLargeGrids", true}
                                                                         }));

#line default
#line hidden
            // The action buttons are placed in this container; setFormButtonLoading in the script
            // below finds them here.
            WriteLiteral("\r\n                        <div id=\"riaActionsContainer\" class=\"ria-actions-container\">\r\n");
#line 125 "/Views/Apps/Indexing/Detail.cshtml"
                             // Each action's Id picks one button; an unknown Id writes nothing,
                             // and a repeated Id writes a second button with the same element id.
                             // Every button is type="button", so clicking never submits the form
                             // directly; the script handlers do the posting.
                             foreach (ActionModel action in Model.Actions)
                            {
                                // The submit action renders the approve button; its click handler
                                // checks validation and authorisation before posting.
                                if (action.Id == "submit")
                                {

            WriteLiteral("                                    <button class=\"btn btn-success\" type=\"button\" id=\"btnApprove\" name=\"buttonAction\" value=\"submit\"");
            BeginWriteAttribute("disabled", " disabled=\"", 8016, "\"", 8043, 1);
#line 128 "/Views/Apps/Indexing/Detail.cshtml"
// disabled is written from action.Disabled. When the only value of an attribute is null, Razor
// omits the attribute; a boolean value writes disabled="disabled" for true and omits it for false.
WriteAttributeValue("", 8027, action.Disabled, 8027, 16, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(">\r\n                                        <font-awesome-icon icon=\"check-circle\"" +
"></font-awesome-icon>&nbsp;");
#line 129 "/Views/Apps/Indexing/Detail.cshtml"
                                                                                                 Write(action.Name);

#line default
#line hidden
            WriteLiteral("\r\n                                    </button>\r\n");
#line 131 "/Views/Apps/Indexing/Detail.cshtml"
                                }
                                // The action with Id "exception" renders the reject button; its
                                // handler posts buttonAction "exception", not the button's own
                                // value "reject".
                                if (action.Id == "exception")
                                {

            WriteLiteral("                                    <button class=\"btn btn-danger\" type=\"button\" id=\"btnReject\" name=\"buttonAction\" value=\"reject\"");
            BeginWriteAttribute("disabled", " disabled=\"", 8476, "\"", 8503, 1);
#line 134 "/Views/Apps/Indexing/Detail.cshtml"
WriteAttributeValue("", 8487, action.Disabled, 8487, 16, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(">\r\n                                        <font-awesome-icon icon=\"times-circle\"" +
"></font-awesome-icon>&nbsp;");
#line 135 "/Views/Apps/Indexing/Detail.cshtml"
                                                                                                 Write(action.Name);

#line default
#line hidden
            WriteLiteral("\r\n                                    </button>\r\n");
#line 137 "/Views/Apps/Indexing/Detail.cshtml"
                                }
                                // The route button carries no name or value; its handler only
                                // sends a bus message, and the post happens when the routed reply
                                // arrives.
                                if (action.Id == "route")
                                {

            WriteLiteral("                                    <button class=\"btn btn-primary\" type=\"button\" id=\"btnRoute\"");
            BeginWriteAttribute("disabled", " disabled=\"", 8897, "\"", 8924, 1);
#line 140 "/Views/Apps/Indexing/Detail.cshtml"
WriteAttributeValue("", 8908, action.Disabled, 8908, 16, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(">\r\n                                        <font-awesome-icon icon=\"share\"></font-a" +
"wesome-icon>&nbsp;");
#line 141 "/Views/Apps/Indexing/Detail.cshtml"
                                                                                                Write(action.Name);

#line default
#line hidden
            WriteLiteral("\r\n                                    </button>\r\n");
#line 143 "/Views/Apps/Indexing/Detail.cshtml"
                                }
                                // The save button opens a confirmation modal, which exists only
                                // when a SaveActionModel is among the actions.
                                if (action.Id == "save")
                                {

            WriteLiteral("                                    <button class=\"btn btn-info\" type=\"button\" id=\"btnSave\"");
            BeginWriteAttribute("disabled", " disabled=\"", 9306, "\"", 9333, 1);
#line 146 "/Views/Apps/Indexing/Detail.cshtml"
WriteAttributeValue("", 9317, action.Disabled, 9317, 16, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(">\r\n                                        <font-awesome-icon icon=\"save\"></font-a" +
"wesome-icon>&nbsp;");
#line 147 "/Views/Apps/Indexing/Detail.cshtml"
                                                                                           Write(action.Name);

#line default
#line hidden
            WriteLiteral("\r\n                                    </button>\r\n");
#line 149 "/Views/Apps/Indexing/Detail.cshtml"
                                }
                                // The delete button also opens a confirmation modal rather than
                                // posting at once.
                                if (action.Id == "delete")
                                {

            WriteLiteral("                                    <button class=\"btn btn-default\" type=\"button\" id=\"btnDelete\"");
            BeginWriteAttribute("disabled", " disabled=\"", 9721, "\"", 9748, 1);
#line 152 "/Views/Apps/Indexing/Detail.cshtml"
WriteAttributeValue("", 9732, action.Disabled, 9732, 16, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(">\r\n                                        <font-awesome-icon icon=\"trash\"></font-a" +
"wesome-icon>&nbsp;");
#line 153 "/Views/Apps/Indexing/Detail.cshtml"
                                                                                             Write(action.Name);

#line default
#line hidden
            WriteLiteral("\r\n                                    </button>\r\n");
#line 155 "/Views/Apps/Indexing/Detail.cshtml"
                                }
                                // Download is a plain link to DownloadFile for this item, so it
                                // does not go through the metadata form.
                                if (action.Id == "download")
                                {

            WriteLiteral("                                    <a");
            BeginWriteAttribute("href", " href=\"", 10081, "\"", 10159, 1);
#line 158 "/Views/Apps/Indexing/Detail.cshtml"
WriteAttributeValue("", 10088, Url.Action("DownloadFile", "Indexing", new { id = Model.Item.Id }), 10088, 71, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(" class=\"btn btn-info\" id=\"btnDownload\"");
            BeginWriteAttribute("disabled", " disabled=\"", 10198, "\"", 10225, 1);
#line 158 "/Views/Apps/Indexing/Detail.cshtml"
WriteAttributeValue("", 10209, action.Disabled, 10209, 16, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(">\r\n                                        <font-awesome-icon icon=\"download\"></fo" +
"nt-awesome-icon>&nbsp;");
#line 159 "/Views/Apps/Indexing/Detail.cshtml"
                                                                                                Write(action.Name);

#line default
#line hidden
            WriteLiteral("\r\n                                    </a>\r\n");
#line 161 "/Views/Apps/Indexing/Detail.cshtml"
                                }
                        }

            WriteLiteral("                        </div>\r\n                        <p>\r\n                      " +
"      <a");
            // An attribute with zero values renders as an empty class attribute.
            BeginWriteAttribute("class", " class=\"", 10543, "\"", 10551, 0);
            EndWriteAttribute();
            BeginWriteAttribute("href", " href=\"", 10552, "\"", 10649, 1);
#line 167 "/Views/Apps/Indexing/Detail.cshtml"
// Returns to the queue list, keeping the current filter.
WriteAttributeValue("", 10559, Url.Action("List", "Indexing", new {id=Model.Queue.Id, filter=ViewBag.Filter }), 10559, 90, false);

#line default
#line hidden
            EndWriteAttribute();
            // Hidden inputs filled by the client handlers before posting: split page number, copy
            // flag and new name for split-document, target queue and comments for routing, reject
            // comments from the reject modal, and the dropdown id for a file move. They sit inside
            // the form so they post with it.
            WriteLiteral(">\r\n                                Back to List\r\n                            </a>\r" +
"\n                        </p>\r\n                        <input type=\"hidden\" name" +
"=\"splitPageNumber\" id=\"splitPageNumber\" />\r\n                        <input type=" +
"\"hidden\" name=\"copyMetadata\" id=\"copyMetadata\" />\r\n                        <" +
"input type=\"hidden\" name=\"newDocumentName\" id=\"newDocumentName\" />\r\n          " +
"              <input type=\"hidden\" name=\"routeTargetQueue\" id=\"routeTargetQueue\"" +
" />\r\n                        <input type=\"hidden\" name=\"routeComments\" id=\"rout" +
"eComments\" />\r\n                        <input type=\"hidden\" name=\"rejectComment" +
"s\" id=\"rejectComments\" />\r\n                        <input type=\"hidden\" name=\"mo" +
"veFileField\" id=\"moveFileField\" />\r\n                    </div>\r\n                </div" +
">\r\n");
#line 179 "/Views/Apps/Indexing/Detail.cshtml"
                // The complement of the condition used inside the viewer column, so the large
                // grids render in exactly one place when a large grid exists.
                if (Model.Page.UseFullWidthGrids == true && HasLargeGridField())
                {

            WriteLiteral("                    <div class=\"row\">\r\n                        <div id=\"norvetra-ria-detail-l" +
"arge-grids\" class=\"col ria-viewer-scrollbars pt-3-md\"");
            BeginWriteAttribute("style", " style=\"", 11687, "\"", 11725, 2);
            WriteAttributeValue("", 11695, "height:", 11695, 7, true);
#line 181 "/Views/Apps/Indexing/Detail.cshtml"
// Same grid height as the in-column case, for example height: 30vh when GridFieldsHeight is "30".
WriteAttributeValue(" ", 11702, gridFieldsContainerHeight, 11703, 22, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(">\r\n                            ");
#line 182 "/Views/Apps/Indexing/Detail.cshtml"
                       // Same partial and ViewData as the in-column large-grid block.
                       Write(await Html.PartialAsync("_RenderFields_LargeGrids", Model.Fields, ViewData));

#line default
#line hidden
            WriteLiteral("\r\n                        </div>\r\n                    </div>\r\n");
#line 185 "/Views/Apps/Indexing/Detail.cshtml"
                }
        }

#line default
#line hidden
            // Closes the layout row and column; the form itself ended with the using block just
            // above.
            WriteLiteral("\r\n        </div>\r\n    </div>\r\n\r\n");
#line 190 "/Views/Apps/Indexing/Detail.cshtml"
         // The reject modal is written only when some action is a RejectActionModel. Each
         // OfType(...).FirstOrDefault() call below scans Actions again and returns the same first
         // instance.
         if (Model.Actions.OfType<RejectActionModel>().FirstOrDefault() != null)
        {

            WriteLiteral("        <div class=\"modal fade rejectModal\" tabindex=\"-1\" role=\"dialog\" id=\"rejectM" +
"odal\">\r\n            <div class=\"modal-dialog modal-lg\">\r\n                <div c" +
"lass=\"modal-content\">\r\n                    <div class=\"modal-header\">\r\n            " +
"            <h4 class=\"modal-title\">Are you sure you wish to ");
#line 195 "/Views/Apps/Indexing/Detail.cshtml"
                                                                          // The action's Name fills the title; a Name of
                                                                          // "Reject" reads "Are you sure you wish to Reject
                                                                          // this file?".
                                                                          Write(Model.Actions.OfType<RejectActionModel>().FirstOrDefault().Name);

#line default
#line hidden
            WriteLiteral(" this file?</h4>\r\n                        <button type=\"button\" class=\"close\" d" +
"ata-dismiss=\"modal\" aria-label=\"Close\">\r\n                            <span aria-" +
"hidden=\"true\">&times;</span>\r\n                        </button>\r\n               " +
"     </div>\r\n                    <div class=\"modal-body\">\r\n                    " +
"    <div class=\"form-group\">\r\n");
#line 201 "/Views/Apps/Indexing/Detail.cshtml"
                            // When comments are mandatory a warning is shown above the comments
                            // box.
                            if (Model.Actions.OfType<RejectActionModel>().FirstOrDefault().ExceptionCommentsMandatory)
                            {

            WriteLiteral("                                <div class=\"alert alert-warning\">You must enter commen" +
"ts to ");
#line 203 "/Views/Apps/Indexing/Detail.cshtml"
                                                                                Write(Model.Actions.OfType<RejectActionModel>().FirstOrDefault().Name);

#line default
#line hidden
            WriteLiteral(" this file.</div>\r\n");
#line 204 "/Views/Apps/Indexing/Detail.cshtml"
                            }

            WriteLiteral("                            <label for=\"modalRejectComments\">Comments</label>\r\n");
#line 206 "/Views/Apps/Indexing/Detail.cshtml"
                            // The textarea has no name and sits outside the form, so its text is
                            // posted only after the reject handler copies it into the hidden
                            // rejectComments input.
                            if (Model.Actions.OfType<RejectActionModel>().FirstOrDefault().ExceptionCommentsMandatory)
                            {

            WriteLiteral("                                <textarea id=\"modalRejectComments\" class=\"form-contro" +
"l\" placeholder=\"Enter any comments here...\"></textarea>\r\n                          " +
"      <input type=\"hidden\" name=\"rejectCommentsMandatory\" id=\"rejectCommentsManda" +
"tory\"");
            BeginWriteAttribute("value", " value=\"", 13466, "\"", 13535, 1);
#line 208 "/Views/Apps/Indexing/Detail.cshtml"
// bool.ToString gives "True" or "False"; ToLower turns that into "true" or "false".
WriteAttributeValue("", 13474, Model.Actions.OfType<RejectActionModel>().FirstOrDefault().ExceptionCommentsMandatory.ToString().ToLower(), 13474, 61, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(" />\r\n");
#line 209 "/Views/Apps/Indexing/Detail.cshtml"
                            }
                            else
                            {

            WriteLiteral("                                <textarea id=\"modalRejectComments\" class=\"form-contro" +
"l\" placeholder=\"Enter any comments here...\"></textarea>\r\n");
#line 212 "/Views/Apps/Indexing/Detail.cshtml"
                            }

            // The modal's reject button has the class reject, which the script uses to enable it,
            // disable it and handle its click.
            WriteLiteral("                        </div>\r\n                    </div>\r\n                    <di" +
"v class=\"modal-footer\">\r\n                        <button type=\"button\" class=\"btn " +
"btn-default cancel\" data-dismiss=\"modal\">Cancel</button>\r\n                        " +
"<button type=\"button\" id=\"rejectButtonModal\" class=\"btn btn-danger reject\"><font-a" +
"wesome-icon icon=\"times-circle\"></font-awesome-icon>&nbsp;");
#line 216 "/Views/Apps/Indexing/Detail.cshtml"
                                                                                                                                        Write(Model.Actions.OfType<RejectActionModel>().FirstOrDefault().Name);

#line default
#line hidden
            WriteLiteral("</button>\r\n                    </div>\r\n                </div>\r\n            </d" +
"iv>\r\n        </div>\r\n");
#line 220 "/Views/Apps/Indexing/Detail.cshtml"
        }

#line default
#line hidden
            // Error modal element placed once for the page.
            WriteLiteral("    <error-modal></error-modal>\r\n");
#line 222 "/Views/Apps/Indexing/Detail.cshtml"
     // Routing must be non-null on the route action, otherwise reading Current or Default throws.
     if (Model.Actions.OfType<RouteActionModel>().FirstOrDefault() != null)
    {
        // Null-conditional reads give null when Current or Default is missing.
        var currentRoutePage = Model.Actions.OfType<RouteActionModel>().FirstOrDefault().Routing.Current?.Id;
        var defaultRoutePage = Model.Actions.OfType<RouteActionModel>().FirstOrDefault().Routing.Default?.Id;
        // A Default with an empty Id falls back to the current page: Default.Id "" with Current.Id
        // "p1" gives default-page "p1". With no Default at all the value stays null, and a null
        // single-value attribute is left out.
        if(Model.Actions.OfType<RouteActionModel>().FirstOrDefault().Routing.Default != null)
        {
            defaultRoutePage = string.IsNullOrEmpty(defaultRoutePage)? currentRoutePage : defaultRoutePage;
        }
            WriteLiteral("            <indexing-route-modal");
            BeginWriteAttribute("page-id", " page-id=\"", 14966, "\"", 14985, 1);
#line 227 "/Views/Apps/Indexing/Detail.cshtml"
WriteAttributeValue("", 14976, currentRoutePage, 14976, 9, false);

#line default
#line hidden
            EndWriteAttribute();
            // The colon-prefixed attributes are Vue bindings, so their values are read as
            // JavaScript expressions; Json.Serialize turns the values into JSON literals such as
            // true or an array, and HTML encoding of the quotes is undone by the browser before
            // Vue reads them.
            BeginWriteAttribute(":route-comments-mandatory", " :route-comments-mandatory=\"", 14986, "\"", 15074, 1);
#line 227 "/Views/Apps/Indexing/Detail.cshtml"
WriteAttributeValue("", 15014, Json.Serialize(Model.Actions.OfType<RouteActionModel>().FirstOrDefault().Routing.RouteCommentsMandatory).ToString(), 15014, 60, false);

#line default
#line hidden
            EndWriteAttribute();
            BeginWriteAttribute(":can-route-to-page", " :can-route-to-page=\"", 15075, "\"", 15144, 1);
#line 227 "/Views/Apps/Indexing/Detail.cshtml"
WriteAttributeValue("", 15096, Json.Serialize(Model.Actions.OfType<RouteActionModel>().FirstOrDefault().Routing.Selectable).ToString(), 15096, 48, false);

#line default
#line hidden
            EndWriteAttribute();
            BeginWriteAttribute("action-name", " action-name=\"", 15145, "\"", 15176, 1);
#line 227 "/Views/Apps/Indexing/Detail.cshtml"
// The action's Name is passed to the route modal as plain text.
WriteAttributeValue("", 15159, Model.Actions.OfType<RouteActionModel>().FirstOrDefault().Name, 15159, 17, false);

#line default
#line hidden
            EndWriteAttribute();
            BeginWriteAttribute("default-page", " default-page=\"", 15177, "\"", 15204, 1);
#line 227 "/Views/Apps/Indexing/Detail.cshtml"
WriteAttributeValue("", 15192, defaultRoutePage, 15192, 12, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral("></indexing-route-modal>\r\n");
#line 228 "/Views/Apps/Indexing/Detail.cshtml"
    }

#line default
#line hidden
            WriteLiteral("\r\n\r\n");
#line 231 "/Views/Apps/Indexing/Detail.cshtml"
     // The save confirmation modal exists only when a SaveActionModel is present; btnSave opens
     // it.
     if (Model.Actions.OfType<SaveActionModel>().FirstOrDefault() != null)
    {

            WriteLiteral("        <div class=\"modal fade saveConfirmModal\" tabindex=\"-1\" role=\"dialog\" id=\"s" +
"aveConfirmModal\">\r\n            <div class=\"modal-dialog modal-lg\">\r\n               " +
" <div class=\"modal-content\">\r\n                    <div class=\"modal-header\">\r\n   " +
"                     <h4 class=\"modal-title\">Are you sure you want to ");
#line 235 "/Views/Apps/Indexing/Detail.cshtml"
                                                                      // The action's Name appears in both the title and
                                                                      // the confirm button.
                                                                      Write(Model.Actions.OfType<SaveActionModel>().FirstOrDefault().Name);

#line default
#line hidden
            WriteLiteral(" this item?</h4>\r\n                        <button type=\"button\" class=\"close\" d" +
"ata-dismiss=\"modal\" aria-label=\"Close\">\r\n                            <span aria-" +
"hidden=\"true\">&times;</span>\r\n                        </button>\r\n               " +
"     </div>\r\n                    <div class=\"modal-body\">\r\n                    " +
"    <div class=\"form-group\">\r\n                            <p>This will save the ite" +
"ms current state.</p>\r\n                        </div>\r\n                    </div>" +
"\r\n                    <div class=\"modal-footer\">\r\n                        <butto" +
"n type=\"button\" class=\"btn btn-default cancel\" data-dismiss=\"modal\">Cancel</button>" +
"\r\n                        <button type=\"button\" id=\"saveButtonModal\" class=\"btn btn" +
"-info save\"><font-awesome-icon icon=\"save\"></font-awesome-icon>&nbsp;");
#line 247 "/Views/Apps/Indexing/Detail.cshtml"
                                                                                                                                 Write(Model.Actions.OfType<SaveActionModel>().FirstOrDefault().Name);

#line default
#line hidden
            WriteLiteral("</button>\r\n                    </div>\r\n                </div>\r\n            </d" +
"iv>\r\n        </div>\r\n");
#line 251 "/Views/Apps/Indexing/Detail.cshtml"
    }

#line default
#line hidden
            WriteLiteral("\r\n");
#line 253 "/Views/Apps/Indexing/Detail.cshtml"
     // The delete confirmation modal exists only when a DeleteActionModel is present; btnDelete
     // opens it.
     if (Model.Actions.OfType<DeleteActionModel>().FirstOrDefault() != null)
    {

            WriteLiteral("        <div class=\"modal fade deleteConfirmModal\" tabindex=\"-1\" role=\"dialog\" id=" +
"\"deleteConfirmModal\">\r\n            <div class=\"modal-dialog modal-lg\">\r\n         " +
"       <div class=\"modal-content\">\r\n                    <div class=\"modal-header\">" +
"\r\n                        <h4 class=\"modal-title\">Are you sure you want to ");
#line 257 "/Views/Apps/Indexing/Detail.cshtml"
                                                                      Write(Model.Actions.OfType<DeleteActionModel>().FirstOrDefault().Name);

#line default
#line hidden
            WriteLiteral(" this item?</h4>\r\n                        <button type=\"button\" class=\"close\" d" +
"ata-dismiss=\"modal\" aria-label=\"Close\">\r\n                            <span aria-" +
"hidden=\"true\">&times;</span>\r\n                        </button>\r\n               " +
"     </div>\r\n                    <div class=\"modal-body\">\r\n                    " +
"    <div class=\"form-group\">\r\n                            <p>You will not be able" +
" to undo this action and the item will be gone forever.</p>\r\n                   " +
"     </div>\r\n                    </div>\r\n                    <div class=\"modal-fo" +
"oter\">\r\n                        <button type=\"button\" class=\"btn btn-default cance" +
"l\" data-dismiss=\"modal\">Cancel</button>\r\n                        <button type=\"bu" +
"tton\" id=\"deleteButtonModal\" class=\"btn btn-danger delete\"><font-awesome-icon icon=" +
"\"trash\"></font-awesome-icon>&nbsp;");
#line 269 "/Views/Apps/Indexing/Detail.cshtml"
                                                                                                                                           Write(Model.Actions.OfType<DeleteActionModel>().FirstOrDefault().Name);

#line default
#line hidden
            WriteLiteral("</button>\r\n                    </div>\r\n                </div>\r\n            </d" +
"iv>\r\n        </div>\r\n");
#line 273 "/Views/Apps/Indexing/Detail.cshtml"
    }

#line default
#line hidden
            WriteLiteral("\r\n    ");
#line 275 "/Views/Apps/Indexing/Detail.cshtml"
// Modal popups for the fields get a new dictionary built from ViewData with urlname added.
Write(await Html.PartialAsync("_RenderModalPopups", Model.Fields, new ViewDataDictionary(ViewData){
                    {"urlname", Model.Page.Id}
                                                        }));

#line default
#line hidden
            // Shared client helpers. setFormButtonLoading passes over every button in the actions
            // container: with no resetClass each button is disabled and only the chosen one gets
            // the spinner classes; with a resetClass all of them are re-enabled and their span
            // swaps the spinner for that class. For example setFormButtonLoading("btnApprove")
            // locks the buttons, and setFormButtonLoading("btnApprove", "glyphicon-ok") unlocks
            // them. If a button has no span, jQuery's class calls do nothing.
            WriteLiteral("\r\n\r\n    <script type=\"text/javascript\">\r\n    function showLoginModal(integrationName" +
", integrationId) {\r\n            window.store.dispatch(\"form/fields/login/actions/sh" +
"ow\",\r\n            {\r\n                loginTarget: integrationName,\r\n            " +
"    integrationId: integrationId\r\n            });\r\n        }\r\n\r\n        functio" +
"n showErrorModal(title, errorMessage, errorDetails) {\r\n            window.store.di" +
"spatch(\"form/modals/error/actions/show\",\r\n                {\r\n                title" +
": title,\r\n                errorMessage: errorMessage,\r\n                errorDetail" +
"s: errorDetails\r\n            });\r\n        }\r\n\r\n        function setFormButtonLo" +
"ading(selectedButtonId, resetClass) {\r\n            var buttons = $(\"#riaActionsCon" +
"tainer\").find(\"button\");\r\n            buttons.each(function () {\r\n               " +
" var selectedButton = selectedButtonId === this.id;\r\n                setActionButto" +
"nAccessibility(\"#\" + this.id, selectedButton, resetClass);\r\n            });\r\n  " +
"      }\r\n\r\n        function setActionButtonAccessibility(buttonId, addSpin, clas" +
"sName) {\r\n            var button = $(buttonId);\r\n            var span = button.f" +
"ind(\"span\");\r\n            if (!className) {\r\n                button.attr(\"disable" +
"d\", true);\r\n                if (addSpin) {\r\n                    span.addClass(\"gl" +
"yphicon glyphicon-repeat glyphicon-spin\");\r\n                }\r\n            }\r\n   " +
"         else {\r\n                button.attr(\"disabled\", false);\r\n                " +
"span.removeClass(\"glyphicon glyphicon-repeat glyphicon-spin\");\r\n                " +
"span.addClass(className);\r\n            }\r\n        }\r\n\r\n    $(document).ready(fu" +
"nction() {\r\n        //Approve\r\n        $(\'#btnApprove\').on(\'click\',\r\n         " +
"   function () {\r\n                setFormButtonLoading(\"btnApprove\");\r\n            " +
"    var form = $(\'#NORVETRA-MetaData-Form\');\r\n                //validate date fields\r" +
"\n                var datesValid = true;\r\n");
#line 321 "/Views/Apps/Indexing/Detail.cshtml"
                     // The date check is emitted only when the item has a Date field; it sets
                     // datesValid to false if any date container holds an input marked
                     // aria-invalid="true".
                     if (Model.Fields.Any(p => p.FieldType == FieldTypes.Date))
                    {

            WriteLiteral("                ");
            WriteLiteral("form.find(\'div[data-norvetra-date-vue]\').each(function () {\r\n                  " +
"  ");
            WriteLiteral(" var invalidInputs = $(this).find(\"input[aria-invalid=true]\");\r\n    " +
"                ");
            WriteLiteral(" if (invalidInputs.length > 0)\r\n                    ");
            WriteLiteral("{\r\n                        ");
            WriteLiteral("datesValid = false;\r\n                    ");
            WriteLiteral("}\r\n");
WriteLiteral("                ");
            WriteLiteral("});\r\n");
#line 334 "/Views/Apps/Indexing/Detail.cshtml"
                    }

#line default
#line hidden
            // When validation or the date check fails, the buttons are restored and the handler
            // stops before any request.
            WriteLiteral("                console.log(\"form.valid = \" + form.valid());\r\n                i" +
"f (!form.valid() || !datesValid) {\r\n                    setFormButtonLoading(\"btn" +
"Approve\", \"glyphicon glyphicon-ok\");\r\n                    return false;\r\n        " +
"        }\r\n                var pageId = ");
#line 339 "/Views/Apps/Indexing/Detail.cshtml"
                       // Html.Raw keeps the JSON string's quotes intact in the script; a page Id
                       // of inv becomes var pageId = "inv";.
                       Write(Html.Raw(GetPageNameAsJson()));

#line default
#line hidden
            // Approve asks the API whether this session may submit. A 200 posts the form with
            // buttonAction "submit", a 401 opens the login modal using the integration details
            // from the response body, and any other status shows the body in the error modal; each
            // failure path restores the buttons.
            WriteLiteral(";\r\n                var sessionId = window.store.getters[\"GLOBAL_GET_SESSION\"];\r\n\r\n" +
"                console.log(\"Checking if authorised to submit\");\r\n                " +
"window.api.page.GET_authorisedToSubmit(pageId, sessionId)\r\n                    .then" +
"(function (response) {\r\n                        if (response.status === 200) {\r\n    " +
"                        response.json().then(function (model) {\r\n");
#line 348 "/Views/Apps/Indexing/Detail.cshtml"
                                     // Grid values are collected only when an enabled grid field
                                     // exists, right before the form is posted.
                                     if (HasGridField())
                                    {

            WriteLiteral("                                    ");
            WriteLiteral("window.populateGridFields();\r\n");
#line 350 "/Views/Apps/Indexing/Detail.cshtml"
                                    }

#line default
#line hidden
            // The handler returns false at once because the post happens later inside the promise
            // callbacks.
            WriteLiteral("                                form.append(\'<input type=\"hidden\" name=\"buttonAction\" value=\"submit\" /> \');\r\n" +
"                                DisableNORVETRAIgnoreFields(form);\r\n" +
"                                form.submit();\r\n" +
"                            });\r\n" +
"                        } else if (response.status == 401) {\r\n" +
"                            response.json().then(function (model) {\r\n" +
"                                showLoginModal(model.uploadIntegrationName, model.uploadIntegrationId);\r\n" +
"                                setFormButtonLoading(\"btnApprove\", \"glyphicon-ok\");\r\n" +
"                            });\r\n" +
"                        } else {\r\n" +
"                            response.text().then(function (errorBody) {\r\n" +
"                                showErrorModal(\"Submit Error\", response.statusText, errorBody);\r\n" +
"                                setFormButtonLoading(\"btnApprove\", \"glyphicon-ok\");\r\n" +
"                            });\r\n" +
"                        }\r\n" +
"                    })\r\n" +
"                    .catch(function (error) {\r\n" +
"                        setFormButtonLoading(btnApprove, true);\r\n" +
"                        showErrorModal(\"Submit Error\", error, \"N/A\");\r\n" +
"                    });\r\n" +
"                // Block submit whilst above promises are evaluated\r\n" +
"                return false;\r\n" +
"            });\r\n" +
"\r\n" +
"        //Route\r\n" +
"        var redirectModal = $(\'#routeModal\');\r\n" +
"        $(\'#btnRoute\').o" +
"n(\'click\', function () { window.bus.send(\'indexing-route\'); });\r\n\r\n        wind" +
"ow.bus.on(\'indexing-routed\',\r\n            function(data) {\r\n                //As" +
"sign ID and submit form\r\n                var form = $(\'#NORVETRA-MetaData-Form\');\r\n  " +
"              form.find(\'#routeTargetQueue\').val(data.queueId);\r\n               " +
" form.find(\'#routeComments\').val(data.comments);\r\n                ");
#line 382 "/Views/Apps/Indexing/Detail.cshtml"
           // Route posts to the form's own action, Process, with buttonAction "route" and the
           // queue id and comments taken from the indexing-routed message; all validation is
           // switched off first.
           Write(Model.Fields.Any(p => p.FieldType == FieldTypes.Grid) ? Html.Raw("window.populateGridFields();") : Html.Raw(""));

#line default
#line hidden
            WriteLiteral(";\r\n                form.append(\'<input type=\"hidden\" name=\"buttonAction\" valu" +
"e=\"route\" /> \');\r\n                form.validate().settings.ignore = \"*\";\r\n      " +
"          console.log(\"form.valid = \" + form.valid());\r\n");
#line 386 "/Views/Apps/Indexing/Detail.cshtml"
                     // When an enabled grid exists, a second populateGridFields line is emitted
                     // here in addition to the one above.
                     if (HasGridField())
                    {

            WriteLiteral("                    ");
            WriteLiteral("window.populateGridFields();\r\n");
#line 388 "/Views/Apps/Indexing/Detail.cshtml"
                    }

#line default
#line hidden
            // Save only opens the confirmation modal; the modal's save button does the post.
            WriteLiteral("                DisableNORVETRAIgnoreFields(form);\r\n                form.unbind(\'su" +
"bmit\'); //unbind submit to stop jquery validate from stopping the form being subm" +
"itted.\r\n                form.submit();\r\n            });\r\n\r\n\r\n        //Save\r\n      " +
"  var saveConfirmModal = $(\'#saveConfirmModal\');\r\n\r\n        $(\'#btnSave\').on(\'cli" +
"ck\', function () { saveConfirmModal.modal(\'show\'); });\r\n\r\n        saveConfirmMo" +
"dal.find(\'button.save\').on(\'click\',\r\n            function () {\r\n                var" +
" form = $(\'#NORVETRA-MetaData-Form\');\r\n                form.find(\'input:hidden[name=\"but" +
"tonAction\"]\').remove();\r\n                ");
#line 407 "/Views/Apps/Indexing/Detail.cshtml"
           // The confirm handler removes any earlier buttonAction input so only "savefile" is
           // posted.
           Write(Model.Fields.Any(p => p.FieldType == FieldTypes.Grid) ? Html.Raw("window.populateGridFields();") : Html.Raw(""));

#line default
#line hidden
            WriteLiteral("\r\n                form.append(\'<input type=\"hidden\" name=\"buttonAction\" value=\"savefile\" /> \');\r\n" +
"                form.validate().settings.ignore = \"*\";\r\n" +
"                console.log(\"form.valid = \" + form.valid());\r\n" +
"                DisableNORVETRAIgnoreFields(form);\r\n" +
"                form.unbind(\'submit\'); //unbind submit to stop jquery validate from stopping the form being submitted.\r\n" +
"                form.attr(\"action\", \"");
            // Redirects the form from Process to SaveItem for this item, keeping the filter.
            Write(Url.Action("SaveItem", new { id = Model.Item.Id, Filter = ViewBag.Filter }));
            WriteLiteral("\");\r\n" +
"                form.submit();\r\n" +
"            });\r\n" +
"\r\n" +
"          //Split pdf\r\n" +
"        window.bus.on(\'split-document\',\r\n" +
"            function (data) {\r\n" +
"                var form = $(\'#NORVETRA-MetaData-Form\');\r\n" +
"\r\n" +
"                form.find(\'#splitPageNumber\').val(data.pageNumber);\r\n" +
"                form.find(\'#copyMetadata\').val(data.copyMetadata);\r\n" +
"                form.find(\'#newDocumentName\').val(data.newDocumentName);\r\n" +
"\r\n" +
"                form.find(\'input:hidden[name=\"buttonAction\"]\').remove();\r\n" +
"                ");
#line 432 "/Views/Apps/Indexing/Detail.cshtml"
           // split-document bus messages carry pageNumber, copyMetadata and newDocumentName, which
           // are copied into hidden inputs before the grid values are collected.
           Write(Model.Fields.Any(p => p.FieldType == FieldTypes.Grid) ? Html.Raw("window.populateGridFields();") : Html.Raw(""));

#line default
#line hidden
            WriteLiteral("\r\n                form.append(\'<input type=\"hidden\" name=\"buttonAction\" value=\"splitfile\" /> \');\r\n" +
"                form.validate().settings.ignore = \"*\";\r\n" +
"                console.log(\"form.valid = \" + form.valid());\r\n" +
"                DisableNORVETRAIgnoreFields(form);\r\n" +
"                form.unbind(\'submit\'); //unbind submit to stop jquery validate from stopping the form being submitted.\r\n" +
"                form.attr(\"action\", \"");
            // The split post goes to SplitDocument for this item with the filter.
            Write(Url.Action("SplitDocument", new { id = Model.Item.Id, Filter = ViewBag.Filter }));
            WriteLiteral("\");\r\n" +
"                form.submit();\r\n" +
"            });\r\n" +
"\r\n" +
"        //Reject\r\n" +
"        var rejectModal = $(\'#rejectModal\');\r\n" +
"        rejectModal.on(\'shown.bs.modal\', () => {\r\n" +
"            $(\'#modalRejectComments\').focus();\r\n" +
"        });\r\n" +
"        var rejectComments = ");
#line 447 "/Views/Apps/Indexing/Detail.cshtml"
        // Emits a JavaScript boolean: the literal false when there is no reject action, otherwise
        // EnableComments lower-cased, for example True becomes true.
        Write(Model.Actions.OfType<RejectActionModel>().FirstOrDefault() == null ? Html.Raw("false") : Html.Raw(Model.Actions.OfType<RejectActionModel>().FirstOrDefault().EnableComments.ToString().ToLower()));

#line default
#line hidden
            WriteLiteral(";\r\n        var rejectCommentsMandatory = ");
#line 448 "/Views/Apps/Indexing/Detail.cshtml"
                                // Same pattern for mandatory comments; the modal's reject button
                                // stays disabled until the textarea holds text.
                                Write(Model.Actions.OfType<RejectActionModel>().FirstOrDefault() == null ? Html.Raw("false") : Html.Raw(Model.Actions.OfType<RejectActionModel>().FirstOrDefault().ExceptionCommentsMandatory.ToString().ToLower()));

#line default
#line hidden
            // With comments enabled the reject button opens the modal; otherwise it posts
            // buttonAction "exception" at once with validation switched off.
            WriteLiteral(";\r\n" +
"\r\n" +
"        if (rejectCommentsMandatory) {\r\n" +
"            $(\'#modalRejectComments\').bind(\'input propertychange\', function () {\r\n" +
"                var button = rejectModal.find(\'button.reject\');\r\n" +
"                if (this.value && this.value.length > 0) {\r\n" +
"                    button.attr(\"disabled\", false);\r\n" +
"                }\r\n" +
"                else {\r\n" +
"                    button.attr(\"disabled\", true);\r\n" +
"                }\r\n" +
"            });\r\n" +
"        }\r\n" +
"\r\n" +
"        $(\'#btnReject\').on(\'click\',\r\n" +
"            function () {\r\n" +
"                if (rejectComments) {\r\n" +
"                    $(\'.rejectModal\').modal(\'show\');\r\n" +
"                    if (rejectCommentsMandatory) {\r\n" +
"                        var button = $(\'button.reject\');\r\n" +
"                        var comments = $(\'#modalRejectComments\')[0];\r\n" +
"                        if (comments && comments.value.length > 0) {\r\n" +
"                            button.attr(\"disabled\", false);\r\n" +
"                        }\r\n" +
"                        else {\r\n" +
"                            button.attr(\"disabled\", true);\r\n" +
"                        }\r\n" +
"                    }\r\n" +
"                }\r\n" +
"                else {\r\n" +
"                var form = $(\'#NORVETRA-MetaData-Form\');\r\n" +
"                form.find(\'input:hidden[name=buttonAction]\').remove();\r\n" +
"                form.append(\'<input type=\"hidden\" name=\"buttonAction\" value=\"exception\" /> \');\r\n" +
"                form.validate().settings.ignore = \"*\";\r\n" +
"                console.log(\"form.valid = \" + form.valid());\r\n");
#line 482 "/Views/Apps/Indexing/Detail.cshtml"
                     // Grid values are collected in the direct reject path only when an enabled
                     // grid field exists.
                     if (HasGridField())
                    {

            WriteLiteral("                        ");
            WriteLiteral("window.populateGridFields();\r\n");
#line 484 "/Views/Apps/Indexing/Detail.cshtml"
                    }

#line default
#line hidden
            // The modal reject handler copies the modal's comments into the form's hidden
            // rejectComments input, which is needed because the textarea lies outside the form.
            WriteLiteral("                    DisableNORVETRAIgnoreFields(form);\r\n" +
"                    form.unbind(\r\n" +
"                        \'submit\'); //unbind submit to stop jquery validate from stopping the form being submitted.\r\n" +
"                    form.submit();\r\n" +
"                }\r\n" +
"            });\r\n" +
"\r\n" +
"        rejectModal.find(\'button.reject\').on(\'click\',\r\n" +
"            function () {\r\n" +
"                setFormButtonLoading(\"btnReject\");\r\n" +
"                setActionButtonAccessibility(\'button.reject\', true);\r\n" +
"                var form = $(\'#NORVETRA-MetaData-Form\');\r\n" +
"                form.find(\'#rejectComments\').val(rejectModal.find(\'#modalRejectComments\').val());\r\n" +
"                form.find(\'input:hidden[name=buttonAction]\').remove();\r\n" +
"                form.append(\'<input type=\"hidden\" name=\"buttonAction\" value=\"exception\" /> \');\r\n" +
"                form.validate().settings.ignore = \"*\";\r\n" +
"                console.log(\"form.valid = \" + form.valid());\r\n");
#line 502 "/Views/Apps/Indexing/Detail.cshtml"
                     // Same enabled-grid test for the modal reject path.
                     if (HasGridField())
                    {

            WriteLiteral("                    ");
            WriteLiteral("window.populateGridFields();\r\n");
#line 504 "/Views/Apps/Indexing/Detail.cshtml"
                    }

#line default
#line hidden
            // Delete posts buttonAction "delete" without changing the form's action.
            // moveFileToFieldChanged is assigned without var, so it becomes a global; it stores
            // the changed dropdown's element id in moveFileField.
            WriteLiteral("                DisableNORVETRAIgnoreFields(form);\r\n                form.unbind(\'su" +
"bmit\'); //unbind submit to stop jquery validate from stopping the form being subm" +
"itted.\r\n                form.submit();\r\n            });\r\n\r\n        //Delete\r\n     " +
"   var deleteConfirmModal = $(\'#deleteConfirmModal\');\r\n\r\n        $(\'#btnDelete\')." +
"on(\'click\',\r\n            function () {\r\n                deleteConfirmModal.modal(" +
"\'show\');\r\n            });\r\n\r\n        deleteConfirmModal.find(\'button.delete\').o" +
"n(\'click\',\r\n            function () {\r\n                setActionButtonAccessibilit" +
"y(\"button.delete\", true);\r\n                var form = $(\'#NORVETRA-MetaData-Form\');\r\n " +
"               form.find(\'input:hidden[name=buttonAction]\').remove();\r\n          " +
"      form.append(\'<input type=\"hidden\" name=\"buttonAction\" value=\"delete\" /> \');\r" +
"\n                form.validate().settings.ignore = \"*\";\r\n                cons" +
"ole.log(\"form.valid = \" + form.valid());\r\n                DisableNORVETRAIgnoreFields(f" +
"orm);\r\n                form.unbind(\'submit\'); //unbind submit to stop jquery valid" +
"ate from stopping the form being submitted.\r\n                form.submit();\r\n     " +
"       });\r\n\r\n        //MoveFile\r\n        moveFileToFieldChanged = function (moveD" +
"ropDown) {\r\n            var form = $(\'#NORVETRA-MetaData-Form\');\r\n            var sele" +
"ctedValue = moveDropDown.val();\r\n            console.log(selectedValue);\r\n\r\n      " +
"      form.find(\'input:hidden[name=\"buttonAction\"]\').remove();\r\n            ");
#line 533 "/Views/Apps/Indexing/Detail.cshtml"
       // Grid values are collected before a file move only if the item has any Grid field.
       Write(Model.Fields.Any(p => p.FieldType == FieldTypes.Grid) ? Html.Raw("window.populateGridFields();") : Html.Raw(""));

#line default
#line hidden
            WriteLiteral("\r\n            form.append(\'<input type=\"hidden\" name=\"buttonAction\" value=\"mov" +
"efile\" /> \');\r\n            form.find(\'#moveFileField\').val(moveDropDown.attr(\'id\'" +
"));\r\n            form.validate().settings.ignore = \"*\";\r\n            console.log" +
"(\"form.valid = \" + form.valid());\r\n            DisableNORVETRAIgnoreFields(form);\r\n " +
"           form.unbind(\'submit\'); //unbind submit to stop jquery validate from st" +
"opping the form being submitted.\r\n            form.attr(\"action\", \"");
#line 540 "/Views/Apps/Indexing/Detail.cshtml"
                           // The file move posts to MoveItem with the item id as id, unlike the
                           // group move above, which passes target, srcQueue and Filter.
                           Write(Url.Action("MoveItem", new { id = Model.Item.Id }));

#line default
#line hidden
            // Every element with the history-tip class gets a tooltip whose HTML is taken from the
            // first div.tip on the page, so they all show the same content.
            WriteLiteral("\");\r\n            form.submit();\r\n        }\r\n    });\r\n    </script>\r\n    <scri" +
"pt>\r\n        $(function () {\r\n            $(\'.history-tip\').each(function () {\r" +
"\n                var tooltipBody = $(\'div.tip\')[0];\r\n                console.log" +
"(tooltipBody);\r\n                $(this).tooltip({\r\n                    html: true," +
"\r\n                    title: $(tooltipBody).html(),\r\n                    placeme" +
"nt: \'right\'\r\n                });\r\n            });\r\n        })\r\n    </script>\r\n</e" +
"wa-form>");
        }
        #pragma warning restore 1998

        /// <summary>
        /// Serializes the page Id as a JSON literal so it can be dropped into script as a quoted,
        /// escaped string; a null Id gives null.
        /// </summary>
        private string GetPageNameAsJson()
        {
            return JsonConvert.SerializeObject(Model.Page.Id);
        }

        /// <summary>
        /// True when any Grid field is enabled; it decides whether the approve, route and reject
        /// handlers call populateGridFields before posting.
        /// </summary>
        private bool HasGridField()
        {
            return Model.Fields.Any(p => p.FieldType == FieldTypes.Grid && !p.Disabled);
        }

        /// <summary>
        /// A large grid is an enabled Grid field with at least three columns. A field with two
        /// columns does not count, so the layout keeps 100vh heights and no large-grid container is
        /// written. It is evaluated again on each call.
        /// </summary>
        private bool HasLargeGridField()
        {
            return Model.Fields.Any(p => p.FieldType == FieldTypes.Grid && !p.Disabled && p.Columns.Count >= 3);
        }

        /// <summary>
        /// These helpers are filled in by injection before ExecuteAsync runs; Url, Json and Html
        /// are used throughout the page body.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        /// <summary>
        /// Html is typed to DetailModel and is used for the form, the partials and the raw script
        /// values.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<PriraTor.WebApps.Web.Models.Apps.Indexing.DetailModel> Html { get; private set; }
    }
}
#pragma warning restore 1591
