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
    using Microsoft.AspNetCore.Razor;
    using Microsoft.AspNetCore.Razor.TagHelpers;
    using PriraTor.WebApps.Web;
    using PriraTor.WebApps.Web.Models;
    using PriraTor.WebApps.Web.Models.Shared.MetaData;
    using PriraTor.WebApps.Web.Models.Shared.PaymentSummary;
    using PriraTor.WebApps.Web.Models.Shared.Fields;
    using PriraTor.WebApps.Administration;
    using PriraTor.WebApps.Administration.Domain.Model;
    using PriraTor.WebApps.Administration;
    using PriraTor.WebApps.Administration.Fields;
    using PriraTor.WebApps.Indexing.Domain.Contracts;
    using PriraTor.WebApps.Web.Models.Batch.New;
    using PriraTor.WebApps.Web.Models.Document.New;
    #line 1 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/_ViewImports.cshtml"
    using PriraTor.WebApps.Web.Views;

    #line default
    #line hidden
    using System.Threading;
    using Newtonsoft.Json;

    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"07dad2f8e0536450258ee34223187172aa5068af", @"/Views/Shared/_RenderFields.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"300bc6283f8509f6272bb80aedc06f185c5e62dd", @"/Views/_ViewImports.cshtml")]
    public class Views_Shared__RenderFields : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<IEnumerable<ItemMetaDataField>>
    {
        #pragma warning disable 1998
        public override async Task ExecuteAsync()
        {
            WriteLiteral("\r\n<norvetra-field-section");
            BeginWriteAttribute("page-id", " page-id=\"", 170, "\"", 200, 1);
#line 5 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
WriteAttributeValue("", 180, ViewData["urlname"], 180, 20, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(">\r\n");
#line 6 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
       
            var splitGridValue = false;
            if (ViewData["splitLargeGrids"] != null)
            {
                splitGridValue = bool.Parse(ViewData["splitLargeGrids"].ToString());
            }

#line default
#line hidden
            WriteLiteral("        <script>\r\n            var dateFormatting = \'");
#line 13 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
                             Write(Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern.ToLower());

#line default
#line hidden
            WriteLiteral("\';\r\n        </script>\r\n");
#line 15 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
         if (ViewBag.VueFields != null)
        {

#line default
#line hidden
            WriteLiteral(@"            <script>
                //Dirty load in the field data in here
                var fields = ");
#line 19 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
                        Write(Html.Raw(JsonConvert.SerializeObject(ViewBag.VueFields, new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeHtml })));

#line default
#line hidden
            WriteLiteral(";\r\n                console.log(\'Collected fields\', fields);\r\n                window.store.commit(\'GLOBAL_STORE_FIELDS\', fields);\r\n            </script>\r\n");
#line 22 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
        }

#line default
#line hidden
#line 23 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
         foreach (var field in Model.Where(f => !f.Disabled))
        {
            if (field.FieldType == FieldTypes.HTML)
            {
#line default
#line hidden
            WriteLiteral("                <html-field");
            BeginWriteAttribute(":field", " :field=\"", 1164, "\"", 1220, 1);
#line 27 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
WriteAttributeValue("", 1173, JsonConvert.SerializeObject(field.Vue), 1173, 47, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(" data-value=\"");
#line 27 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
                                                                                                         Write(field.FieldValue);

#line default
#line hidden
            WriteLiteral("\"></html-field>\r\n");
#line 28 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
            }
            else if (field.FieldType == FieldTypes.Hidden)
            {

#line default
#line hidden
            WriteLiteral("                <input type=\"hidden\" class=\"form-control\"");
            BeginWriteAttribute("name", " name=\"", 1504, "\"", 1535, 1);
#line 30 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
WriteAttributeValue("", 1511, field.FieldName, 1511, 24, false);

#line default
#line hidden
            EndWriteAttribute();
            BeginWriteAttribute("value", " value=\"", 1536, "\"", 1572, 1);
#line 30 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
WriteAttributeValue("", 1544, field.SelectedValue, 1544, 28, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(">\r\n");
#line 31 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
            }
            else if (field.FieldType == FieldTypes.ImageField)
            {

#line default
#line hidden
            WriteLiteral("                <image-field");
            BeginWriteAttribute(":field", " :field=\"", 1758, "\"", 1814, 1);
#line 33 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
WriteAttributeValue("", 1767, JsonConvert.SerializeObject(field.Vue), 1767, 47, false);

#line default
#line hidden
            EndWriteAttribute();
            BeginWriteAttribute("image-src", " image-src=\"", 1815, "\"", 1900, 1);
#line 33 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
WriteAttributeValue("", 1827, Url.Action("GetImageField", "Partial", new { imageId = @field.ImageId }), 1827, 73, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral("></image-field>\r\n");
#line 34 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
            }
            else if (field.FieldType == FieldTypes.AttachmentField)
            {

#line default
#line hidden
            WriteLiteral("                <div");
            BeginWriteAttribute("class", " class=\"", 2036, "\"", 2068, 1);
#line 36 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
WriteAttributeValue("", 2044, field.CustomCss, 2044, 24, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(">\r\n");
#line 37 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
                    if (!field.LabelHidden)
                    {

#line default
#line hidden
            WriteLiteral("                        <b>");
#line 39 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
                      Write(Html.Label(field.FieldName, field.DisplayName, new { @class = "col-md-12 row" }));

#line default
#line hidden
            WriteLiteral("</b>\r\n");
#line 40 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
                    }
                    if (field.CanEdit)
                    {
                        

#line default
#line hidden
#line 42 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
                   Write(await Html.PartialAsync("_RenderField_UploadField", field));

#line default
#line hidden
#line 42 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
                                                                               
                    }
                    else
                    {                        
                        

#line default
#line hidden
#line 45 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
                   Write(await Html.PartialAsync("_RenderField_AttachmentBrowser", field));

#line default
#line hidden
#line 45 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
                                                                                     
                    }

#line default
#line hidden
            WriteLiteral("                </div>\r\n");
#line 47 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
            }
            else if (field.FieldType == FieldTypes.UserInfoField)
            {

#line default
#line hidden
            WriteLiteral("                <user-info-field");
            BeginWriteAttribute(":field", " :field=\"", 2818, "\"", 2874, 1);
#line 49 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
WriteAttributeValue("", 2827, JsonConvert.SerializeObject(field.Vue), 2827, 47, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral("></user-info-field>\r\n");
#line 50 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
            }
            else if (field.FieldType == FieldTypes.IDCounterField)
            {

#line default
#line hidden
            WriteLiteral("                <id-counter-field");
            BeginWriteAttribute(":field", " :field=\"", 3030, "\"", 3086, 1);
#line 52 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
WriteAttributeValue("", 3039, JsonConvert.SerializeObject(field.Vue), 3039, 47, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral("></id-counter-field>\r\n");
#line 53 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
            }
            else if (field.FieldType == FieldTypes.PaymentField)
            {

#line default
#line hidden
            WriteLiteral("                <payment-field");
            BeginWriteAttribute(":field", " :field=\"", 3238, "\"", 3294, 1);
#line 55 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
WriteAttributeValue("", 3247, JsonConvert.SerializeObject(field.Vue), 3247, 47, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral("></payment-field>\r\n");
#line 56 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
            }
            else if (field.FieldType == FieldTypes.GridField)
            {
                if (splitGridValue)
                {
                    if (field.Columns.Count < 3)
                    {
                        if (!field.LabelHidden)
                        {

#line default
#line hidden
            WriteLiteral("                            <b>");
#line 62 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
                          Write(Html.Label(field.FieldName, field.DisplayName));

#line default
#line hidden
            WriteLiteral("</b>\r\n");
#line 63 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
                        }
                        

#line default
#line hidden
#line 64 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
                   Write(await Html.PartialAsync("_RenderField_GridView", field));

#line default
#line hidden
#line 64 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
                                                                            
                    }
                }
                else
                {
                    if (!field.LabelHidden)
                    {

#line default
#line hidden
            WriteLiteral("                        <b>");
#line 69 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
                      Write(Html.Label(field.FieldName, field.DisplayName));

#line default
#line hidden
            WriteLiteral("</b>\r\n");
#line 70 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
                    }
                    

#line default
#line hidden
#line 71 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
               Write(await Html.PartialAsync("_RenderField_GridView", field));

#line default
#line hidden
#line 71 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
                                                                        
                }
            }
            else
            {
                if (field.CanEdit)
                {
                    if (field.FieldType == FieldTypes.TextField || field.FieldType == FieldTypes.TextAreaField || field.FieldType == FieldTypes.NumberField || field.FieldType == FieldTypes.DecimalField || field.FieldType == FieldTypes.CurrencyField || field.FieldType == FieldTypes.UrlField || field.FieldType == FieldTypes.EmailField)
                    {
#line default
#line hidden
            WriteLiteral("                        <custom-field");
            BeginWriteAttribute(":field", " :field=\"", 5029, "\"", 5085, 1);
#line 76 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
WriteAttributeValue("", 5038, JsonConvert.SerializeObject(field.Vue), 5038, 47, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral("></custom-field>\r\n");
#line 77 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
                    }
                    if (field.FieldType == FieldTypes.DateField)
                    {
#line default
#line hidden
            WriteLiteral("                        <date-field");
            BeginWriteAttribute(":field", " :field=\"", 5258, "\"", 5314, 1);
#line 79 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
WriteAttributeValue("", 5267, JsonConvert.SerializeObject(field.Vue), 5267, 47, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral("></date-field>\r\n");
#line 80 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
                    }

                    

#line default
#line hidden
#line 82 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
                     if (field.FieldType == FieldTypes.FileMove)
                    {

#line default
#line hidden
            WriteLiteral("                        <b>");
#line 84 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
                      Write(Html.Label(field.FieldName, field.DisplayName));

#line default
#line hidden
            WriteLiteral("</b>\r\n");
#line 85 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
                   Write(await Html.PartialAsync("_RenderField_MoveFileTo", field));

#line default
#line hidden
#line 85 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
                                                                             
                    }


                    if (field.FieldType == FieldTypes.LookupField || field.FieldType == FieldTypes.LookupText || field.FieldType == FieldTypes.LookupValue || field.FieldType == FieldTypes.LookupDropDown || field.FieldType == FieldTypes.LookupRadioButton)
                    {
#line default
#line hidden
            WriteLiteral("                        <lookup-field");
            BeginWriteAttribute(":field", " :field=\"", 6136, "\"", 6192, 1);
#line 89 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
WriteAttributeValue("", 6145, JsonConvert.SerializeObject(field.Vue), 6145, 47, false);

#line default
#line hidden
            EndWriteAttribute();
            BeginWriteAttribute("related-fields", " related-fields=\"", 6193, "\"", 6241, 1);
#line 89 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
WriteAttributeValue("", 6210, field.PlaceholderField, 6210, 31, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral("></lookup-field>\r\n");
#line 90 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
                    }

                    if (field.FieldType == FieldTypes.IntegrationFindField)
                    {
#line default
#line hidden
            WriteLiteral("                        <integration-find-field");
            BeginWriteAttribute("field-id", " field-id=\"", 6422, "\"", 6457, 1);
#line 92 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
WriteAttributeValue("", 6433, field.FieldName, 6433, 24, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral("></integration-find-field>\r\n");
#line 93 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
                    }

                    if (field.FieldType == FieldTypes.IntegrationLookup)
                    {
#line default
#line hidden
            WriteLiteral("                        <integration-lookup-wrapper");
            BeginWriteAttribute(":field", " :field=\"", 6673, "\"", 6729, 1);
#line 95 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
WriteAttributeValue("", 6682, JsonConvert.SerializeObject(field.Vue), 6682, 47, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral("></integration-lookup-wrapper>\r\n");
#line 96 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
                    }


                    if (field.FieldType == FieldTypes.Signature)
                    {
#line default
#line hidden
            WriteLiteral("                        <signature-field");
            BeginWriteAttribute(":field", " :field=\"", 6922, "\"", 6978, 1);
#line 99 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
WriteAttributeValue("", 6931, JsonConvert.SerializeObject(field.Vue), 6931, 47, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral("></signature-field>\r\n");
#line 100 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
                    }
                }
                else
                {
                    if (!field.Hidden)
                    {
#line default
#line hidden
            WriteLiteral("                        <div");
            BeginWriteAttribute("class", " class=\"", 7182, "\"", 7214, 1);
#line 104 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
WriteAttributeValue("", 7190, field.CustomCss, 7190, 24, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(">\r\n                            <div class=\"form-group\">\r\n");
#line 106 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
                                if (!field.LabelHidden)
                                {

#line default
#line hidden
            WriteLiteral("                                    <label");
            BeginWriteAttribute("for", " for=\"", 7415, "\"", 7445, 1);
#line 108 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
WriteAttributeValue("", 7421, field.FieldName, 7421, 24, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(">");
#line 108 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
                                                              Write(field.DisplayName);

#line default
#line hidden
            WriteLiteral("</label>\r\n");
#line 109 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
                                }
                                if (field.FieldType == FieldTypes.TextAreaField)
                                {
#line default
#line hidden
            WriteLiteral("                                    <textarea class=\"form-control disabledTextarea\"");
            BeginWriteAttribute("name", " name=\"", 7722, "\"", 7753, 1);
#line 111 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
WriteAttributeValue("", 7729, field.FieldName, 7729, 24, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(" onfocus=\"textAreaAdjust(this)\" disabled");
            BeginWriteAttribute("placeholder", " placeholder=\"", 7794, "\"", 7839, 1);
#line 111 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
WriteAttributeValue("", 7808, field.InputPlaceholder, 7808, 31, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(">");
#line 111 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
                                                                                                                                                                              Write(field.SelectedValue);

#line default
#line hidden
            WriteLiteral("</textarea>\r\n");
#line 112 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
                                }
                                else
                                {
#line default
#line hidden
            WriteLiteral("                                    <input type=\"text\" class=\"form-control\"");
            BeginWriteAttribute("name", " name=\"", 8065, "\"", 8096, 1);
#line 114 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
WriteAttributeValue("", 8072, field.FieldName, 8072, 24, false);

#line default
#line hidden
            EndWriteAttribute();
            BeginWriteAttribute("value", " value=\"", 8097, "\"", 8133, 1);
#line 114 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
WriteAttributeValue("", 8105, field.SelectedValue, 8105, 28, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(" disabled");
            BeginWriteAttribute("placeholder", " placeholder=\"", 8143, "\"", 8188, 1);
#line 114 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
WriteAttributeValue("", 8157, field.InputPlaceholder, 8157, 31, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(" />\r\n");
#line 115 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
                                }

#line default
#line hidden
            WriteLiteral("                            </div>\r\n                        </div>\r\n");
#line 118 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
                    }

#line default
#line hidden
            WriteLiteral("                    <input type=\"hidden\" class=\"form-control\"");
            BeginWriteAttribute("name", " name=\"", 8381, "\"", 8412, 1);
#line 119 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
WriteAttributeValue("", 8388, field.FieldName, 8388, 24, false);

#line default
#line hidden
            EndWriteAttribute();
            BeginWriteAttribute("value", " value=\"", 8413, "\"", 8449, 1);
#line 119 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
WriteAttributeValue("", 8421, field.SelectedValue, 8421, 28, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral(">\r\n");
#line 120 "/Users/devuser/Source/PriraTor/Z_WEBAPPS_ALL/PriraTor/PriraTor.WebApps/Views/Shared/_RenderFields.cshtml"
                }

            }
        }

#line default
#line hidden
            WriteLiteral("        <!--Script that disables NORVETRAIgnoreField items which are readonly fields that we don\'t want to submit-->\r\n        <script type=\"text/javascript\">\r\n            function DisableNORVETRAIgnoreFields(form) {\r\n                form.find(\'[id^=\"NORVETRAIgnoreField_\"]\').attr(\'disabled\', \'disabled\');\r\n            }\r\n\r\n            function ReloadFormValidation(form) {\r\n                console.debug(\"Reloading Validation\");\r\n                form.removeData(\"validator\"); /* clear the validation added by the raw jquery.validate plugin */\r\n                form.removeData(\"unobtrusiveValidation\"); /* clear the validation added by the jquery unobtrusive plugin */\r\n                $.validator.unobtrusive.parse(form);\r\n            }\r\n        </script>\r\n        <!--Script that resizes disabled text-areas-->\r\n        <script type=\"text/javascript\">\r\n            $(document).ready(function () {\r\n                $(\".disabledTextarea\").each(function () {\r\n                    this.style.height = (this.scrollHeight + 5) + \'px\';\r\n        " +
                "        });\r\n            });\r\n        </script>\r\n");
            WriteLiteral(@"        <!--Script for grid fields-->
        <script type=""text/javascript"">
            $(function () {
                if (typeof String.prototype.startsWith != 'function') {
                    String.prototype.startsWith = function (str) {
                        return this.slice(0, str.length) == str;
                    };
                }

                var gridFields = $('div.grid-form');
                gridFields.each(function () {
                    var field = $(this);
                    if (field.attr(""norvetra-init"") == null) {
                        field.attr(""norvetra-init"", true);
                        var maxRows = Number(field.attr('data-grid-max-rows'));
                        var minRows = Number(field.attr('data-grid-min-rows'));

                        var rowCount = function (grid) {
                            return grid.find('table tbody tr:not([hidden])').length;
                        }
                        var refreshRemove = function (grid) {

                            var addButton = grid.find(':button.addRow');
                            var deleteButton = grid.find(':button.removeRow');
                            var refreshButton = grid.find(':button.refreshRow');
                            var cloneButton = grid.find(':button.cloneRow');

                            var rows = rowCount(grid);
                            if (maxRows !== 0 && rows >= maxRows) {
                                addButton.attr(""disabled"", true).siblings('span').show();
                                deleteButton.attr('disabled', false);
                            } else if (minRows !== 0 && rows <= minRows) {
                                deleteButton.attr(""disabled"", true);
                                addButton.attr('disabled', false).siblings('span').hide();
                            } else {
                                deleteButton.attr('disabled', false);
                                addButton.attr(""disabled"", false).siblings('span').hide();
                            }
                        }

                        var fixGridValidation = function () {
                            console.log(""Fixing grid force validate tags."")
                            //get all hidden rows in the table with class ""force-validate"" and change them to ""force-validate-ignore""
                            $(""tr.gridRow"").filter("":hidden"").find("".force-validate"").removeClass(""force-validate"")
                                .addClass(""force-validate-ignore"");
                            //get all visible rows in the table  class ""force-validate-ignore"" and change them to ""force-validate""
                            $(""tr.gridRow"").not(':hidden').find("".force-validate-ignore"")
                                .removeClass(""force-validate-ignore"").addClass(""force-validate"");

                        }

                        var table = field.find('table.gridFieldTable');
                        var templateRow = table.find('tr.templateRow');

                        var createRow = function () {
                            var nextHidden = table.find('tr[hidden]').first();
                            if (nextHidden) {
                                nextHidden.attr('hidden', false);
                                /*refresh any lookup fields that were hidden*/
                                nextHidden.find('div[data-norvetra-lookup-fieldname]').each(function () {
                                    /*field only needs to update if it has related fields*/
                                    /* This might not be accurate use of AutoRefresh, need to double check create row isn't used elsewhere */
                                    if (this.__vue__.field.autoRefresh) {
                                        window.globalMethods.TriggerUpdateForVueComponent($(this));
                                    }
                                });
                                nextHidden.find('div[data-norvetra-date-fieldname]').each(function () {
                                    window.globalMethods.TriggerUpdateForVueComponent($(this));
                                })
                            }
                            refreshRemove(field);
                            fixGridValidation();
                            var form = $('#NORVETRA-MetaData-Form');
                            ReloadFormValidation(form);
                        };

                        templateRow.find('input, select').each(function (ind, inp) {
                            var attributes = inp.attributes;
                            var attrToReplace = [];
                            $.each(attributes,
                                function (ind, attr) {
                                    if (attr.name.startsWith('data-val')) {
                                        attrToReplace.push(attr.name);

                                    }
                                });
                            $.each(attrToReplace,
                                function (ind, attr) {
                                    var attrVal = $(inp).attr(attr);
                                    $(inp).removeAttr(attr);
                                    $(inp).attr(attr.replace('data-val', 'norvetra-data-val'), attrVal);
                                });
                        });


                        var addMinimum = function (grid) {
                            var toAdd = minRows - rowCount(grid);
                            if (toAdd > 0) {
                                for (var i = 0; i < toAdd; i++) {
                                    createRow();
                                }
                            }
                        }
                        addMinimum(field);

                        table.find(':button.removeRow').on('click',
                            function () {
                                var $this = $(this);
                                var tr = $this.closest('tr');
                                tr.find('div[data-norvetra-lookup-vue]').each(function () {
                                    $(this)[0].__vue__.clearValue();
                                });
                                tr.find('div[data-norvetra-custom-vue]').each(function () {
                                    $(this)[0].__vue__.clearValue();
                                });
                                tr.find('div[data-norvetra-date-vue]').each(function () {
                                    $(this)[0].__vue__.clearValue();
                                });
                                table.find(""tr"").each(function () {
                                    tr.next().after(tr);
                                });
                                tr.attr(""hidden"", true);
                                refreshRemove(field);

                                fixGridValidation();
                                var form = $('#NORVETRA-MetaData-Form');
                                ReloadFormValidation(form);

                            });

                        table.find(':button.cloneRow').on('click',
                            function () {
                                var cloneFromTr = $(this).closest('tr');
                                var cloneToTR = table.find('tr[hidden]').first();
                                if (cloneToTR) {
                                    cloneToTR.attr('hidden', false);
                                }
                                cloneToTR.insertAfter(cloneFromTr);
                                //Clone Lookup fields
                                cloneFromTr.find('div[data-norvetra-lookup-vue]').each(function () {
                                    var cloneFromElement = $(this)[0];
                                    var cloneFromFieldId = $(this).find('[data-norvetra-field-id]')
                                        .attr('data-norvetra-field-id');
                                    if (cloneFromFieldId && cloneFromElement.__vue__) {
                                        var cloneToField =
                                            cloneToTR.first(""[data-norvetra-field-id="" + cloneFromFieldId + ""]"");
                                        cloneToField.find(""div[data-norvetra-lookup-fieldname="" + cloneFromFieldId + ""]"")
                                        [0].__vue__.setAvailableValues(cloneFromElement.__vue__
                                            .getAvailableValues());
                                        cloneToField.find(""div[data-norvetra-lookup-fieldname="" + cloneFromFieldId + ""]"")
                                        [0].__vue__.setExistingValue(
                                            cloneFromElement.__vue__.getExistingValue());
                                        cloneToField.find(""div[data-norvetra-lookup-fieldname="" + cloneFromFieldId + ""]"")
                                        [0].__vue__.setValue(cloneFromElement.__vue__.value);
                                    }
                                });
                                //Clone Custom fields
                                cloneFromTr.find('div[data-norvetra-custom-vue]').each(function () {
                                    var cloneFromElement = $(this)[0];
                                    var cloneFromFieldId = $(this).find('[data-norvetra-field-id]')
                                        .attr('data-norvetra-field-id');
                                    if (cloneFromFieldId && cloneFromElement.__vue__) {
                                        var cloneToField =
                                            cloneToTR.first(""[data-norvetra-field-id="" + cloneFromFieldId + ""]"");
                                        cloneToField.find(""div[data-norvetra-custom-fieldname="" + cloneFromFieldId + ""]"")
                                        [0].__vue__.setAvailableValues(cloneFromElement.__vue__
                                            .getAvailableValues());
                                        cloneToField.find(""div[data-norvetra-custom-fieldname="" + cloneFromFieldId + ""]"")
                                        [0].__vue__.setExistingValue(
                                            cloneFromElement.__vue__.getExistingValue());
                                        cloneToField.find(""div[data-norvetra-custom-fieldname="" + cloneFromFieldId + ""]"")
                                        [0].__vue__.setValue(cloneFromElement.__vue__.value);
                                    }
                                });
                                //Clone Date fields
                                cloneToTR.find('div[data-norvetra-date-vue]').each(function () {
                                    window.globalMethods.TriggerUpdateForVueComponent($(this), true);
                                });
                                cloneFromTr.find('div[data-norvetra-date-vue]').each(function () {
                                    var element = $(this)[0];
                                    var cloneFromFieldId = $(this).find('[data-norvetra-field-id]')
                                        .attr('data-norvetra-field-id');
                                    if (element.__vue__.value) {
                                        var cloneToField =
                                            cloneToTR.first(""[data-norvetra-field-id="" + cloneFromFieldId + ""]"");
                                        cloneToField.find(""div[data-norvetra-date-fieldname="" + cloneFromFieldId + ""]"")[0
                                        ].__vue__.setValue(element.__vue__.value);
                                    }
                                });

                                refreshRemove(field);
                                fixGridValidation();
                                var form = $('#NORVETRA-MetaData-Form');
                                ReloadFormValidation(form);
                            });

                        field.find(':button.addRow').on('click',
                            function () {
                                //Check if field limit has been reached and disable

                                createRow();
                                refreshRemove(field);
                            }).siblings('span').hide();
                        table.find(':button.refreshRow').on('click',
                            function () {
                                var $this = $(this);
                                var tr = $this.closest('tr');

                                tr.find('div[data-norvetra-lookup-vue]').each(function () {
                                    window.globalMethods.TriggerUpdateForVueComponent($(this), true);
                                });
                                tr.find('div[data-norvetra-date-vue]').each(function () {
                                    window.globalMethods.TriggerUpdateForVueComponent($(this), true);
                                });
                            });

                        //Need to programatically operate the radio buttons... boo!
                        templateRow.find('input:radio').on('click',
                            function () {
                                $(this).closest('td').find('input:radio').removeAttr('checked');
                                $(this).prop('checked', true);
                            });

                        //call this to check if we need to disable the add rows button on page load.
                        refreshRemove($(this));
                        //fix the validation on page load
                        fixGridValidation();
                        ReloadFormValidation($(this));
                    } else {
                        console.log(""Grid already initalised, skipping."");
                    }
                });


                window.populateGridFields = function () {
                    $('div.grid-form').each(function () {
                        var form = $(this);
                        console.log(""Attempting to serialize grid"");
                        console.debug(form);
                        var hiddenTarget = form.find(':input.serializedGrid[type=hidden]');
                        var rows = form.find('tr.gridRow:not([hidden])');
                        var convertedObject = $.map(rows,
                            function (value) {
                                var elements = $(value).find('td.gridRowData');
                                //elements.find('[name]').removeAttr('name');
                                var returnObject = {};
                                elements.each(function () {
                                    var selected;
                                    if ($(this).has('input:radio').length) {
                                        selected = $(this).find('input:radio:checked');
                                        if (selected.length !== 0) {
                                            returnObject[selected.attr('data-norvetra-field-id')] = selected.val();
                                        } else {
                                            emptyRadio = $(this).find('input:radio');
                                            returnObject[emptyRadio.attr('data-norvetra-field-id')] = """";
                                        }
                                    } else if ($(this).has('input:checkbox').length) {
                                        var items = $(this).find('input:checkbox');
                                        selected = items.filter(':checked');
                                        var selection = $.map(selected,
                                            function (element) {
                                                return element.value;
                                            });
                                        returnObject[items.first().attr('data-norvetra-field-id')] = selection;
                                    } else if ($(this).has('.lookup-field input[type=hidden]').length) {
                                        var data = $(this).find('.lookup-field input[type=hidden]');
                                        returnObject[data.attr('data-norvetra-field-id')] = data.val();
                                    } else {
                                        var data = $(this).find(':input:not(:button)');
                                        returnObject[data.attr('data-norvetra-field-id')] = data.val();
                                    }
                                });
                                return returnObject;
                            });
                        //rows.find('input:radio').removeAttr('name');
                        var elementsToDisable = form.find('tr.gridRow').find('input, select');
                        elementsToDisable.prop(""disabled"", true);
                        hiddenTarget.val(JSON.stringify(convertedObject));
                    });
                }
            });
        </script>
");
            WriteLiteral(@"        <style type=""text/css"">
            .templateRow {
                visibility: hidden;
            }

            .clearBoth {
                clear: both;
            }
        </style>
");
            WriteLiteral(@"        <div class=""modal fade lookupModal"" tabindex=""-1"" role=""dialog"">
            <div class=""modal-dialog"">
                <div class=""modal-content"">
                    <div class=""modal-header"">
                        <h4 class=""modal-title"">Search</h4>
                        <button type=""button"" class=""close"" data-dismiss=""modal"" aria-label=""Close"">
                            <span aria-hidden=""true"">&times;</span>
                        </button>
                    </div>
                    <div class=""modal-body"">
                        <div class=""content""></div>
                        <div class=""loading"">
                            <font-awesome-icon icon=""redo""></font-awesome-icon>
                        </div>
                        <div class=""error alert alert-danger"" role=""alert"">
                            Looks like something went wrong!
                        </div>
                    </div>
                </div>
            </div>
        </div>
");
            WriteLiteral("    <integration-login-modal></integration-login-modal>\r\n    <lookup-modal></lookup-modal>\r\n    <integration-find-modal></integration-find-modal>\r\n</norvetra-field-section>");
        }
        #pragma warning restore 1998
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IJsonHelper Json { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IHtmlHelper<IEnumerable<ItemMetaDataField>> Html { get; private set; }
    }
}
#pragma warning restore 1591
