/*
 * Renders the service's Blazor pages with bUnit and gives each test context an HttpClient aimed at
 * the shared host, so the pages' calls reach the real API. A second client from the fixture reads
 * back what the pages stored. Each test sets inputs with Change inside InvokeAsync, clicks buttons
 * by their visible text and then checks the stored projects and jobs through the API. The host is
 * one fixture shared by the whole class, so every test gives its projects its own name.
 */
using System.Net;
using System.Net.Http.Json;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.RestSync.Api.Models;
using PriraTor.RestSync.UI.Blazor.Pages;
using RestSync.Tests.RestSyncHost;

namespace RestSync.Tests.Pages;

/// <summary>
/// 010's pages rendered with bUnit, calling the running service's API as they do in the browser.
/// </summary>
public class PageTests : IClassFixture<HostFixture>
{
    /// <summary>
    /// Shared by every test in the class, so projects stored by one test stay in the service while
    /// the others run.
    /// </summary>
    private readonly HostFixture _host;

    public PageTests(HostFixture host)
    {
        _host = host;
    }

    /// <summary>
    /// Each test builds its own bUnit context. The HttpClient registered here is the one the
    /// rendered pages get from the context's services.
    /// </summary>
    private BunitContext CreateContext()
    {
        var context = new BunitContext();
        // BaseAddress lets relative paths such as "api/projects" resolve against the running host.
        context.Services.AddSingleton(new HttpClient(new BrowserLikeHandler()) { BaseAddress = _host.BaseAddress });
        return context;
    }

