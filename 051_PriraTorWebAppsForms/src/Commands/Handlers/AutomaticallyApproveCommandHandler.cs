/*
 * Decides whether a new submission is approved automatically or sent to manual review. It loads
 * the submission, then its form, then the form's forms page, and throws InvalidOperationException
 * as soon as any of these is missing. The quota check comes first. When quota cannot be processed,
 * the submission goes to manual review whatever the page's review setting is. Otherwise the page's
 * Review.Enabled flag chooses between manual review and automatic approval. Exactly one of the two
 * submission methods is called before the commit.
 */
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Forms.Domain.Entities;
using PriraTor.WebApps.Forms.Throughput;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Forms.Commands.Handlers;

public class AutomaticallyApproveCommandHandler : IRequestHandler<AutomaticallyApproveCommand>
{
    private readonly IRepository<Common.Domain.IDomainEvent> _repository;
    private readonly IPageManagementService _pageManagement;
    private readonly IQuotaFacade _quotaFacade;
    private readonly ILogger _logger = Log.ForContext<AutomaticallyApproveCommandHandler>();

    public AutomaticallyApproveCommandHandler(IRepository<Common.Domain.IDomainEvent> repository, IPageManagementService pageManagement, IQuotaFacade quotaFacade)
    {
        _repository = repository;
        _pageManagement = pageManagement;
        _quotaFacade = quotaFacade;
    }

    public async Task Handle(AutomaticallyApproveCommand request, CancellationToken cancellationToken)
    {
        _logger.Debug("Triggering automatic, or manual approval for submission {submissionId}", request.SubmissionId);
        
        var submission = _repository.Get<Submission>(request.SubmissionId);
        if (submission is null)
        {
            throw new InvalidOperationException("Automatic approval failed. Submission not found");
        }

        var form = _repository.Get<Form>(submission.FormId);
        if (form is null)
        {
            throw new InvalidOperationException("Automatic approval failed. Form not found");
        }

        // All pages are scanned and narrowed to IFormsPage, so a page that is not a forms page
        // counts as not found.
        var page = _pageManagement.GetPages()
                                  .OfType<IFormsPage>()
                                  .FirstOrDefault(i => i.Id == form.PageId);
        
        if (page is null)
        {
            throw new InvalidOperationException("Automatic approval failed. Page not found");
        }

        // With canProcess false, manual review is chosen. With it true, review enabled gives
        // manual review and review disabled gives automatic approval.
        var canProcess = await _quotaFacade.CanProcess();
        if (canProcess is false)
        {
            manuallyReview(submission);
        }
        else if (page.Review.Enabled)
        {
            manuallyReview(submission);
        }
        else
        {
            skipReview(submission);
        }
        
        await _repository.UnitOfWork.Commit(cancellationToken);
    }

    /// <summary>
    /// Marks the submission for automatic approval; the change is saved by the commit in Handle.
    /// </summary>
    private void skipReview(Submission submission)
    {
        _logger.Debug("Page has no manual review. Triggering PM to automatically approve form");
                
        submission.AutomaticallyApprove();
    }

    /// <summary>
    /// Marks the submission for manual review; this path is shared by the quota-exhausted case and
    /// the review-enabled case.
    /// </summary>
    private void manuallyReview(Submission submission)
    {
        _logger.Debug("Page requires manual form review. Triggering manual review for PM to finish with");
                
        submission.ManuallyReview();
    }
}
