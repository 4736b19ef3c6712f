#pragma warning disable 1591

namespace AspNetCore
{
    #line hidden
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Html;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    #line 1 "/Views/Shared/Components/Intray/Default.cshtml"
    using System;
    
    #line default
    #line hidden
    #line 2 "/Views/Shared/Components/Intray/Default.cshtml"
    
    #line default
    #line hidden
    #line 3 "/Views/Shared/Components/Intray/Default.cshtml"
    
    #line default
    #line hidden
    #line 4 "/Views/Shared/Components/Intray/Default.cshtml"
    using System.Threading.Tasks;
    
    #line default
    #line hidden
    using Microsoft.AspNetCore.Razor.Runtime.TagHelpers;
    #line 5 "/Views/Shared/Components/Intray/Default.cshtml"
    using PriraTor.WebApps.Web;
    
    #line default
    #line hidden
    #line 6 "/Views/Shared/Components/Intray/Default.cshtml"
           [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"5f2660241bec7f27b6df61905f8ba94fc9553e57", @"/Views/Shared/Components/Intray/Default.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"300bc6283f8509f6272bb80aedc06f185c5e62dd", @"/Views/_ViewImports.cshtml")]
    public class Views_Shared_Components_Intray_Default : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    {
        #pragma warning disable 1998
        public override async Task ExecuteAsync()
        {
            WriteLiteral("<li class=\"nav-item\">\r\n    <a class=\"nav-link text-nowrap\"");
            BeginWriteAttribute("href", " href=\"", 58, "\"", 95, 1);
#line 7 "/Views/Shared/Components/Intray/Default.cshtml"
WriteAttributeValue("", 65, Url.Action("Index", "Intray"), 65, 30, false);

#line default
#line hidden
            EndWriteAttribute();
            WriteLiteral("><i class=\"fa fa-inbox\"></i>&nbsp;Intray</a>\r\n</li>");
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
        public IHtmlHelper<dynamic> Html { get; private set; }
    }
}
#pragma warning restore 1591
