/*
 * Round-trips a project through export and import. A project with Basic sign-in, a header, and a
 * job with a query parameter is posted, and the export is written to a temporary file. The project
 * is then deleted straight through the repository and the file is posted back. The read-back
 * checks that ids and nested parts survive.
 */
using System.Net.Http.Json;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.RestSync.Api.Models;
using PriraTor.RestSync.Domain.Repositories;
using RestSync.Tests.RestSyncHost;

namespace RestSync.Tests.ImportExport;

public class ImportExportTests : IClassFixture<HostFixture>
{
    private readonly HostFixture _host;

    public ImportExportTests(HostFixture host)
    {
        _host = host;
    }

    [Fact]
    public async Task Projects_and_jobs_exported_to_a_file_are_imported_back()
    {
        var http = _host.CreateClient();
        var project = await (await http.PostAsJsonAsync("api/projects", new ProjectModel
        {
            Name = "Ledger",
            BaseAddress = "http://127.0.0.1:9/api",
            Authentication = new BasicAuthenticationModel { Username = "sync", Password = "pw" },
            RequestHeaders = [new RequestHeaderModel { Name = "X-Tenant", Value = "7", Enabled = true }],
            Jobs = [new JobModel { Name = "Accounts", ApiPath = "v1/accounts", QueryParameters = [new QueryParameterModel { Name = "page", Value = "1" }] }],
        })).Content.ReadFromJsonAsync<ProjectModel>();

        // A unique name keeps separate runs apart, and finally deletes the file whether or not the
        // import succeeds.
        var file = Path.Combine(Path.GetTempPath(), $"restsync-export-{Guid.NewGuid():N}.json");
        try
        {
            await File.WriteAllBytesAsync(file, await http.GetByteArrayAsync("api/export"));

            using (var scope = _host.App.Services.CreateScope())
            {
                var projects = scope.ServiceProvider.GetRequiredService<IProjectRepository>();
                // Deleting through the repository rather than the API leaves the exported file as
                // the only copy.
                await projects.DeleteAsync(await projects.GetByIdAsync(project!.Id));
            }
            // The list must be empty, so the later read cannot pass on the old project.
            Assert.Empty((await http.GetFromJsonAsync<List<ProjectReferenceModel>>("api/projects"))!);

            var response = await http.PostAsync("api/import", new StringContent(await File.ReadAllTextAsync(file)));
            response.EnsureSuccessStatusCode();
        }
        finally
        {
            File.Delete(file);
        }

        var back = await http.GetFromJsonAsync<ProjectModel>($"api/projects/{project.Id}");
        Assert.Equal("Ledger", back!.Name);
        var basic = Assert.IsType<BasicAuthenticationModel>(back.Authentication);
        Assert.Equal("sync", basic.Username);
        Assert.Equal("X-Tenant", Assert.Single(back.RequestHeaders!).Name);
        var job = Assert.Single(back.Jobs!);
        // The job keeps its id, so the import restores ids rather than minting new ones.
        Assert.Equal(project.Jobs![0].Id, job.Id);
        Assert.Equal("v1/accounts", job.ApiPath);
        Assert.Equal("page", Assert.Single(job.QueryParameters!).Name);
    }
}
