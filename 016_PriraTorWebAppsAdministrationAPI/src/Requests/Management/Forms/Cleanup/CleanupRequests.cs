// Written for the build: the forms clean-up requests that AdministrationFormsCleanupController sends (not
// shipped). No forms clean-up service was shipped to handle them.
using PriraTor.WebApps.Administration.API.Models.Management.Cleanup;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Management.Forms.Cleanup;

public class StartCleanupRequest : IRequest
{
    public StartCleanupRequest(string olderThan) => OlderThan = olderThan;

    public string OlderThan { get; }
}

public class GetCleanupRunningRequest : IRequest<CleanupRunningResponse>
{
}

public class GetCleanCountRequest : IRequest<int>
{
    public GetCleanCountRequest(string olderThanDate) => OlderThanDate = olderThanDate;

    public string OlderThanDate { get; }
}

public class GetCanUseCleanupRequest : IRequest<bool>
{
}
