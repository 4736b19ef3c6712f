/*
 * Loads one job of a project from the API when the page initializes, keeps it in _job, and posts
 * the whole job back to the same route on save. The job's collections are filled in and the
 * response-handling view model is built from it before connection profiles are fetched and turned
 * into file data source options. Close returns to the project's page, and IsCsvFileSource decides
 * whether the job reads a CSV file.
 */
using PriraTor.RestSync.Api.Models;
using PriraTor.RestSync.UI.Blazor.ViewModels;
using Microsoft.AspNetCore.Components;
using System.Net.Http.Json;
using PriraTor.RestSync.UI.Blazor.Components;
using PriraTor.RestSync.UI.Blazor.Pages.Job;

namespace PriraTor.RestSync.UI.Blazor.Pages
{
    [Route("/projects/{ProjectId}/jobs/{JobId}")]
    public partial class JobEdit
    {
        [Parameter]
        public string ProjectId { get; set; } = default!;

        [Parameter]
        public string JobId { get; set; } = default!;

        [Inject]
        private NavigationManager NavManager { get; set; } = null!;

        [Inject]
        private HttpClient Http { get; set; } = null!;

        // ReSharper disable once InconsistentNaming
        private JobModel _job = new();

        private ResponseHandlingViewModel _responseHandlingViewModel = null!;

        private IReadOnlyList<FileDataSourceOption>? _fileDataSources;

        protected override async Task OnInitializedAsync()
        {
            _job = (await Http.GetFromJsonAsync<JobModel>($"api/projects/{ProjectId}/jobs/{JobId}"))!;

            // Collections the response left null become empty, so later code can enumerate or add
            // to them without null checks.
            _job.ItemPropertyColumnMappings ??= [];
            _job.QueryParameters ??= [];
            _job.RequestHeaders ??= [];
            // Created only after the job is loaded and its collections are filled, since it is
            // given that job.
            _responseHandlingViewModel = new ResponseHandlingViewModel(_job);

            // FileDataSources
            var connectionProfiles = await Http.GetFromJsonAsync<List<ConnectionProfileReferenceModel>>($"api/connection-profiles");
            // If the request yields null, _fileDataSources stays null rather than becoming an
            // empty list.
            if (connectionProfiles != null)
            {
                _fileDataSources = connectionProfiles.Select(x => new FileDataSourceOption(x.Id, x.Name)).ToArray();
            }
        }

        private async Task SaveChanges()
        {
            // Sends the whole job, not only the changed fields, to the same URL it was read from.
            await Http.PostAsJsonAsync($"api/projects/{ProjectId}/jobs/{JobId}", _job);
        }

        public void Close()
        {
            // BaseUri ends with a slash, so trimming it keeps the result to one slash: a base of
            // "app/" and project 7 give "app/projects/7".
            var url = NavManager.BaseUri.TrimEnd('/') + $"/projects/{ProjectId}";
            NavManager.NavigateTo(url);
        }

        private bool IsCsvFileSource()
        {
            // Local file sources count too; ".CSV" matches because the extension is lowercased.
            // A file source with no path yet is no CSV source.
            return (_job.SourceType == JobSourceTypes.RemoteFile ||
                    _job.SourceType == JobSourceTypes.LocalFile) &&
                   Path.GetExtension(_job.FilePath)?.ToLower() == ".csv";
        }
    }
}
