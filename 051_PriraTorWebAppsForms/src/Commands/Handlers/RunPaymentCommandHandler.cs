/*
 * Charges the payment attached to a submission's form and records the outcome on the Payment
 * entity. Handle loads the Payment, then its Submission, then the Form from the event-store
 * repository, calls charge, and marks the payment Started and then Failed or Success from the
 * provider result. An exception inside the try marks it Failed without a transaction id. charge
 * reads the page's first PaymentField and the stored form data, resolves the amount and capability
 * settings through a placeholder filter, calls the payment provider and writes the provider's
 * reply back into the form's field metadata. The unit of work is committed after the try block, so
 * a failed charge is committed too.
 */
using System.IO.Abstractions;
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Forms.Domain.Entities;
using PriraTor.WebApps.Forms.Forms;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Payments;
using PriraTor.WebApps.Payments.Settings;
using PriraTor.WebApps.Payments.Transactions;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using MassTransit;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Forms.Commands.Handlers;

public class RunPaymentCommandHandler : IRequestHandler<RunPaymentCommand>
{
    /// <summary>
    /// One event-store repository serves all three loads and the final commit in Handle.
    /// </summary>
    private readonly IRepository<Common.Domain.IDomainEvent> _repository;
    private readonly IPaymentProviderService _paymentService;
    private readonly IPageManagementService _pageService;
    /// <summary>
    /// Supplies the global placeholders added to the filter context in charge.
    /// </summary>
    private readonly SettingsModel _settingsModel;
    private readonly IFormStorageRepository _formStorage;

    private readonly ILogger _logger = Log.ForContext<RunPaymentCommandHandler>();
    		
    public RunPaymentCommandHandler(
        IRepository<Common.Domain.IDomainEvent> repository, 
        IPaymentProviderService paymentService,
        IPageManagementService pageService,
        IFormStorageRepository formStorage,
        SettingsModel settingsModel)
    {
        _repository = repository;
        _paymentService = paymentService;
        _pageService = pageService;
        _formStorage = formStorage;
        _settingsModel = settingsModel;
    }
    
    public async Task Handle(RunPaymentCommand request, CancellationToken cancellationToken)
    {
        // These loads sit outside the try, so any exception here, including a null dereference,
        // leaves Handle without marking the payment failed or committing.
        var payment = _repository.Get<Payment>(request.PaymentId);
        var submission = _repository.Get<Submission>(payment.SubmissionId);
        var form = _repository.Get<Domain.Entities.Form>(submission.FormId);

        try
        { 
            var result = await charge(form, cancellationToken);
            
            // Started is recorded before the outcome, so every result that comes back goes through
            // Started and then Failed or Success with the same transaction id.
            payment.Started(result.TransactionId);

            // When the page has no enabled payment field, charge returns IsSuccess false without
            // calling the provider, so the payment ends up Failed here.
            if (!result.IsSuccess)
            {
                payment.Failed(result.TransactionId); 
            }
            else
            {
                payment.Success(result.TransactionId);
            }
        }
        catch (Exception e)
        {
            _logger.Error(e, "Failed to issue payment. Issuing failed state");
            
            // No transaction id is known after an exception, so the overload without an argument
            // is used.
            payment.Failed();
        }
        
        await _repository.UnitOfWork.Commit(cancellationToken);
    }