    /// <summary>
    /// The browser's fetch answers only after the page's first render; a loopback answer may come back at once,
    /// before the page's component references are set.
    /// </summary>
    private sealed class BrowserLikeHandler() : DelegatingHandler(new HttpClientHandler())
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // Yielding first makes the call return an unfinished task before the request is sent,
            // so the page's awaiting code resumes later, as it does after a real fetch.
            await Task.Yield();
            return await base.SendAsync(request, cancellationToken);
        }
    }

    /// <summary>
    /// Single throws when no button, or more than one, has exactly this trimmed text, which fails
    /// the test rather than clicking the wrong button. ClickAsync awaits the page's handler.
    /// </summary>
    private static Task Click<T>(IRenderedComponent<T> page, string text) where T : IComponent =>
        page.FindAll("button").Single(b => b.TextContent.Trim() == text).ClickAsync(new MouseEventArgs());

    [Fact]
    public async Task Project_is_added_edited_and_read_back()
    {
        using var context = CreateContext();
        // Goes straight to the host, not through the pages, so the read-back does not depend on
        // the page code under test.
        var http = _host.CreateClient();

        var add = context.Render<ProjectAdd>();
        // Change runs inside InvokeAsync so the bound value is set on the renderer's dispatcher
        // before the next step.
        await add.InvokeAsync(() => add.Find("#NameInputText").Change("Payroll"));
        await add.InvokeAsync(() => add.Find("#BaseAddressInputText").Change("http://127.0.0.1:9/api"));
        await Click(add, "Save Changes");

        // The add page does not show the new id, so it is found by listing projects and matching
        // the unique name.
        var id = (await http.GetFromJsonAsync<List<ProjectReferenceModel>>("api/projects"))!.Single(p => p.Name == "Payroll").Id;

        var edit = context.Render<ProjectEdit>(p => p.Add(x => x.Id, id.ToString()));
        // The edit page loads its project asynchronously; the assertion is retried until the
        // loaded name appears or 30 seconds pass.
        edit.WaitForAssertion(() => Assert.Equal("Payroll", edit.Find("#NameInputText").GetAttribute("value")), TimeSpan.FromSeconds(30));
        await edit.InvokeAsync(() => edit.Find("#NameInputText").Change("Payroll EU"));
        await Click(edit, "Save Changes");

        var project = await http.GetFromJsonAsync<ProjectModel>($"api/projects/{id}");
        Assert.Equal("Payroll EU", project!.Name);
        // The edit changed only the name, so the base address set on the add page must have
        // survived the save.
        Assert.Equal("http://127.0.0.1:9/api", project.BaseAddress);
        Assert.IsType<NoneAuthenticationModel>(project.Authentication);
    }

    [Fact]
    public async Task Job_is_added_edited_and_read_back()
    {
        using var context = CreateContext();
        var http = _host.CreateClient();
        // The project is made through the API, not a page, so this test exercises only the job
        // pages.
        var project = await (await http.PostAsJsonAsync("api/projects", new ProjectModel { Name = "People", Authentication = new NoneAuthenticationModel() }))
            .Content.ReadFromJsonAsync<ProjectModel>();

        var add = context.Render<JobAdd>(p => p.Add(x => x.ProjectId, project!.Id.ToString()));
        await add.InvokeAsync(() => add.Find("#NameInputText").Change("Import people"));
        await add.InvokeAsync(() => add.Find("#ApiPathInputText").Change("v1/people"));
        await add.InvokeAsync(() => add.Find("#TableNameInputText").Change("People"));
        await Click(add, "Save Changes");

        // JobAdd goes on to the new job's edit page.
        var job_id = context.Services.GetRequiredService<NavigationManager>().Uri.Split('/').Last();
        var edit = context.Render<JobEdit>(p => p.Add(x => x.ProjectId, project.Id.ToString()).Add(x => x.JobId, job_id));
        edit.WaitForAssertion(() => Assert.Equal("Import people", edit.Find("#NameInputText").GetAttribute("value")), TimeSpan.FromSeconds(30));
        await edit.InvokeAsync(() => edit.Find("#TableNameInputText").Change("Staff"));
        await Click(edit, "Save Changes");

        var job = await http.GetFromJsonAsync<JobModel>($"api/projects/{project.Id}/jobs/{job_id}");
        Assert.Equal("Import people", job!.Name);
        Assert.Equal("v1/people", job.ApiPath);
        Assert.Equal("Staff", job.TableName);
        // The test never sets this limit, so 20000 is the value the stored job carries by default.
        Assert.Equal(20000, job.SqlBulkCopyLimit);
    }

    [Fact]
    public async Task Local_file_job_with_no_path_yet_shows_its_column_mappings()
    {
        using var context = CreateContext();
        var http = _host.CreateClient();
        var project = await (await http.PostAsJsonAsync("api/projects", new ProjectModel { Name = "Files", Authentication = new NoneAuthenticationModel() }))
            .Content.ReadFromJsonAsync<ProjectModel>();

        var add = context.Render<JobAdd>(p => p.Add(x => x.ProjectId, project!.Id.ToString()));
        await add.InvokeAsync(() => add.Find("#NameInputText").Change("Import rota"));
        await add.InvokeAsync(() => add.Find("#TableNameInputText").Change("Rota"));
        // Switching to a local file source leaves the job with no file path; the test checks that
        // the mappings tab still renders in that state.
        await add.InvokeAsync(() => add.Find("#SourceTypeSelect").Change(JobSourceTypes.LocalFile.ToString()));
        // "Item Property" is the first header of the mappings table, so finding it shows the tab
        // content rendered.
        await add.InvokeAsync(() => add.FindAll("li.nav-item").Single(tab => tab.TextContent.Contains("Column Mappings")).Click());
        Assert.Equal("Item Property", add.Find("th").TextContent);
        await Click(add, "Save Changes");

        var job_id = context.Services.GetRequiredService<NavigationManager>().Uri.Split('/').Last();
        var edit = context.Render<JobEdit>(p => p.Add(x => x.ProjectId, project.Id.ToString()).Add(x => x.JobId, job_id));
        edit.WaitForAssertion(() => Assert.Equal("Import rota", edit.Find("#NameInputText").GetAttribute("value")), TimeSpan.FromSeconds(30));
        // The same tab is checked again after the job has been stored and loaded back without a
        // path.
        await edit.InvokeAsync(() => edit.FindAll("li.nav-item").Single(tab => tab.TextContent.Contains("Column Mappings")).Click());
        Assert.Equal("Item Property", edit.Find("th").TextContent);
    }

    [Fact]
    public async Task Job_that_the_service_refuses_leaves_the_add_page_open()
    {
        using var context = CreateContext();
        var navigation = context.Services.GetRequiredService<NavigationManager>();

        // No project has this id, so the service answers the post with 404.
        var add = context.Render<JobAdd>(p => p.Add(x => x.ProjectId, Guid.NewGuid().ToString()));
        // Captured before the click so the page can be shown to have stayed where it was.
        var page_uri = navigation.Uri;
        await Click(add, "Save Changes");

        // An exception the page leaves unhandled would end the user's circuit.
        var failure = context.Renderer.UnhandledException;
        // UnhandledException completes only when the renderer catches an exception. Result is read
        // for the message only when it is complete, so an incomplete task is never waited on.
        Assert.False(failure.IsCompleted, failure.IsCompleted ? failure.Result.Message : null);
        Assert.Equal(page_uri, navigation.Uri);
    }

    [Fact]
    public async Task Run_button_starts_a_run_of_the_project()
    {
        using var context = CreateContext();
        var project = await (await _host.CreateClient().PostAsJsonAsync("api/projects", new ProjectModel { Name = "Rota", Authentication = new NoneAuthenticationModel() }))
            .Content.ReadFromJsonAsync<ProjectModel>();
        var edit = context.Render<ProjectEdit>(p => p.Add(x => x.Id, project!.Id.ToString()));
        edit.WaitForAssertion(() => Assert.Equal("Rota", edit.Find("#NameInputText").GetAttribute("value")), TimeSpan.FromSeconds(30));

        // The click runs inside WatchHubAsync so the notifications the run raises are collected.
        // The first one is the start notice.
        var notifications = await _host.WatchHubAsync(() => edit.InvokeAsync(() => Click(edit, "Run Jobs")), "run finished");

        Assert.Equal("Project 'Rota' run started", notifications[0].Message);
    }

    [Fact]
    public async Task Project_without_its_required_name_is_not_stored()
    {
        // The pages hold no validation of their own: the name is required by 009's model, so
        // the service refuses the project and nothing is stored.
        using var context = new BunitContext();
        // This context uses PostRecorder instead of BrowserLikeHandler, so the status of the
        // page's post can be checked.
        var posts = new PostRecorder { InnerHandler = new HttpClientHandler() };
        context.Services.AddSingleton(new HttpClient(posts) { BaseAddress = _host.BaseAddress });
        var http = _host.CreateClient();
        // Counted before the attempt so the test can show that nothing was added.
        var before = (await http.GetFromJsonAsync<List<ProjectReferenceModel>>("api/projects"))!.Count;

        var add = context.Render<ProjectAdd>();
        // Only the base address is filled in; the required name stays empty.
        await add.InvokeAsync(() => add.Find("#BaseAddressInputText").Change("http://127.0.0.1:9/api"));
        await Click(add, "Save Changes");

        // Exactly one post must have been made. Codes from 200 up to, but not including, 300
        // (Ambiguous) count as success, and the post must not be one of them.
        Assert.False(Assert.Single(posts.StatusCodes) is >= HttpStatusCode.OK and < HttpStatusCode.Ambiguous);
        Assert.Equal(before, (await http.GetFromJsonAsync<List<ProjectReferenceModel>>("api/projects"))!.Count);
    }

    /// <summary>
    /// Passes every request through unchanged and records the status code of each POST; other
    /// methods are not recorded.
    /// </summary>
    private sealed class PostRecorder : DelegatingHandler
    {
        public List<HttpStatusCode> StatusCodes { get; } = new();

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellation_token)
        {
            // The status is recorded only after the inner handler answers, and the response is
            // returned untouched.
            var response = await base.SendAsync(request, cancellation_token);
            if (request.Method == HttpMethod.Post)
                StatusCodes.Add(response.StatusCode);
            return response;
        }
    }
}
