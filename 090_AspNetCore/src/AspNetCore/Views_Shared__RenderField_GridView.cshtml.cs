/*
 * Renders a grid field as an HTML table inside a wrapper div. The div carries the field's CSS
 * classes and row limits as data attributes, followed by a hidden input for the serialised grid, a
 * header row, a fixed number of body rows and, for editable grids, an Add Row button and a tooltip
 * script. Each body row walks the enabled columns and takes the matching cell field from the row
 * data by FieldName, or falls back to the column definition itself. It then picks a Vue component
 * or a read-only input based on the field type and edit rights. A hasLookups flag set while cells
 * are written is read later when each row's button group is written.
 */
#pragma warning disable 1591

namespace AspNetCore
{
    #line hidden
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using System.Linq.Expressions;
    using PriraTor.WebApps.Administration.Fields;
    using PriraTor.WebApps.Web.Models.Shared.Fields;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Serialization;
    using NodaTime;
    using Humanizer;
    using System.Text.Encodings.Web;
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"cf427397f8d3b120db99238a97578927fe099b54", @"/Views/Shared/_RenderField_GridView.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"300bc6283f8509f6272bb80aedc06f185c5e62dd", @"/Views/_ViewImports.cshtml")]
    public class Views_Shared__RenderField_GridView : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<PriraTor.WebApps.Web.Models.Shared.Fields.ItemMetaDataField>
    {
        #line hidden
        #pragma warning disable 1998
        /// <summary>
        /// Writes all markup strictly in order: each BeginWriteAttribute is closed by
        /// EndWriteAttribute before any other output, so moving a Write between such a pair would
        /// land text inside the attribute.
        /// </summary>
        public override async Task ExecuteAsync()
        {
            WriteLiteral("\r\n");
#line 7 "Views/Shared/_RenderField_GridView.cshtml"
  
    Random rnd = new Random();

#line default
#line hidden
            // Opens the wrapper div that the final literal of this method closes.
            WriteLiteral("\r\n<div");
            // The last argument is the number of WriteAttributeValue calls that follow before
            // EndWriteAttribute: three fixed class names plus Model.CustomCss.
            BeginWriteAttribute("class", " class=\"", 237, "\"", 291, 4);
            WriteAttributeValue("", 245, "form-group", 245, 10, true);
            WriteAttributeValue(" ", 255, "grid-form", 256, 10, true);
            WriteAttributeValue(" ", 265, "clearBot", 266, 9, true);
#line 10 "Views/Shared/_RenderField_GridView.cshtml"
WriteAttributeValue(" ", 274, Model.CustomCss, 275, 16, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(" data-grid-max-rows=\"");
#line 10 "Views/Shared/_RenderField_GridView.cshtml"
                                                                    // MaxRows is written as given, so a MaxRows of 0
                                                                    // appears here as 0 even though the body below
                                                                    // renders 20 rows for it.
                                                                    Write(Model.MaxRows);

#line default
#line hidden
            WriteLiteral("\" data-grid-min-rows=\"");
#line 10 "Views/Shared/_RenderField_GridView.cshtml"
                                                                                          Write(Model.MinRows);

#line default
#line hidden
            WriteLiteral("\" data-norvetra-grid-id=\"");
#line 10 "Views/Shared/_RenderField_GridView.cshtml"
                                                                                                                // The same FieldName also names the hidden input
                                                                                                                // below; for FieldName "Items" that input is named
                                                                                                                // "Items-serialised".
                                                                                                                Write(Model.FieldName);

#line default
#line hidden
            WriteLiteral("\">\r\n    <input");
            BeginWriteAttribute("name", " name=\"", 413, "\"", 447, 2);
#line 11 "Views/Shared/_RenderField_GridView.cshtml"
WriteAttributeValue("", 420, Model.FieldName, 420, 16, false);

#line default
#line hidden
            WriteAttributeValue("", 436, "-serialised", 436, 11, true);
            EndWriteAttribute();
            WriteLiteral(" type=\"hidden\" class=\"serializedGrid\" />\r\n    <table class=\"gridFieldTable table\">\r\n        <thead>\r\n");
#line 15 "Views/Shared/_RenderField_GridView.cshtml"
             
                // Starts at 1 and counts every enabled column, hidden ones included, so
                // norvetra-grid-col-N follows column position. With 3 enabled columns the Edit header
                // gets norvetra-grid-col-4.
                var count = 1;
                // With headers hidden, the thead element is still written but stays empty,
                // including no Edit header.
                if (!Model.HideGridHeaders)
                {
                    // Disabled columns are skipped here and in the body loop alike, so header
                    // cells and row cells line up by position.
                    foreach (var col in Model.Columns.Where(c => !c.Disabled))
                    {
                        // A hidden column still gets a th, without a caption, so the column
                        // numbering and cell alignment are kept.
                        if (col.Hidden)
                        {

#line default
#line hidden
            WriteLiteral("                    <th");
            BeginWriteAttribute("class", " class=\"", 823, "\"", 853, 2);
            WriteAttributeValue("", 831, "norvetra-grid-col-", 831, 13, true);
#line 22 "Views/Shared/_RenderField_GridView.cshtml"
WriteAttributeValue("", 844, count, 844, 9, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral("></th>\r\n");
#line 23 "Views/Shared/_RenderField_GridView.cshtml"
                        }
                        else
                        {

#line default
#line hidden
            WriteLiteral("                    <th");
            BeginWriteAttribute("class", " class=\"", 945, "\"", 975, 2);
            WriteAttributeValue("", 953, "norvetra-grid-col-", 953, 13, true);
#line 26 "Views/Shared/_RenderField_GridView.cshtml"
WriteAttributeValue("", 966, count, 966, 9, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(">");
#line 26 "Views/Shared/_RenderField_GridView.cshtml"
                                          // Write HTML-encodes DisplayName, so markup in a column
                                          // caption shows as text.
                                          Write(col.DisplayName);

#line default
#line hidden
            WriteLiteral("</th>\r\n");
#line 27 "Views/Shared/_RenderField_GridView.cshtml"
                        }
                        // Incremented for hidden and visible columns alike, after the class has
                        // been written.
                        count++;
                    }
                    // This header cell pairs with the button cell written at the end of each row
                    // under the same CanEdit test.
                    if (Model.CanEdit)
                    {

#line default
#line hidden
            WriteLiteral("                    <th");
            BeginWriteAttribute("class", " class=\"", 1143, "\"", 1173, 2);
            WriteAttributeValue("", 1151, "norvetra-grid-col-", 1151, 13, true);
#line 30 "Views/Shared/_RenderField_GridView.cshtml"
WriteAttributeValue("", 1164, count, 1164, 9, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral("><span class=\"float-right\">Edit</span></th>\r\n");
#line 31 "Views/Shared/_RenderField_GridView.cshtml"
                    }
                }
            
#line default
#line hidden
            WriteLiteral("            </thead>\r\n            <tbody>\r\n");
#line 36 "Views/Shared/_RenderField_GridView.cshtml"
             
                // Declared once for the whole table, not per row, so once any row writes a lookup
                // cell the flag stays true for every later row.
                var hasLookups = false;
                // Copies the supplied rows into a list; with GridRows null the list stays empty
                // and every rendered row is blank.
                var rows = new List<ItemMetaDataField[]>();
                if (Model.GridRows != null)
                {
                    rows.AddRange(Model.GridRows.ToList());
                }
            
#line default
#line hidden
            WriteLiteral("\r\n");
#line 43 "Views/Shared/_RenderField_GridView.cshtml"
                    
                // A MaxRows of 0 means 20 rows. With MaxRows 5 and two data rows, rows 0 and 1
                // show data and rows 2 to 4 are written blank; data rows past the limit, such as
                // the 21st of 25 when MaxRows is 0, are not rendered.
                var _max = Model.MaxRows == 0 ? 20 : Model.MaxRows;
                for (var currRow = 0; currRow < _max; currRow++) {
                // Indexes past the supplied data give a null row, which both hides the row and
                // makes every cell fall back to its column definition.
                var datarow = rows.Count > currRow ? rows[currRow] : null;
                var isHidden = (datarow == null);


#line default
#line hidden
            WriteLiteral("                    <tr class=\"gridRow\"");
            // A single boolean value makes this a conditional attribute in Razor: true writes
            // hidden="hidden", false leaves the attribute out entirely.
            BeginWriteAttribute("hidden", " hidden=\"", 2068, "\"", 2091, 1);
#line 48 "Views/Shared/_RenderField_GridView.cshtml"
WriteAttributeValue("", 2077, isHidden, 2077, 14, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(">\r\n\r\n");
#line 50 "Views/Shared/_RenderField_GridView.cshtml"
                        
                            foreach (var col in Model.Columns.Where(c => !c.Disabled))
                            {
                                // Looks up the cell by FieldName within the row; a row without
                                // that field, or a blank row, renders the column definition's own
                                // values.
                                var field = (datarow != null) ? (datarow.FirstOrDefault(i => (i.FieldName == col.FieldName)) ?? col) : col;
                                // A fresh GUID per cell gives each input a distinct id and name,
                                // and ties the validation span's data-valmsg-for to exactly that
                                // input.
                                var renderId = "gridComponent_" + Guid.NewGuid().ToString();
                            
                            // Editing needs both grid-level and column-level CanEdit; otherwise
                            // the cell falls through to the read-only inputs below.
                            if (Model.CanEdit && col.CanEdit) {
                                // The three type tests below are separate ifs, but their type
                                // lists do not overlap, so at most one td is written per editable
                                // cell. Grid is in this list, so a nested grid is passed to
                                // custom-field.
                                if (field.FieldType == FieldTypes.Number || field.FieldType == FieldTypes.FormattedText || field.FieldType == FieldTypes.ReadOnlyText || field.FieldType == FieldTypes.Text || field.FieldType == FieldTypes.Memo || field.FieldType == FieldTypes.RadioGroup || field.FieldType == FieldTypes.Grid)
                                {

#line default
#line hidden
            WriteLiteral("                                    <td class=\"gridRowData\">\r\n                                        <custom-field");
            BeginWriteAttribute(":field", " :field=\"", 3206, "\"", 3253, 1);
#line 59 "Views/Shared/_RenderField_GridView.cshtml"
// The serialised Vue object goes through Razor's attribute encoding, so JSON quotes become &quot;
// in the markup and are decoded by the browser before the bound :field expression is read.
WriteAttributeValue("", 3215, JsonConvert.SerializeObject(field.Vue), 3215, 38, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(" :is-in-grid=\"true\"></custom-field>\r\n                                    </td>\r\n");
#line 61 "Views/Shared/_RenderField_GridView.cshtml"
                                }
                                if (field.FieldType == FieldTypes.Date)
                                {

#line default
#line hidden
            WriteLiteral("                                    <td class=\"gridRowData\">\r\n\r\n                                        <date-field");
            BeginWriteAttribute(":field", " :field=\"", 3597, "\"", 3644, 1);
#line 64 "Views/Shared/_RenderField_GridView.cshtml"
WriteAttributeValue("", 3606, JsonConvert.SerializeObject(field.Vue), 3606, 38, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(" :is-in-grid=\"true\"></date-field>\r\n                                    </td>\r\n");
#line 66 "Views/Shared/_RenderField_GridView.cshtml"
                                }
                                if (field.FieldType == FieldTypes.LookupDropdown || field.FieldType == FieldTypes.LookupRadioGrp || field.FieldType == FieldTypes.LookupText || field.FieldType == FieldTypes.TypeAhead || field.FieldType == FieldTypes.MultiselectLookup) 
                                {
                                    // Setting this makes the row's button group include the
                                    // refresh button.
                                    hasLookups = true;

#line default
#line hidden
            WriteLiteral("                                    <td class=\"gridRowData\">\r\n                                        <lookup-field");
            BeginWriteAttribute(":field", " :field=\"", 4394, "\"", 4441, 1);
#line 70 "Views/Shared/_RenderField_GridView.cshtml"
WriteAttributeValue("", 4403, JsonConvert.SerializeObject(field.Vue), 4403, 38, false);

#line default
#line hidden
            EndWriteAttribute();
            BeginWriteAttribute("related-fields", " related-fields=\"", 4442, "\"", 4481, 1);
#line 70 "Views/Shared/_RenderField_GridView.cshtml"
// Written as a plain attribute, not a Vue binding, so the placeholder field name arrives as a
// literal string.
WriteAttributeValue("", 4459, field.PlaceholderField, 4459, 22, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(" :is-in-grid=\"true\"");
            BeginWriteAttribute(":is-hidden-on-load", " :is-hidden-on-load=\"", 4501, "\"", 4568, 1);
#line 70 "Views/Shared/_RenderField_GridView.cshtml"
// bool.ToString yields "True" or "False"; lowering it gives the JavaScript literals true or false
// that the bound attribute evaluates.
WriteAttributeValue("", 4522, Html.Raw(isHidden.ToString().ToLower()), 4522, 46, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral("></lookup-field>\r\n                                    </td>\r\n");
#line 72 "Views/Shared/_RenderField_GridView.cshtml"
                                }
                            } else {

#line default
#line hidden
            WriteLiteral("                                <td class=\"gridRowData\">\r\n");
#line 75 "Views/Shared/_RenderField_GridView.cshtml"
                                    // Read-only path: hidden columns get a hidden input; visible
                                    // ones get a text input followed by a validation message span.
                                    if (col.Hidden)
                                    {

#line default
#line hidden
            WriteLiteral("                                        <input");
            BeginWriteAttribute("id", " id=\"", 4958, "\"", 4978, 1);
#line 77 "Views/Shared/_RenderField_GridView.cshtml"
WriteAttributeValue("", 4963, renderId, 4963, 15, false);

#line default
#line hidden
            EndWriteAttribute();
            BeginWriteAttribute("name", " name=\"", 4979, "\"", 5001, 1);
#line 77 "Views/Shared/_RenderField_GridView.cshtml"
WriteAttributeValue("", 4986, renderId, 4986, 15, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(" type=\"hidden\" class=\"form-control\" data-norvetra-field-id=\"");
#line 77 "Views/Shared/_RenderField_GridView.cshtml"
                                                                                                                                                    // data-norvetra-field-id carries the field name,
                                                                                                                                                    // while id and name carry only the per-cell GUID.
                                                                                                                                                    Write(field.FieldName);

#line default
#line hidden
            WriteLiteral("\"");
            BeginWriteAttribute("value", " value=\"", 5073, "\"", 5100, 1);
#line 77 "Views/Shared/_RenderField_GridView.cshtml"
WriteAttributeValue("", 5081, field.SelectedValue, 5081, 19, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(" readonly ");
#line 77 "Views/Shared/_RenderField_GridView.cshtml"
                                                                                                                                                                          // Html.Raw writes this text unencoded, so the title
                                                                                                                                                                          // value is encoded by hand; a SelectedValue of a"b
                                                                                                                                                                          // becomes title="a&quot;b", and a null value becomes
                                                                                                                                                                          // an empty title through the interpolation.
                                                                                                                                                                          Write(Html.Raw($"data-toggle=\"tooltip\" " + $"title=\"{HtmlEncoder.Default.Encode($"{field.SelectedValue}")}\""));

#line default
#line hidden
            WriteLiteral(">\r\n");
#line 78 "Views/Shared/_RenderField_GridView.cshtml"
                                    }
                                    else
                                    {

#line default
#line hidden
            WriteLiteral("                                        <input");
            BeginWriteAttribute("id", " id=\"", 5370, "\"", 5390, 1);
#line 80 "Views/Shared/_RenderField_GridView.cshtml"
WriteAttributeValue("", 5375, renderId, 5375, 15, false);

#line default
#line hidden
            EndWriteAttribute();
            BeginWriteAttribute("name", " name=\"", 5391, "\"", 5413, 1);
#line 80 "Views/Shared/_RenderField_GridView.cshtml"
WriteAttributeValue("", 5398, renderId, 5398, 15, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(" type=\"text\" class=\"form-control\" data-norvetra-field-id=\"");
#line 80 "Views/Shared/_RenderField_GridView.cshtml"
                                                                                                                                                 Write(field.FieldName);

#line default
#line hidden
            WriteLiteral("\"");
            BeginWriteAttribute("value", " value=\"", 5483, "\"", 5510, 1);
#line 80 "Views/Shared/_RenderField_GridView.cshtml"
WriteAttributeValue("", 5491, field.SelectedValue, 5491, 19, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(" readonly ");
#line 80 "Views/Shared/_RenderField_GridView.cshtml"
                                                                                                                                                                       // Same tooltip attributes as on the hidden input,
                                                                                                                                                                       // built the same way.
                                                                                                                                                                       Write(Html.Raw($"data-toggle=\"tooltip\" " + $"title=\"{HtmlEncoder.Default.Encode($"{field.SelectedValue}")}\""));

#line default
#line hidden
            WriteLiteral(">\r\n                                        <span class=\"text-danger field-validation-error\" ");
#line 81 "Views/Shared/_RenderField_GridView.cshtml"
                                                                                     // On blank rows the validation attributes become
                                                                                     // norvetra-data-valmsg-replace and norvetra-data-valmsg-for,
                                                                                     // so the standard data-valmsg names do not appear on
                                                                                     // hidden rows.
                                                                                     Write(isHidden ? "norvetra-" : "");

#line default
#line hidden
            WriteLiteral(" data-valmsg-replace=\"true\" ");
#line 81 "Views/Shared/_RenderField_GridView.cshtml"
                                                                                                                 Write(isHidden ? "norvetra-" : "");

#line default
#line hidden
            WriteLiteral(" data-valmsg-for=\"");
#line 81 "Views/Shared/_RenderField_GridView.cshtml"
                                                                                                                                                     Write(renderId);

#line default
#line hidden
            WriteLiteral("\"></span>\r\n");
#line 82 "Views/Shared/_RenderField_GridView.cshtml"
                                    }
                                
#line default
#line hidden
            WriteLiteral("                                </td>\r\n");
#line 84 "Views/Shared/_RenderField_GridView.cshtml"
                            }
                            }

#line default
#line hidden
#line 87 "Views/Shared/_RenderField_GridView.cshtml"
                          
                            // Pairs with the Edit header cell so the column count of editable rows
                            // matches the header.
                            if (Model.CanEdit)
                            {

#line default
#line hidden
            WriteLiteral("                            <td>\r\n                                <div class=\"float-right\">\r\n" +
"                                    <div class=\"btn-group\" role=\"group\" aria-label=\"Basic example\">\r\n");
#line 91 "Views/Shared/_RenderField_GridView.cshtml"
                                        // Because the flag persists across rows, a lookup cell in
                                        // one row adds the refresh button to that row and all rows
                                        // after it.
                                        if (hasLookups)
                                        {

#line default
#line hidden
            WriteLiteral("                                            <button type=\"button\" class=\"btn btn-default refreshRow\">\r\n" +
"                                                <font-awesome-icon icon=\"redo\"></font-awesome-icon>\r\n" +
"                                            </button>\r\n");
#line 95 "Views/Shared/_RenderField_GridView.cshtml"
                                        }
                                        // The clone button is on by default and only left out when
                                        // HideCloneButton is set.
                                        if (!Model.HideCloneButton)
                                        {

#line default
#line hidden
            WriteLiteral("                                            <button type=\"button\" class=\"btn btn-default cloneRow\">\r\n" +
"                                                <font-awesome-icon icon=\"copy\"></font-awesome-icon>\r\n" +
"                                            </button>\r\n");
#line 99 "Views/Shared/_RenderField_GridView.cshtml"
                                        }

#line default
#line hidden
            // The remove button is always present in an editable row, whatever the lookup and
            // clone settings.
            WriteLiteral("                                        <button type=\"button\" class=\"btn btn-danger removeRow\">\r\n" +
"                                            <font-awesome-icon icon=\"trash\"></font-awesome-icon>\r\n" +
"                                        </button>\r\n" +
"                                    </div>\r\n\r\n\r\n                                </div>\r\n                            </td>\r\n");
#line 106 "Views/Shared/_RenderField_GridView.cshtml"
                            }

#line default
#line hidden
            WriteLiteral("                    </tr>\r\n");
#line 107 "Views/Shared/_RenderField_GridView.cshtml"
                }
            

#line default
#line hidden
            WriteLiteral("            </tbody>\r\n        </table>\r\n");
#line 109 "Views/Shared/_RenderField_GridView.cshtml"
         // Written only for editable grids; the container holds both the Add Row button and the
         // row limit message text.
         if (Model.CanEdit)
        {

#line default
#line hidden
            WriteLiteral("            <div class=\"add-button-container\">\r\n                <button type=\"button\" cl" +
"ass=\"btn btn-success btn-sm addRow\"><font-awesome-icon icon=\"plus\"></font-awesome-" +
"icon>&nbsp;Add Row</button>\r\n                <span> Maximum row limit reached</span>\r\n" +
"            </div>\r\n");
#line 114 "Views/Shared/_RenderField_GridView.cshtml"
        }

#line default
#line hidden
            // On document ready, Bootstrap tooltips are attached to every data-toggle="tooltip"
            // element, which includes the read-only inputs above; the trailing div closes the
            // wrapper.
            WriteLiteral("\r\n        <script type=\"text/javascript\">\r\n            $(function () {\r\n                " +
"$(\'[data-toggle=\"tooltip\"]\').tooltip();\r\n            })\r\n        </script>\r\n    </div>");
        }
        #pragma warning restore 1998
        /// <summary>
        /// Properties marked RazorInject are set by the view activator before ExecuteAsync runs.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IJsonHelper Json { get; private set; }
        /// <summary>
        /// Html supplies the Html.Raw calls used for the is-hidden-on-load value and the tooltip
        /// attributes.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IHtmlHelper<PriraTor.WebApps.Web.Models.Shared.Fields.ItemMetaDataField> Html { get; private set; }
    }
}
#pragma warning restore 1591
