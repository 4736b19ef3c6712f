using System.Net;
using System.Security.Claims;
using Autofac;
using MediatR;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.App.Indexing.API.Requests;
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;

namespace WebApps.Web.Tests;

/// <summary>
/// The indexing API (024) on the started app. The app runs unlicensed (the licence key was not shipped), so over HTTP its
/// licence filter answers for it; behind that check, the requests its controller sends go through the app's mediator
/// to the registered handlers, for the run's administrator.
/// </summary>
[Collection("Web app")]
public class IndexingApiTests(WebApp app)
{
    [Fact]
    public async Task Over_HTTP_the_unlicensed_app_refuses_the_indexing_API_and_behind_the_licence_the_queues_of_a_page_are_listed()
    {
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
        {
            var refused = await admin.GetAsync("/api/indexing/pages");
            Assert.Equal(HttpStatusCode.Forbidden, refused.StatusCode);
            Assert.Equal("Module RIA unlicensed", (await refused.Content.ReadAsStringAsync()).Trim('"'));
        }

        await using var scope = RunUsers.AdminScope(app);
        var typeId = Guid.NewGuid();
        createPage(scope, "api-invoices", "Invoices", typeId);
        await scope.Resolve<IQueueCreator>().EnsureQueuesCreatedForPage("api-invoices");
        var mediator = scope.Resolve<IMediator>();

        // The page's shared queue type gets its default queue; the read model has it once the bus hands the event on.
        for (var waited = 0; waited < 100; waited++)
        {
            await using var read = RunUsers.AdminScope(app);
            var queues = await read.Resolve<IMediator>().Send(new GetQueuesRequest(new GetQueuesRequestParameters { PageId = "api-invoices" }));
            if (queues.Queues.Any(q => q.Type.Id == typeId && q.Name == "default"))
                return;
            await Task.Delay(100);
        }
        Assert.Fail("The page's queue was never listed");
    }

    [Fact]
    public async Task Behind_the_licence_a_queue_of_an_unknown_type_is_refused()
    {
        await using var scope = RunUsers.AdminScope(app);
        var refused = await Assert.ThrowsAsync<HttpResponseException>(() => scope.Resolve<IMediator>()
            .Send(new CreateQueue(new CreateQueueRequestModel { TypeId = Guid.NewGuid(), Name = "Nowhere" })));
        Assert.Equal((int)HttpStatusCode.Forbidden, refused.Status);
    }


    /// <summary>An indexing page in the settings, through the app's page service (as the administration API creates one).</summary>
    private static void createPage(ILifetimeScope scope, string id, string name, Guid typeId) =>
        scope.Resolve<IPageService>().CreatePage(new RIAPage
        {
            Id = id, Name = name, Enabled = true, Actions = Array.Empty<CustomAction>(),
            Queues = { new PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.SharedQueue { Id = typeId, Name = "Inbox", Default = true } },
            DeleteId = Guid.NewGuid(), DownloadId = Guid.NewGuid(), ExceptionId = Guid.NewGuid(), RouteId = Guid.NewGuid(), SaveId = Guid.NewGuid(), SubmitId = Guid.NewGuid()
        });
}
