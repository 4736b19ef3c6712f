using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Administration.Payments;
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Forms.Domain.Entities;
using PriraTor.WebApps.Forms.Forms;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Payments;
using PriraTor.WebApps.Payments.Settings;
using PriraTor.WebApps.Payments.Transactions;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Util.Filter;
using System.Globalization;
using MediatR;
using Newtonsoft.Json.Linq;
using Serilog;
using ProviderSetting = PriraTor.WebApps.Administration.Payments.ProviderSetting;

namespace PriraTor.WebApps.Forms.Commands.Handlers;

/// <summary>
/// Handles a payment command for one submission: charges the provider configured on the form's
/// page, writes the outcome into the stored form data, and records success or failure on the
/// submission.
/// </summary>
public class InitiatePaymentCommandHandler : IRequestHandler<InitiatePaymentCommand>
{
    private readonly IRepository<IDomainEvent> _repository;
    private readonly IPageLocator<IFormsPage> _pageLocator;
    private readonly IFormStorageRepository _formRepository;
    private readonly IPaymentProviderService _paymentService;
    private readonly ILogger _logger = Log.ForContext<InitiatePaymentCommandHandler>();

    public InitiatePaymentCommandHandler(IRepository<IDomainEvent> repository,
        IPageManagementService pageService, IPageLocator<IFormsPage> pageLocator,
        IFormStorageRepository formRepository,
        IPaymentProviderService paymentService)
    {
        _repository = repository;
        _pageLocator = pageLocator;
        _formRepository = formRepository;
        _paymentService = paymentService;
    }

    public async Task Handle(InitiatePaymentCommand request, CancellationToken cancellationToken)
    {
        // Load the event data for this aggregate
        Submission form = getSubmission(request);

        // check if this form requires payment
        if (await paymentRequired(form))
        {
            // Trigger the payment for this form
            await initiatePayment(form, cancellationToken);
            // Commit only runs when payment is enabled, so the success or failure event recorded
            // on the submission is persisted only on this path.
            await _repository.UnitOfWork.Commit(cancellationToken, request.CorrelationId);
        }
        else
        {
            _logger.Debug("No payment is required for this form");
        }
    }

    private Submission getSubmission(InitiatePaymentCommand request)
    {
        return _repository.Get<Submission>(request.SubmissionId);
    }

    private async Task initiatePayment(Submission submission, CancellationToken cancellationToken)
    {
        // The submission holds only the form id, so the form is loaded to reach its page and its
        // payment configuration.
        Form form = _repository.Get<Form>(submission.FormId);
        IFormsPage page = _pageLocator.GetPage(form.PageId);
        
        // Process the payment
        ProviderChargeResult? chargeResult = await processPayment(page, form.Id, form.UserId, cancellationToken);
        if (chargeResult == null)
        {
            return;
        }
        
        // Record the result against the submission
        if (chargeResult!.IsSuccess)
        {
            submission.PaymentSuccessful();
        }
        else
        {
            submission.PaymentFailed();
        }
    }