    private async Task<ProviderChargeResult> charge(Domain.Entities.Form form, CancellationToken cancellationToken)
    {
        _logger.Debug("Issuing charge using form associated with submission");
        
        var page = _pageService.GetPage<IFormsPage>(form.PageId);
        
        var formData = await _formStorage.GetForm(form.Id, form.PageId, cancellationToken);

        // Only the first PaymentField on the page is used, and any later ones are ignored.
        var paymentField = page.Fields.OfType<PaymentField>().FirstOrDefault();

        // Returns a zero-charge failure before the field value is read or the provider is called.
        if (paymentField == null || paymentField.Disabled)
        {
            return new ProviderChargeResult
            {
                IsSuccess = false,
                Charge = Payments.Charge.Zero
            };
        }

        // The as cast yields null when the stored item is not an ObjectMetadataItem.
        var chargeField = formData.Metadata[paymentField.FieldName];

        var chargeData = new MetadataCollection(chargeField as ObjectMetadataItem);

        // The filter can resolve both form metadata values and global placeholders from the
        // settings model, so the amount and the setting values can refer to either.
        var placeholder = new FilterHelper(new FilterContextBuilderFactory()
            .Default()
            .AddMetadata(formData.Metadata)
            .AddGlobalPlaceholders(_settingsModel)
            .Build());

        var charge = await getCharge(page, placeholder);
        
        var settings = await getCapabilitySettings(page, formData, placeholder);

        _logger.Debug("Pre-flight charge successful. Sending charge to payment service");
            
        // The provider instance and capability both come from the page's payment configuration,
        // and the transaction source records the page id and "user".
        var result = await _paymentService.Charge(
            page.Payments.InstanceId, 
            charge, 
            chargeData, 
            page.Payments.CapabilityId,
            settings,
            cancellationToken, 
            new TransactionSource(page.Id, "user")
        );
        
        try
        {
            // An exception here is logged but not rethrown, so Handle still marks the payment from
            // the returned result.
            await updateFieldMetadata(paymentField, result, cancellationToken, formData);
        }
        catch (Exception e)
        {
            // The provider has already been charged, so the outcome is still returned.
            _logger.Error(e, "Charge issued but storing the provider reply on the form failed. Returned: {@result}", result);
        }
        
        _logger.Debug("Charge successful. Returned: {@result}", result);

        return result;
    }

    private async Task updateFieldMetadata(PaymentField paymentField, ProviderChargeResult result, CancellationToken cancellationToken, IForm formData)
    {
        // Falls back to an empty object item named after the field when the provider returned no
        // data.
        var chargeData = result.Data?.ToObject() ?? new ObjectMetadataItem(paymentField.FieldName);

        // Setting the id to the field name keeps the item's id equal to the key it is stored
        // under.
        chargeData.Id = paymentField.FieldName;

        formData.Metadata[paymentField.FieldName] = chargeData;

        // The form store has its own commit, separate from the event-store unit of work that
        // Handle commits later.
        await _formStorage.UpdateForm(formData, cancellationToken);

        await _formStorage.Commit();
    }

    /// <summary>
    /// Each setting's single Value and every entry of Values go through the same filter, and the
    /// order of Values is kept.
    /// </summary>
    private async Task<IEnumerable<SettingValue>> getCapabilitySettings(IFormsPage page, IForm formData, FilterHelper filter)
    {
        _logger.Debug("Building capability settings");
        
        var settings = new List<SettingValue>();
        
        foreach (var setting in page.Payments.Settings)
        {
            var values = new List<string>();

            foreach (var value in setting.Values)
            {
                values.Add(await filter.Process(value));
            }

            settings.Add(new SettingValue
            {
                Id = setting.Id,
                Value = await filter.Process(setting.Value),
                Values = values.ToArray(),
            });   
        }

        return settings;
    }

    /// <summary>
    /// A page with no configured charge yields Charge.Zero. For example, an amount that processes
    /// to "12.50" with Credit false gives a charge of 12.50 in the configured currency of type
    /// Minus.
    /// </summary>
    private async Task<Charge> getCharge(IFormsPage page, FilterHelper placeholder)
    {
        var charge = page.Payments.Charge;
            
        if (charge == null)
        {
            return Charge.Zero;
        }
            
        // The amount is a placeholder template; its processed text must parse as a decimal (a dot
        // as the decimal separator, whatever the server's locale) or the call throws. Credit maps
        // to Plus and anything else to Minus.
        var parsed = new Charge(decimal.Parse(await placeholder.Process(charge.Amount), System.Globalization.CultureInfo.InvariantCulture), charge.Currency, charge.Credit ? Charge.ChargeType.Plus : Charge.ChargeType.Minus);
            
        _logger.Debug("Created charge {@charge}", parsed);

        return parsed;
    }
}
