// Written for the build: the assembly-level lines that register each compiled view under its path (the Razor compiler
// writes them beside each view class; they were not shipped), and the part factory that hands this assembly to MVC
// as compiled Razor views. The host's view engine (089's Startup adds /Views/Apps/{controller}/{view}) finds them by
// these paths once this assembly is an application part of the host.
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.AspNetCore.Razor.Hosting;

[assembly: ProvideApplicationPartFactory(typeof(CompiledRazorAssemblyApplicationPartFactory))]
[assembly: RazorCompiledItem(typeof(AspNetCore.Views_Apps_Dashboard_Index), @"mvc.1.0.view", @"/Views/Apps/Dashboard/Index.cshtml")]
[assembly: RazorCompiledItem(typeof(AspNetCore.Views_Apps_Forms_GenerateBarcode), @"mvc.1.0.view", @"/Views/Apps/Forms/GenerateBarcode.cshtml")]
[assembly: RazorCompiledItem(typeof(AspNetCore.Views_Apps_Forms_VerificationRequired), @"mvc.1.0.view", @"/Views/Apps/Forms/VerificationRequired.cshtml")]
[assembly: RazorCompiledItem(typeof(AspNetCore.Views_Apps_Indexing_Processing), @"mvc.1.0.view", @"/Views/Apps/Indexing/Processing.cshtml")]
[assembly: RazorCompiledItem(typeof(AspNetCore.Views_Apps_Indexing_Search), @"mvc.1.0.view", @"/Views/Apps/Indexing/Search.cshtml")]
[assembly: RazorCompiledItem(typeof(AspNetCore.Views_Apps_Indexing_SearchAll), @"mvc.1.0.view", @"/Views/Apps/Indexing/SearchAll.cshtml")]
[assembly: RazorCompiledItem(typeof(AspNetCore.Views_Shared__RenderField_GridView), @"mvc.1.0.view", @"/Views/Shared/_RenderField_GridView.cshtml")]
[assembly: RazorCompiledItem(typeof(AspNetCore.Views_Shared__RenderFields), @"mvc.1.0.view", @"/Views/Shared/_RenderFields.cshtml")]
[assembly: RazorCompiledItem(typeof(AspNetCore.Views_Shared_Components_Intray_Default), @"mvc.1.0.view", @"/Views/Shared/Components/Intray/Default.cshtml")]