    private async Task<ProviderChargeResult?> processPayment(IFormsPage page,
        Guid formId,
        System.Security.Principal.IPrincipal? user, 
        CancellationToken cancellationToken)
    {
        // Returning null here leaves nothing to check on the result, so the caller must only reach
        // this point when payments are enabled.
        if (!page.Payments.Enabled)
        {
            _logger.Debug("No payment service configured. Skipping payment processing");
            return null;
        }

        // find the payment field
        PaymentField? paymentField = page.Fields.OfType<PaymentField>().FirstOrDefault();
        if (paymentField == null)
        {
            _logger.Warning("Payment field not active. Skipping payments");
            return null;
        }

        // Get the payment data from the form. We expect that the form to have already been populated by the front-end
        IForm? form = await _formRepository.GetForm(formId, page.Id, cancellationToken);
        // A missing form, a missing value or a value that is not a single item all end up here and
        // stop the charge before the provider is called.
        if (form?.Metadata[paymentField.FieldName] is not SingleMetadataItem paymentData)
        {
            throw new InvalidOperationException("Payment field metadata not provided");
        }

        // The stored value must be a JSON object, because parsing anything else throws and nothing
        // catches it here.
        JObject parsedData = JObject.Parse(paymentData.Value);

        // Extract the relevant data  
        IMetadataCollection fieldData = getPaymentFieldData(parsedData);

        // Determine the charge amount
        var filterContext = new PriraTor.WebApps.Util.Filter.FilterContextBuilderFactory().Default().AddMetadata(form.Metadata).Build();
        var filterHelper = new FilterHelper(filterContext);
        Charge charge;
        
        // A capability that cannot charge still goes to the provider, but with a zero charge, so
        // the customer is only added.
        if (await shouldCharge(page.Payments.InstanceId, page.Payments.CapabilityId))
        {
            // The amount may hold filter tags that are resolved against this form's metadata, so
            // the charge can depend on what the user entered.
            string chargeAmount = FilterHelper.ContainsFilters(page.Payments.Charge.Amount)
                ? (string)filterHelper.Process(page.Payments.Charge.Amount).GetAwaiter().GetResult()
                : page.Payments.Charge.Amount;

            // The amount is parsed with the invariant culture, so a dot is the decimal separator
            // whatever the server's locale; for example "12.50" gives 12.50.
            if (!decimal.TryParse((string?)chargeAmount, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal amount))
            {
                _logger.Debug("Failed to provide valid charge amount");
                throw new InvalidOperationException($"Cannot use charge amount {chargeAmount}");
            }

            // Every real charge made here is created as recurring, whatever the amount or the
            // capability.
            charge = new Charge(amount, page.Payments.Charge.Currency, Charge.ChargeType.Recurring);
        }
        else
        {
            charge = Charge.Zero;
        }

        // Initiate the payment
        ProviderChargeResult chargeResult = await _paymentService.Charge(
            page.Payments.InstanceId,
            charge,
            fieldData,
            page.Payments.CapabilityId,
            getCapabilitySettings(page.Payments.Settings, filterHelper),
            cancellationToken,
            new TransactionSource(page.Id, user.GetUserId())
        );
        
        // Remove the payment field data from the submission, and set in it's place the result of the charge
        form.Metadata.Remove(paymentField.FieldName);

        var providerData = chargeResult.Data?.ToObject();
        if (providerData is not null)
        {
            // The provider data is given the fixed id "providerData" so it sits under a known key
            // inside the payment field's object.
            providerData.Id = "providerData";
        }
        // The raw payment input is replaced by the charge outcome, so what the user entered is not
        // kept in the stored form; the charge is written as amount then currency, for example
        // "12.50 GBP".
        form.Metadata[paymentField.FieldName] = new ObjectMetadataItem(paymentField.FieldName)
        {
            new SingleMetadataItem("success") { Value = chargeResult.IsSuccess.ToString() },
            new SingleMetadataItem("reference") { Value = chargeResult.ProviderReference },
            new SingleMetadataItem("message") { Value = chargeResult.ProviderMessage },
            new SingleMetadataItem("charge") { Value = $"{chargeResult.Charge.Amount} {chargeResult.Charge.Currency}" },
            providerData
        };
        
        // The form store is updated here even though the submission events are only committed by
        // the caller afterwards.
        await _formRepository.UpdateForm(form, cancellationToken);

        return chargeResult;
    }

    private IMetadataCollection getPaymentFieldData(JObject parsedData)
    {
        // Payments are always a top level property. We can't do nested properties
        MetadataCollection paymentData = new MetadataCollection();

        // Process the top-level properties of the payment data
        foreach (JProperty p in parsedData.Properties())
        {
            // Only top-level properties are read, and each value is converted to a string, so
            // nested objects are not expanded.
            paymentData.Add(new SingleMetadataItem(p.Name!) { Value = p.Value.Value<string>()! });
        }

        return paymentData;
    }

    // For a given payment provider, and list of settings, process any supported filter tags
    private IEnumerable<SettingValue> getCapabilitySettings(ProviderSetting[] paymentsSettings,
        FilterHelper filterHelper)
    {
        // This iterator is lazy, so filters are only resolved when the provider enumerates the
        // settings.
        foreach (ProviderSetting setting in paymentsSettings)
        {
            yield return new SettingValue
            {
                Id = setting.Id,
                Values = setting.Values
                    .Select(v => FilterHelper.ContainsFilters(v)
                        ? (string)filterHelper.Process(v).GetAwaiter().GetResult()
                        : v
                    )
                    .ToArray()
            };
        }
    }

    // Test the payment instance configuration to determine if we need to charge, or if we just need to add the customer.
    private async Task<bool> shouldCharge(Guid instanceId, string capabilityId)
    {
        var instance = await _paymentService.GetInstance(instanceId);
        // An unknown capability id counts as not charging, so a zero charge is sent instead of
        // failing.
        return (await _paymentService.GetProvider(instance.ProviderId))
            .Capabilities.FirstOrDefault(c => c.Id == capabilityId)?.CanCharge ?? false;
    }

    private Task<bool> paymentRequired(Submission submission)
    {
        _logger.Debug("Checking if payment for form is required");

        Form form = _repository.Get<Form>(submission.FormId);
        // Check if this form needs a payment
        IFormsPage page = _pageLocator.GetPage(form.PageId);

        return Task.FromResult(page.Payments.Enabled);
    }
}
