/*
 * Approves a form in response to a command: it loads the form, looks up its forms page, counts
 * quota for the form's submission, marks the form approved, queues output work and commits. The
 * repository is the shared state: the form's changes and every new FormOutput entity sit in its
 * unit of work until the single commit at the end. The order matters: quota is counted before any
 * change to the form, Approve is called before outputs are queued, and Approved is called only
 * after they are added.
 */
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Administration.Infrastructure.Pages.Forms.Output;
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Forms.Domain.Entities;
using PriraTor.WebApps.Forms.Throughput;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Forms.Commands.Handlers;

public class ApproveFormCommandHandler : IRequestHandler<ApproveFormCommand>
{
    private readonly IRepository<Common.Domain.IDomainEvent> _repository;
    private readonly IPageManagementService _pageManagement;
    private readonly IQuotaFacade _quotaFacade;
    private readonly ConfigurationService _configurationService;
    private readonly ILogger _logger = Log.ForContext<ApproveFormCommandHandler>();

    public ApproveFormCommandHandler(
        IRepository<Common.Domain.IDomainEvent> repository,
        IPageManagementService pageManagement,
        ConfigurationService configurationService,
        IQuotaFacade quotaFacade)
    {
        _repository = repository;
        _pageManagement = pageManagement;
        _configurationService = configurationService;
        _quotaFacade = quotaFacade;
    }

    public async Task Handle(ApproveFormCommand request, CancellationToken cancellationToken)
    {
        var form = _repository.Get<Form>(request.FormId);
        if (form is null)
        {
            throw new InvalidOperationException($"Unable to find form {request.FormId}");
        }

        var page = _pageManagement.GetPage<IFormsPage>(form.PageId);

        // Quota is counted before the form changes, so if this call throws, nothing is committed.
        await _quotaFacade.CountQuota(form.SubmissionId.Value, form.PageId, cancellationToken);
        
        form.Approve(request.UserId);

        // The command's user wins; without one, the form contact's user id is used, and the value
        // may still be null.
        queueOutputs(page, form.Id, request.UserId ?? form.Contact?.UserId);

        form.Approved(request.UserId);
        await _repository.UnitOfWork.Commit(cancellationToken);
    }

    private void queueOutputs(IFormsPage page, Guid formId, string? userId)
    {
        // The query is lazy, so both filters run while the loop below enumerates it; only enabled
        // outputs that pass isOutputSupported become FormOutput entities.
        var outputs = page.Outputs
            .Where(o => o.Enabled)
            .Where(isOutputSupported);

        foreach (var output in outputs)
        {
            var formOutput = FormOutput.Create(formId, output.Id, userId);
            // Each FormOutput only joins the unit of work here and is saved by the commit in
            // Handle.
            _repository.Add(formOutput);
        }
    }

    /// <summary>
    /// Only a LegacyFilesystemOutput in Azure mode is rejected; every other output type is
    /// accepted.
    /// </summary>
    private bool isOutputSupported(IOutput output)
    {
        if (output is LegacyFilesystemOutput)
        {
            if (_configurationService.IsAzureMode)
            {
                _logger.Debug($"Skipping output {output.Id} due to azure mode");
                
                // Cannot support local outputs when running in azure mode
                return false;
            }
            return true;
        }
        return true;
    }
}
