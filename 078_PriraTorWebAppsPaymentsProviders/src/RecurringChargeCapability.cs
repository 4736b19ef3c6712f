/*
 * Defines a card-payment capability for setting up recurring charges, and publishes the settings a
 * user fills in to configure it. The class exposes fixed identity strings and a CanCharge flag
 * through IProviderCapability. GetCapabilitySettings builds a new collection of setting
 * definitions on each call: text fields, select fields with fixed option dictionaries, and one
 * HTML field. Some optional fields are described as needed only when a related select holds a
 * certain value, but that link exists only in description text. A shared instance is exposed
 * through the static Instance property, and the class holds no mutable state.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Payments.Settings;

namespace PriraTor.WebApps.Payments.Providers.MerchantWarrior;

/// <summary>
/// Being internal, the type is visible only inside its own assembly. Code that obtains it through
/// Instance works with it as an IProviderCapability.
/// </summary>
internal class RecurringChargeCapability: IProviderCapability
{
    /// <summary>
    /// These are get-only auto-properties set by initializers, so each value is fixed for the life
    /// of an instance. Id uses the same camelCase form as the setting Ids below, while Name and
    /// Description are the human-readable text.
    /// </summary>
    public string Id { get; } = "recurringCharge";
    public string Name { get; } = "Recurring Charge Card";
    public string Description { get; } = "Set up a recurring charge to the provided card";
    /// <summary>
    /// This is expression-bodied with no backing field, so it returns true on every read and cannot
    /// be changed per instance.
    /// </summary>
    public bool CanCharge => true;

    /// <summary>
    /// The constructor is empty because every property is set by an initializer. It is public, so
    /// other code can create more instances besides Instance; they behave identically because
    /// nothing here varies between instances.
    /// </summary>
    public RecurringChargeCapability()
    {
        
    }

    /// <summary>
    /// Each call evaluates the collection expression again and returns a new set of 25 setting
    /// objects in the order listed, so callers can change what they get without affecting later
    /// calls. Twelve settings are marked Required; the other 13 are optional. For the select
    /// settings, each dictionary key is the value the descriptions refer to (for example fixed_date
    /// or max_count), and the dictionary value is its label. Five optional text fields depend on a
    /// select: initialAmount and initialCount on amountType=initialization, maxCount on
    /// countType=max_count, paymentEndDate on fixed_period, and maxAmount on max_amount. For
    /// example, choosing max_count with maxCount 12 means, by its description, that the bill stops
    /// after 12 runs. The unlimited option has no companion field. Because those fields keep
    /// Required = false, nothing in this method enforces the pairing. Any check must happen
    /// wherever the values are consumed.
    /// </summary>
    public IEnumerable<ProviderSetting> GetCapabilitySettings()
        => [
            new TextProviderSetting
            {
                // immediateAmount is a free-text field, so a value such as 10.00 is not parsed or
                // checked for two decimal places here. By its description, it is charged before
                // the recurring bill is created, and a failed charge means no recurring bill is
                // created. That makes it a way to test the card before setting up billing. It is
                // optional, so leaving it empty skips that step only if the consumer treats a
                // missing value that way.
                Id = "immediateAmount",
                Name = "Immediate Amount",
                Description = "The amount to charge prior to creating a new recurring bill. If this initial charge fails a recurring bill will not be created. This can be used to validate that the payment information is valid prior to creating the recurring bill. Example: 10.00",
                Required = false
            },
            new SelectProviderSetting
            {
                Id = "paymentFrequency",
                Name = "Payment Frequency",
                Description = "This should be set to 'Cycle' if you want to bill your customer periodically or set to 'Fixed date' if you want to bill your customer on a specific day of each month.",
                Required = true,
                Options = new Dictionary<string, string>
                {
                    { "cycle", "Cycle" },
                    { "fixed_date", "Fixed date" }
                }
            },
            new TextProviderSetting
            {
                Id = "paymentInterval",
                Name = "Payment Interval",
                Description = "If the paymentFrequency parameter has been set to cycle, then this parameter should be set to the interval between bills. If the paymentFrequency parameter has been set to fixed_date, then this parameter should be set to the day of the month that you would like billing to take place on, or the keyword end to run the bill at the end of each month. Example: 7",
                Required = true
            },
            new SelectProviderSetting
            {
                Id = "intervalType",
                Name = "Interval Type",
                Description = "If you only want to charge customer's during the business week (Monday-Friday) only, this parameter should be set to businessdays.",
                Required = true,
                Options = new Dictionary<string, string>
                {
                    { "days", "Days" },
                    { "businessdays", "Business Days" }
                }
            },
            new TextProviderSetting
            {
                Id = "paymentStartDate",
                Name = "Payment Start Date",
                Description = "The date that billing should start on. This must be a date in the future. Example: 2017-05-10",
                Required = true
            },
            new SelectProviderSetting
            {
                Id = "amountType",
                Name = "Amount Type",
                Description = "This should be set to fixed_amount if each recurring bill should be processed for the same amount or set to initialization if you want the initial bill(s) to have a different amount than the ongoing recurring bills.",
                Required = false,
                Options = new Dictionary<string, string>
                {
                    { "fixed_amount", "Fixed Amount" },
                    { "initialization", "Initialization" }
                }
            },
            new TextProviderSetting
            {
                Id = "initialAmount",
                Name = "Initial Amount",
                Description = "The initial amount to be billed before the ongoing paymentAmount is billed for all remaining recurring bills. This parameter is only required if the amountType has been set to initialization. The amount must be formatted to have two decimal places. Any amounts without two decimal places or amounts less than one cent will be rejected. Example: 10.00",
                Required = false
            },
            new TextProviderSetting
            {
                Id = "initialCount",
                Name = "Initial Count",
                Description = "The number of times you want an initialAmount to be billed before the ongoing paymentAmount is billed for all remaining recurring bills. This parameter is only required if the amountType has been set to initialization. Example: 2",
                Required = false
            },
            new SelectProviderSetting
            {
                Id = "countType",
                Name = "Count Type",
                Description = "Set end condition for the recurring payment",
                Required = true,
                Options = new Dictionary<string, string>
                {
                    { "unlimited", "Unlimited - the recurring bill will never expire." },
                    { "fixed_period", "Fixed Period - the recurring bill will only run between a specified period." },
                    { "max_count", "Max Count - the recurring bill will continue until the max_count is reached" },
                    { "max_amount", "Max Amount - the recurring bill will continue to run until the max_amount is reached." }
                }
            },
            new TextProviderSetting
            {
                Id = "maxCount",
                Name = "Max Count",
                Description = "The maximum number of times the recurring bill should run. This parameter is only required if the countType has been set to max_count.",
                Required = false
            },
            new TextProviderSetting
            {
                Id = "paymentEndDate",
                Name = "Payment End Date",
                Description = "The date of the last time the recurring bill should run. If this parameter is set, the recurring bill will only run between the paymentStartDate and paymentEndDate. This parameter is only required if the countType has been set to fixed_period. Example: 2018-05-10",
                Required = false
            },
            new TextProviderSetting
            {
                Id = "maxAmount",
                Name = "Max Amount",
                Description = "The maximum amount that a recurring bill can charge, regardless of the number of times that it runs. This parameter is only required if the countType has been set to max_amount. The amount must be formatted to have two decimal places. Any amounts without two decimal places or amounts less than one cent will be rejected. Example: 2000.00",
                Required = false
            },
            new TextProviderSetting
            {
                Id = "transactionProduct",
                Name = "Transaction Product",
                Description = "A product (or sale) id or description. We recommend using an order/product id. This field's primary purpose is to help the transaction be identifiable for reporting and accounting purposes.",
                Required = true
            },
            new TextProviderSetting
            {
                Id = "transactionReferenceID",
                Name = "Transaction Reference",
                Description = "This is a merchant's unique reference ID for a transaction sent to Merchant Warrior. The main purpose of this ID is to verify the transaction via the queryCard method in the event a valid",
                Required = false
            },
            new TextProviderSetting
            {
                Id = "customerName",
                Name = "Customer Name",
                Description = "This field can only contain alphanumeric characters, as well as the full stop, comma, aposprophe, ampersand, space and hyphen characters.",
                Required = true
            },
            new TextProviderSetting
            {
                Id = "customerCountry",
                Name = "Customer Country",
                Description = "Two letter ISO 3166-1 alpha-2 country code",
                Required = true
            },
            new TextProviderSetting
            {
                Id = "customerState",
                Name = "Customer State",
                Description = "Freeform field, keep consistent for your records and reporting",
                Required = true
            },
            new TextProviderSetting
            {
                Id = "customerCity",
                Name = "Customer City",
                Description = "Freeform field, keep consistent for your records and reporting",
                Required = true
            },
            new TextProviderSetting
            {
                Id = "customerAddress",
                Name = "Customer Address",
                Description = "Freeform field",
                Required = true
            },
            new TextProviderSetting
            {
                Id = "customerPostCode",
                Name = "Customer Postcode",
                Description = "This can also accomodate ZIP/Post codes for international transactions",
                Required = true
            },
            new TextProviderSetting
            {
                Id = "customerPhone",
                Name = "Customer Phone Number",
                Description = "Anything other than +,-, space and 0-9 will be stripped",
                Required = false
            },
            new TextProviderSetting
            {
                Id = "customerEmail",
                Name = "Customer Email Address",
                Description = "Sending this optional parameter is highly recommended",
                Required = false
            },
            new TextProviderSetting
            {
                Id = "storeId",
                Name = "Store ID",
                Description = "The value of this field is the merchant's store name. Please note that you need to contact Merchant Warrior to enable the storeID feature before you can use this parameter",
                Required = false
            },
            new TextProviderSetting
            {
                Id = "acceptedCardTypes",
                Name = "Accepted Card Types",
                Description = "Comma separated list of card types that will be accepted (visa,mastercard,amex,diners,discover,jcb). If not set only Visa and Mastercard will be accepted.",
                Required = false
            },
            new HtmlProviderSetting
            {
                Id = "payframeStyling",
                Name = "Payframe Styling",
                Description = "Set styling options for the payframe as per https://dox.merchantwarrior.com/mw-payframe#styling",
                Required = false
            }
        ];

    /// <summary>
    /// The static auto-property initializer runs once when the type is initialized, so every read
    /// returns the same object. Because the property is typed as IProviderCapability, callers see
    /// only the interface members unless they cast. Sharing one instance is harmless here because
    /// the class has no mutable fields and GetCapabilitySettings builds its list fresh on each
    /// call.
    /// </summary>
    public static IProviderCapability Instance { get; } = new RecurringChargeCapability();
}
