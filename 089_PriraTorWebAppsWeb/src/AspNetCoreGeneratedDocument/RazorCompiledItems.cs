// Written for the build: the assembly attributes that register the compiled views, which were not shipped. Without
// them MVC finds neither 089's own two views nor the views assembly of 090 (AspNetCore.dll, which 090's build puts
// beside this one: 090 references 089, so 089 names it as a related assembly instead).
[assembly: Microsoft.AspNetCore.Mvc.ApplicationParts.RelatedAssembly("AspNetCore")]
[assembly: Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItem(typeof(AspNetCoreGeneratedDocument.Views_Apps_Indexing_Detail), "mvc.1.0.view", "/Views/Apps/Indexing/Detail.cshtml")]
[assembly: Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItem(typeof(AspNetCoreGeneratedDocument.Views_Apps_Uploads_Index), "mvc.1.0.view", "/Views/Apps/Uploads/Index.cshtml")]
