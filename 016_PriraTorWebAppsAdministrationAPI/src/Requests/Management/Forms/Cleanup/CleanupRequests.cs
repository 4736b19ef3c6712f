// Written for the build: the forms clean-up requests that AdministrationFormsCleanupController sends and their
// handlers (not shipped; no forms clean-up service was shipped). A clean-up deletes, through the forms' own
// delete command (023/051), the forms last changed before the given date that a form may still be deleted in
// (not deleted, held or approved: Form.Delete refuses those). The start request runs the clean-up to its end;
// one runs at a time in the site, and its state is read through GetCleanupRunningRequest meanwhile.
using System.Globalization;
using System.Net;
using System.Security.Principal;
using PriraTor.WebApps.Administration.API.Models.Management.Cleanup;
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Forms.EF;
using PriraTor.WebApps.Forms.EF.Model;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Util;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Serilog;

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

/// <summary>The date a clean-up takes (an ISO date), and the forms older than it that it would delete.</summary>
internal static class FormsCleanup
{
    public static DateTimeOffset ParseDate(string value) =>
        DateTimeOffset.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var date)
            ? date
            : throw new HttpResponseException(HttpStatusCode.BadRequest, $"'{value}' is not a date");

    public static async Task<List<Guid>> FormsOlderThan(FormsReadContext readContext, DateTimeOffset olderThan, CancellationToken cancellationToken)
    {
        // Compared here: not every provider compares DateTimeOffset values in a query.
        var forms = await readContext.Forms.AsNoTracking()
            .Where(form => form.Status != FormStatusEnum.Deleted && form.Status != FormStatusEnum.Held && form.Status != FormStatusEnum.Approved)
            .Select(form => new { form.Id, form.Modified })
            .ToListAsync(cancellationToken);
        return forms.Where(form => form.Modified < olderThan).Select(form => form.Id).ToList();
    }

    private static readonly object Gate = new();
    public static bool IsRunning { get; private set; }
    public static DateTimeOffset? RunningDate { get; private set; }

    public static bool TryStart(DateTimeOffset olderThan)
    {
        lock (Gate)
        {
            if (IsRunning)
                return false;
            IsRunning = true;
            RunningDate = olderThan;
            return true;
        }
    }

    public static void Finish()
    {
        lock (Gate)
        {
            IsRunning = false;
            RunningDate = null;
        }
    }
}

internal class StartCleanupRequestHandler : IRequestHandler<StartCleanupRequest>
{
    private readonly FormsReadContext _readContext;
    private readonly IMediator _mediator;
    private readonly IPrincipal _user;
    private readonly ILogger _logger = Log.ForContext<StartCleanupRequestHandler>();

    public StartCleanupRequestHandler(FormsReadContext readContext, IMediator mediator, IPrincipal user)
    {
        _readContext = readContext;
        _mediator = mediator;
        _user = user;
    }

    /// <summary>A second start while one runs returns at once; a form that can't be deleted is logged and left.</summary>
    public async Task Handle(StartCleanupRequest request, CancellationToken cancellationToken)
    {
        var olderThan = FormsCleanup.ParseDate(request.OlderThan);
        if (!FormsCleanup.TryStart(olderThan))
            return;
        try
        {
            var userId = _user.GetUserId();
            foreach (var formId in await FormsCleanup.FormsOlderThan(_readContext, olderThan, cancellationToken))
            {
                try
                {
                    await _mediator.Send(new DeleteFormCommand(formId, userId), cancellationToken);
                }
                catch (InvalidOperationException e)
                {
                    _logger.Warning(e, "Form {formId} was not cleaned up", formId);
                }
            }
        }
        finally
        {
            FormsCleanup.Finish();
        }
    }
}

internal class GetCleanupRunningRequestHandler : IRequestHandler<GetCleanupRunningRequest, CleanupRunningResponse>
{
    public Task<CleanupRunningResponse> Handle(GetCleanupRunningRequest request, CancellationToken cancellationToken) =>
        Task.FromResult(new CleanupRunningResponse
        {
            IsRunning = FormsCleanup.IsRunning,
            OlderThanDate = FormsCleanup.RunningDate,
            Operation = FormsCleanup.IsRunning ? "Cleanup" : null
        });
}

internal class GetCleanCountRequestHandler : IRequestHandler<GetCleanCountRequest, int>
{
    private readonly FormsReadContext _readContext;

    public GetCleanCountRequestHandler(FormsReadContext readContext) => _readContext = readContext;

    public async Task<int> Handle(GetCleanCountRequest request, CancellationToken cancellationToken) =>
        (await FormsCleanup.FormsOlderThan(_readContext, FormsCleanup.ParseDate(request.OlderThanDate), cancellationToken)).Count;
}

/// <summary>The clean-up goes through the forms' own commands, so it can be used on every forms store.</summary>
internal class GetCanUseCleanupRequestHandler : IRequestHandler<GetCanUseCleanupRequest, bool>
{
    public Task<bool> Handle(GetCanUseCleanupRequest request, CancellationToken cancellationToken) => Task.FromResult(true);
}
