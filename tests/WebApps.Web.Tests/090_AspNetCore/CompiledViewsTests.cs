/*
 * Renders compiled Razor views outside a running server. For each call, render builds a fresh web
 * application and registers MVC with the parts made by the views assembly's own part factory. It
 * then finds the view by path through IRazorViewEngine and writes it to a string with typed view
 * data and a bare request context. The tests build field and processing models by hand and assert
 * on fragments of the HTML drawn.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.Razor;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Indexing.Domain.Processor;
using PriraTor.WebApps.Web.Models.Apps.Indexing;
using PriraTor.WebApps.Web.Models.Shared.Fields;

namespace WebApps.Web.Tests.CompiledViews;

/// <summary>
/// 090's compiled views, found by MVC's view engine through the assembly's own part factory (as the host loads them)
/// and drawn with the models 089 hands them: the shared field partial the indexing detail page draws its fields with,
/// and the indexing processing page.
/// </summary>
public class CompiledViewsTests
{
    /// <summary>
    /// Each call builds and disposes its own host, so no services or cached views carry over
    /// between tests.
    /// </summary>
    private static async Task<string> render<TModel>(string path, TModel model)
    {
        var builder = WebApplication.CreateBuilder();
        // The generated type of the fields partial is used only to reach the assembly that holds
        // the compiled views.
        var views = typeof(AspNetCore.Views_Shared__RenderFields).Assembly;
        builder.Services.AddControllersWithViews().ConfigureApplicationPartManager(manager =>
        {
            // The factory the assembly names decides which parts it yields, and so how MVC
            // discovers its compiled views.
            foreach (var part in ApplicationPartFactory.GetApplicationPartFactory(views).GetApplicationParts(views))
            {
                manager.ApplicationParts.Add(part);
            }
        });
        await using var app = builder.Build();
        using var scope = app.Services.CreateScope();
        var http = new DefaultHttpContext { RequestServices = scope.ServiceProvider };
        http.SetEndpoint(new Endpoint(null, null, "test"));
        // The path is absolute, so no executing path is needed; false means the view is not drawn
        // as a main page.
        var found = scope.ServiceProvider.GetRequiredService<IRazorViewEngine>().GetView(null, path, false);
        // The path is the failure message, naming the view that could not be found.
        Assert.True(found.Success, path);
        var viewData = new ViewDataDictionary<TModel>(new EmptyModelMetadataProvider(), new ModelStateDictionary()) { Model = model };
        var writer = new StringWriter();
        var context = new ViewContext(new ActionContext(http, new RouteData(), new ActionDescriptor()), found.View, viewData,
            new TempDataDictionary(http, scope.ServiceProvider.GetRequiredService<ITempDataProvider>()), writer, new HtmlHelperOptions());
        await found.View.RenderAsync(context);
        return writer.ToString();
    }

    [Fact]
    public async Task Field_partial_draws_each_kind_of_field_with_its_own_control()
    {
        var fields = new List<ItemMetaDataField>
        {
            new() { FieldName = "Invoice", DisplayName = "Invoice", FieldType = FieldTypes.TextBox, SelectedValue = "INV-1" },
            new() { FieldName = "Help", FieldType = FieldTypes.HtmlHelp, FieldValue = "Read this" },
            new()
            {
                FieldName = "Lines", DisplayName = "Lines", FieldType = FieldTypes.GridView, MaxRows = 2,
                Columns = new() { new() { FieldName = "Qty", DisplayName = "Qty", FieldType = FieldTypes.Numeric } },
                GridRows = new() { new[] { new ItemMetaDataField { FieldName = "Qty", FieldType = FieldTypes.Numeric, SelectedValue = "7" } } }
            }
        };

        // The cast fixes TModel, and so the view data's type, as IEnumerable<ItemMetaDataField>
        // rather than List.
        var html = await render("/Views/Shared/_RenderFields.cshtml", (IEnumerable<ItemMetaDataField>)fields);

        // The text box carries its selected value and is expected to be drawn disabled.
        Assert.Contains("name=\"Invoice\" value=\"INV-1\" disabled", html);
        Assert.Contains("<html-field", html);
        // The grid's MaxRows of 2 is carried to the page as an attribute.
        Assert.Contains("data-grid-max-rows=\"2\"", html);
        // The grid's single cell is drawn under its column's field name with its value 7.
        Assert.Contains("data-norvetra-field-id=\"Qty\" value=\"7\"", html);
    }

    [Fact]
    public async Task Grid_row_without_a_cell_for_a_column_draws_that_column_empty()
    {
        // The grid has two columns, but its one row holds a cell only for Qty.
        var grid = new ItemMetaDataField
        {
            FieldName = "Lines", DisplayName = "Lines", FieldType = FieldTypes.GridView, MaxRows = 1,
            Columns = new() { new() { FieldName = "Qty", DisplayName = "Qty", FieldType = FieldTypes.Numeric }, new() { FieldName = "Price", DisplayName = "Price", FieldType = FieldTypes.Numeric } },
            GridRows = new() { new[] { new ItemMetaDataField { FieldName = "Qty", FieldType = FieldTypes.Numeric, SelectedValue = "7" } } }
        };

        var html = await render("/Views/Shared/_RenderFields.cshtml", (IEnumerable<ItemMetaDataField>)new List<ItemMetaDataField> { grid });

        Assert.Contains("data-norvetra-field-id=\"Qty\" value=\"7\"", html);
        // Price has no cell in the row, so it is drawn with no value and the readonly attribute
        // follows its id directly.
        Assert.Contains("data-norvetra-field-id=\"Price\" readonly", html);
    }

    [Fact]
    public async Task Processing_page_shows_each_processor_and_stage_status()
    {
        // The three items cover pending, queued and completed, and the last has a completed stage
        // and a cancelled one.
        var model = new ProcessingSummaryResponse
        {
            Items = new[]
            {
                new ProcessingSummaryItemModel { Name = "a.pdf", Status = ProcessorStatus.Pending, Stages = Array.Empty<ProcessingSummaryItemStageModel>() },
                new ProcessingSummaryItemModel { Name = "b.pdf", Status = ProcessorStatus.Queued, Stages = Array.Empty<ProcessingSummaryItemStageModel>() },
                new ProcessingSummaryItemModel
                {
                    Name = "c.pdf", Status = ProcessorStatus.Completed, Started = DateTimeOffset.Now.AddHours(-2), Finished = DateTimeOffset.Now,
                    Stages = new[]
                    {
                        new ProcessingSummaryItemStageModel { Name = "Export", Status = StageStatus.Completed },
                        new ProcessingSummaryItemStageModel { Name = "Notify", Status = StageStatus.Cancelled }
                    }
                }
            }
        };

        var html = await render("/Views/Apps/Indexing/Processing.cshtml", model);

        Assert.Contains("title=\"Waiting to start\"", html);
        Assert.Contains("title=\"Queued to run\"", html);
        Assert.Contains("title=\"Successful\"", html);
        // The cancelled Notify stage is expected to draw with the ban icon.
        Assert.Contains("icon=\"ban\"", html);
        // Started is two hours before now, so the view is expected to show it as a relative time.
        Assert.Contains("2 hours ago", html);
    }
}
