/*
 * Backs the page for adding a job to a project. On load it builds a default job with empty
 * mapping, parameter and header lists, wraps it in a response-handling view model, and loads
 * connection profiles as file data source options. Saving posts the job and, on success, opens the
 * saved job's page using the id the server returns. Closing returns to the project page.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http.Json;
using System.Threading.Tasks;
using System.Text.Json;
using BlazorBootstrap;
using PriraTor.RestSync.UI.Blazor.Components;
using PriraTor.RestSync.UI.Blazor.Shared;
using PriraTor.RestSync.UI.Blazor.ViewModels;

using PriraTor.RestSync.Api.Models;
using System.Text.Json.Nodes;
using System.Linq;
using PriraTor.RestSync.UI.Blazor.Pages.Job;

namespace PriraTor.RestSync.UI.Blazor.Pages
{
    [Route("/projects/{ProjectId}/jobs/add")]
    public partial class JobAdd
    {
        [Inject] NavigationManager NavManager { get; set; } = default!;
        [Inject] HttpClient Http { get; set; } = default!;

        [Parameter]
        public string ProjectId { get; set; } = default!;

        ResponseHandlingViewModel _responseHandlingViewModel = default!;
        private JobModel _job = new();
        private IReadOnlyList<FileDataSourceOption> _fileDataSources = default!;

        protected override async Task OnInitializedAsync()
        {
            _job = new JobModel
            {
                Name = "New Job",
                ItemPropertyColumnMappings = new List<ItemPropertyColumnMappingModel>(),
                QueryParameters = new List<QueryParameterModel>(),
                RequestHeaders = new List<RequestHeaderModel>(),
                SqlBulkCopyLimit = 20000,
            };

            // The view model gets the same job instance that SaveChanges later posts, so it is
            // built only after the default job exists.
            _responseHandlingViewModel = new ResponseHandlingViewModel(_job);

            var connectionResult = await Http.GetFromJsonAsync<List<ConnectionProfileReferenceModel>>($"api/connection-profiles");
            // A null body leaves _fileDataSources at its null default.
            if (connectionResult != null)
            {
                _fileDataSources = connectionResult.Select(x => new FileDataSourceOption(x.Id, x.Name)).ToArray();
            }
        }

        private async Task SaveChanges()
        {
            var result = await Http.PostAsJsonAsync($"api/projects/{ProjectId}/jobs", _job);
            // A failed post returns silently, so the page stays open with the unsaved job and no
            // message.
            if (!result.IsSuccessStatusCode)
            {
                return;
            }
            // The server's reply replaces the local job because it carries the new Id used in the
            // URL below.
            _job = (await result.Content.ReadFromJsonAsync<JobModel>())!;
            // BaseUri ends in a slash, so trimming it avoids a double slash. Both ids are escaped
            // as path segments.
            var url = $"{NavManager.BaseUri.TrimEnd('/')}/projects/{Uri.EscapeDataString(ProjectId)}/jobs/{Uri.EscapeDataString(_job.Id.ToString())}";
            NavManager.NavigateTo(url, forceLoad: false);
        }

        public void Close()
        {
            // Nothing is saved here, so unsaved edits are dropped.
            var url = $"{NavManager.BaseUri.TrimEnd('/')}/projects/{ProjectId}";
            NavManager.NavigateTo(url);
        }

        private bool IsCsvFileSource()
        {
            // Both file types count when the path ends in ".csv" in any case, so "data.CSV" gives
            // true. The extension is only checked once the source is a file type, and a file
            // source with no path yet gives false.
            return _job.SourceType
                is JobSourceTypes.LocalFile
                or JobSourceTypes.RemoteFile
                && Path.GetExtension(_job.FilePath)?.ToLower() == ".csv";
        }
    }
}
