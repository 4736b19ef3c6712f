/*
 * Decides whether a submission must go through payment and records the decision on the submission
 * as PaymentRequired or PaymentNotRequired, committing with the request's correlation id. It loads
 * the submission, its form and the form's page, then asks the payment provider whether the
 * configured capability can charge. If it can, the charge amount must parse to a value above zero;
 * when the amount holds filter tags, they are first resolved against the stored form metadata. The
 * hidden payment field check is tested first and wins over every other case.
 */
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Forms.Domain.Entities;
using PriraTor.WebApps.Payments;
using MediatR;
using Serilog;
using PriraTor.WebApps.Forms.Forms;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;

namespace PriraTor.WebApps.Forms.Commands.Handlers;

public class MakeSubmissionPaymentCommandHandler : IRequestHandler<MakeSubmissionPaymentCommand>
{
    private readonly IRepository<IDomainEvent> _repository;
    private readonly IPageManagementService _pageManagement;
    private readonly IFormStorageRepository _formRepository;
    private readonly IPaymentProviderService _paymentProviderService;
    private readonly ILogger _logger = Log.ForContext<MakeSubmissionPaymentCommandHandler>();

    public MakeSubmissionPaymentCommandHandler(IRepository<IDomainEvent> repository,
        IPageManagementService pageManagement,
        IFormStorageRepository formRepository,
        IPaymentProviderService paymentProviderService)
    {
        _repository = repository;
        _pageManagement = pageManagement;
        _formRepository = formRepository;
        _paymentProviderService = paymentProviderService;
    }

    public async Task Handle(MakeSubmissionPaymentCommand request, CancellationToken cancellationToken)
    {
        // Check if this form requires payment
        Submission submission = _repository.Get<Submission>(request.SubmissionId);
        Form form = _repository.Get<Form>(submission.FormId);

        IFormsPage page = _pageManagement.GetPage<IFormsPage>(form.PageId);
        // A capability that is not found, or a null lookup result, counts as no charge.
        var chargeRequired = (await _paymentProviderService.GetProviderCapability(page.Payments.InstanceId, page.Payments.CapabilityId))?.CanCharge ?? false;

        // Load the stored form data for this submission
        IForm? storedForm = await _formRepository.GetForm(submission.FormId, page.Id, cancellationToken);

        // Check if the amount is greater than zero
        bool amountGreaterThanZero = false;
        // When the capability charges, the flow counts as a payment only for a positive amount;
        // zero, a negative amount or text that does not parse leaves the flag false, so an amount
        // of "0.00" leads to PaymentNotRequired.
        if (chargeRequired)
        {
            if (FilterHelper.ContainsFilters(page.Payments?.Charge?.Amount))
            {
                var filterContext = new PriraTor.WebApps.Util.Filter.FilterContextBuilderFactory().Default().AddMetadata(storedForm!.Metadata).Build();
                var filterHelper = new FilterHelper(filterContext);
                var chargeAmountResult = await filterHelper.Process(page.Payments?.Charge?.Amount);
                if (decimal.TryParse((string)chargeAmountResult, out decimal chargeAmount) && chargeAmount > 0)
                {
                    amountGreaterThanZero = true;
                }
            }
            else if (decimal.TryParse(page.Payments?.Charge?.Amount, out decimal chargeAmount) && chargeAmount > 0)
            {
                amountGreaterThanZero = true;
            }
        }
        else
        {
            // If charge is not required, consider it a payment flow
            amountGreaterThanZero = true;
        }

        // Determine if the payment field has been hidden by rules/visibility or is otherwise absent
        PaymentField? paymentField = page.Fields.OfType<PaymentField>().FirstOrDefault();
        // Hidden means all of these hold: the page has a payment field, and the stored form exists
        // with metadata but has no entry under the field name. The field must also have visibility
        // rules or be marked hidden. A missing entry on a field with no rules that is not hidden
        // does not count.
        var paymentHidden = storedForm != null && storedForm.Metadata != null && paymentField != null &&
                            storedForm.Metadata[paymentField.FieldName] == null &&
                            ((paymentField.FieldVisibilitySettings?.Rules?.Any() ?? false) || paymentField.Hidden);
        
        if (paymentHidden)
        {
            _logger.Debug("Skipping payment for page {pageId} due to the field having no metadata (likely hidden)", page.Id);
            submission.PaymentNotRequired();
            await _repository.UnitOfWork.Commit(cancellationToken, request.CorrelationId);
        }
        else if (page.Payments.Enabled && paymentField != null && amountGreaterThanZero)
        {
            // Reached only with payments enabled, a payment field on the page, and either a
            // positive amount or a capability that does not charge.
            _logger.Debug("Payment for page {pageId} is enabled. Triggering payment.", page.Id);
            submission.PaymentRequired();
            await _repository.UnitOfWork.Commit(cancellationToken, request.CorrelationId);
        }
        else
        {
            // Raise an event against the aggregate to record the form details
            _logger.Debug("Payment for page {pageId} disabled. Triggering non-payment.", page.Id);
            submission.PaymentNotRequired();
            await _repository.UnitOfWork.Commit(cancellationToken, request.CorrelationId);
        }
    }
}
