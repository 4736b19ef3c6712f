using Autofac;
using MediatR;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.App.Indexing.API.Requests;

namespace WebApps.Web.Tests;

/// <summary>
/// The started app's container hands the indexing API's search, next-item and page-list requests to their handlers,
/// each built with what it takes from the app (the read model, caches, file store, URL helper, settings) within an
/// action of the API.
/// </summary>
[Collection("Web app")]
public class IndexingApiHandlerWiringTests(WebApp app)
{
    [Fact]
    public async Task The_app_builds_the_handlers_of_the_search_next_item_and_page_list_requests()
    {
        var root = app.Host.Services.GetRequiredService<ILifetimeScope>();
        // As inside a request to one of the API's actions: the search's URL helper is bound to the action's context.
        var http = new DefaultHttpContext();
        root.Resolve<IHttpContextAccessor>().HttpContext = http;
        root.Resolve<IActionContextAccessor>().ActionContext = new ActionContext(http, new RouteData(), new ActionDescriptor());
        await using var scope = root.BeginLifetimeScope();

        Assert.NotNull(scope.Resolve<IRequestHandler<ExecuteSearch, SearchResults>>());
        Assert.NotNull(scope.Resolve<IRequestHandler<IndexingSearchRequest, IndexingSearchRequestResponse>>());
        Assert.NotNull(scope.Resolve<IRequestHandler<GetNextItemIdByOrderRequest, Guid?>>());
        Assert.NotNull(scope.Resolve<IRequestHandler<GetIndexingPagesRequest, IndexingPageModel[]>>());
    }
}
