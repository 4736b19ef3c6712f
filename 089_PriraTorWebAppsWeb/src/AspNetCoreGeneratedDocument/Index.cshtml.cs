/*
 * Renders an upload page as an upload-files-page element whose attributes carry the model's id,
 * session, column count, button text, file restrictions and metadata fields serialized to JSON.
 * Inside its result template, a success alert and a failure alert are each shown only when
 * TempData holds the matching message, and a field editor modal follows the element. ExecuteAsync
 * reads Model, TempData and Html, which the framework sets along with the other injected
 * properties before rendering.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using Microsoft.AspNetCore.Razor.Runtime.TagHelpers;
    using PriraTor.WebApps.Administration.Models;
    using PriraTor.WebApps.App.Forms.API.Models;
    using PriraTor.WebApps.App.Indexing.API.Models;
    using PriraTor.WebApps.App.Monitoring.API.Models;
    using PriraTor.WebApps.Web;
    using PriraTor.WebApps.Web.Challenges.Models;
    using PriraTor.WebApps.Web.Extensions;
    using PriraTor.WebApps.Web.Filters;
    using PriraTor.WebApps.Web.Models.Apps;
    using PriraTor.WebApps.Web.Models.Apps.Dashboard;
    using PriraTor.WebApps.Web.Models.Apps.NewsAndUpdates;
    using PriraTor.WebApps.Web.Models.Apps.Uploads;
    using PriraTor.WebApps.Web.Models.Infrastructure;
    using PriraTor.WebApps.Web.Models.Shared;
    using PriraTor.WebApps.Web.Models.Shared.Actions;
    using PriraTor.WebApps.Web.Models.Shared.Buttons;
    using PriraTor.WebApps.Web.Models.Shared.Categories;
    using PriraTor.WebApps.Web.Models.Shared.Fields;
    using PriraTor.WebApps.Web.Models.Shared.Fields.Vue;
    using PriraTor.WebApps.Web.Models.Shared.Metadata;
    using PriraTor.WebApps.Web.Models.Shared.PortalApplication;
    using PriraTor.WebApps.Web.Models.Shared.Tenant;
    using PriraTor.WebApps.Web.NSwag;
    using PriraTor.WebApps.Web.Session;
    using PriraTor.WebApps.Web.TagHelpers;
    #line hidden
    #nullable restore
    /// <summary>
    /// Makes hot reload swap in a new type instead of patching this one in place.
    /// </summary>
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Views/Apps/Uploads/Index.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute("Sha256", "ec89ab8642f111e8664091dc7c5033a186f8eafd57681fcbc864b0b79fada6f2", "/Views/Apps/Uploads/Index.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute("Sha256", "0f57b63574ced16c5aab157c4a78a8b9a7e5b249e15a47358c39f04294854f39", "/Views/_ViewImports.cshtml")]
    internal sealed class Views_Apps_Uploads_Index : Microsoft.AspNetCore.Mvc.Razor.RazorPage<PriraTor.WebApps.Web.Models.Apps.Uploads.MainUploadModel>
    {
        #pragma warning disable 1998
        /// <summary>
        /// Writes the markup in document order, so the attribute write calls must run in the
        /// sequence below to produce one well-formed start tag.
        /// </summary>
        public override async Task ExecuteAsync()
        {
            // Puts the title and the Vue field models in ViewBag, where other views rendered in
            // the same request can read them.
            ViewBag.Title = Model.Name;
            ViewBag.VueFields = Model.VueFields;
            // With Restrictions null, restrictionType is null and the lines below fall back to 0,
            // so the page still renders with length 0 and count 0.
            var restrictionType = Model.Restrictions?.Type;
            long length = Model.Restrictions?.Length ?? 0;
            int count = Model.Restrictions?.Count ?? 0;
            // Materialises the fields once so serialization enumerates a fixed list; a null
            // MetaDataFields would make ToList throw.
            var metaDataField = Model.MetaDataFields.ToList();
            // Camel-case resolution turns PascalCase member names into names starting lowercase,
            // and StringEnumConverter writes enum values by name instead of number.
            var settings = new Newtonsoft.Json.JsonSerializerSettings { ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver(), Converters = new[] { new Newtonsoft.Json.Converters.StringEnumConverter() } };
            // Formatting.None keeps the JSON on one line so it fits inside a single attribute
            // value.
            var metaDataJson = Newtonsoft.Json.JsonConvert.SerializeObject(metaDataField, Newtonsoft.Json.Formatting.None, settings);

            
            #line default
            #line hidden
#nullable restore
#line 20 "/Views/Apps/Uploads/Index.cshtml"
 

#line default
#line hidden
#nullable disable
            // Opens the start tag as literal markup; the tag stays open until the '>' written
            // after the last attribute.
            WriteLiteral("\r\n<upload-files-page");
            // Each BeginWriteAttribute is closed by EndWriteAttribute before the next attribute
            // begins, so the attribute prefix, value and closing quote come out together.
            BeginWriteAttribute("page-id", " page-id=\"", 817, "\"", 838, 1);
#nullable restore
#line 24 "/Views/Apps/Uploads/Index.cshtml"
WriteAttributeValue("", 827, Model.Id, 827, 11, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("session-id", " session-id=\"", 839, "\"", 868, 1);
#nullable restore
#line 25 "/Views/Apps/Uploads/Index.cshtml"
WriteAttributeValue("", 852, Model.Session, 852, 16, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // Uses Model.Id again, so field-container-id always matches page-id.
            BeginWriteAttribute("field-container-id", " \r\n                   field-container-id=\"", 869, "\"", 922, 1);
#nullable restore
#line 26 "/Views/Apps/Uploads/Index.cshtml"
WriteAttributeValue("", 911, Model.Id, 911, 11, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // The leading colon is Vue binding syntax, so the client reads the value as an
            // expression and gets a number rather than a string; the other colon-prefixed
            // attributes work the same way.
            BeginWriteAttribute(":field-column-count", " :field-column-count=\"", 923, "\"", 965, 1);
#nullable restore
#line 27 "/Views/Apps/Uploads/Index.cshtml"
WriteAttributeValue("", 945, Model.ColumnCount, 945, 20, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("output-button-text", " output-button-text=\"", 966, "\"", 1012, 1);
#nullable restore
#line 28 "/Views/Apps/Uploads/Index.cshtml"
WriteAttributeValue("", 987, Model.OutputButtonText, 987, 25, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute("restrict-file-type-regex", "\r\n                   restrict-file-type-regex=\"", 1013, "\"", 1082, 1);
#nullable restore
#line 29 "/Views/Apps/Uploads/Index.cshtml"
// Carries the restriction type from the model as given, with no change on the server.
WriteAttributeValue("", 1060, restrictionType, 1060, 22, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute(":restrict-file-size", " :restrict-file-size=\"", 1083, "\"", 1122, 1);
#nullable restore
#line 30 "/Views/Apps/Uploads/Index.cshtml"
WriteAttributeValue("", 1105, length, 1105, 17, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute(":restrict-file-count", " :restrict-file-count=\"", 1123, "\"", 1164, 1);
#nullable restore
#line 31 "/Views/Apps/Uploads/Index.cshtml"
WriteAttributeValue("", 1146, count, 1146, 18, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            BeginWriteAttribute(":fields-data", "\r\n                   :fields-data=\"", 1165, "\"", 1211, 1);
#nullable restore
#line 32 "/Views/Apps/Uploads/Index.cshtml"
// The value is HTML-encoded when written, so the JSON's double quotes become entities and cannot
// end the attribute early; the browser decodes them before Vue parses the array.
WriteAttributeValue("", 1200, metaDataJson, 1200, 11, false);

#line default
#line hidden
#nullable disable
            EndWriteAttribute();
            // Closes the start tag and opens the named result slot that holds the alerts.
            WriteLiteral(">\r\n    <template #result>\r\n");
#nullable restore
#line 34 "/Views/Apps/Uploads/Index.cshtml"
         // Shows the success alert only when a message was stored in TempData, and reading the
         // entry marks it for removal at the end of the request, so the alert appears once.
         if (TempData["SuccessMessage"] != null)
        {

#line default
#line hidden
#nullable disable
            WriteLiteral("            <div class=\"alert alert-success alert-dismissible\" role=\"alert\">\r\n                " +
"<button type=\"button\" class=\"close\" data-dismiss=\"alert\" aria-label=\"Close\"><spa" +
"n aria-hidden=\"true\">&times;</span></button>\r\n                ");
#nullable restore
#line 37 "/Views/Apps/Uploads/Index.cshtml"
           Write(Html.Raw(TempData["SuccessMessage"].ToString()));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n            </div>\r\n");
#nullable restore
#line 39 "/Views/Apps/Uploads/Index.cshtml"
        }

#line default
#line hidden
#nullable disable
#nullable restore
#line 41 "/Views/Apps/Uploads/Index.cshtml"
         // Checked separately from the success message, so both alerts can show at once if both
         // are set.
         if (TempData["FailureMessage"] != null)
        {

#line default
#line hidden
#nullable disable
            WriteLiteral("            <div class=\"alert alert-danger alert-dismissible\" role=\"alert\">\r\n                " +
"<button type=\"button\" class=\"close\" data-dismiss=\"alert\" aria-label=\"Close\"><spa" +
"n aria-hidden=\"true\">&times;</span></button>\r\n                ");
#nullable restore
#line 44 "/Views/Apps/Uploads/Index.cshtml"
           Write(Html.Raw(TempData["FailureMessage"].ToString()));

#line default
#line hidden
#nullable disable
            WriteLiteral("\r\n            </div>\r\n");
#nullable restore
#line 46 "/Views/Apps/Uploads/Index.cshtml"
        }

#line default
#line hidden
#nullable disable
            // Closes the slot and component, then adds the field editor modal with a fixed page
            // type.
            WriteLiteral("    </template>\r\n</upload-files-page>\r\n\r\n<norvetra-field-editor-modal page-type=\"FUA\"" +
"></norvetra-field-editor-modal>");
        }
        #pragma warning restore 1998
        #nullable restore
        /// <summary>
        /// Properties marked with RazorInject are filled from dependency injection when the page is
        /// activated; default! only keeps the compiler quiet until then.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IModelExpressionProvider ModelExpressionProvider { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IUrlHelper Url { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IViewComponentHelper Component { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IJsonHelper Json { get; private set; } = default!;
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IHtmlHelper<PriraTor.WebApps.Web.Models.Apps.Uploads.MainUploadModel> Html { get; private set; } = default!;
        #nullable disable
    }
}
#pragma warning restore 1591
