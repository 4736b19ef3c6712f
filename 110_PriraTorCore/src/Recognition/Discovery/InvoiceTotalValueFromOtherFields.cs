/*
 * Supplies an invoice total that an earlier discovery field has already recognised. The retriever
 * walks backwards from the field just before the current one to field 0. It stops at the nearest
 * discovery field that has an InvoiceTotal profile for the requested total type and a non-empty
 * value. It then reports that value as a decimal only if the text looks like a currency amount.
 * Any exception raised along the way is logged and treated as "no value".
 */
using PriraTor.Configuration.Models;
using PriraTor.Discovery;
using PriraTor.Discovery.Abstractions;
using PriraTor.Kfis.Contexts;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Recognition.Discovery
{
    public class InvoiceTotalValueFromOtherFields : IAssociatedInvoiceTotalValueRetriever
    {
        private readonly ILogger _logger;
        private readonly IKfiContext _kfiContext;
        private readonly KfiFieldConfiguration _currentField;
        private readonly RegexUtil _regexUtil;


        public InvoiceTotalValueFromOtherFields(ILogger logger, IKfiContext kfi_context, KfiFieldConfiguration field, RegexUtil regex_util)
        {
            _logger = logger;
            _kfiContext = kfi_context;
            _currentField = field;
            _regexUtil = regex_util;
        }

        /// <summary>
        /// Returns false when the current field is the first one, when no earlier field qualifies,
        /// when the nearest qualifying value isn't currency-shaped, or on any exception. A
        /// qualifying field with an empty value is passed over, and the search continues to earlier
        /// fields.
        /// </summary>
        public bool TryGetValue(InvoiceItemTypes total_type, out decimal total_value)
        {
            try
            {
                if (_kfiContext.Fields.Count > 1 && _currentField.Index > 0)
                {
                    for (var existing_field_index = _currentField.Index - 1; existing_field_index >= 0; existing_field_index--)
                    {
                        var existing_field_configuration = _kfiContext.Fields[existing_field_index].FieldConfiguration;
                        // Only discovery fields are considered, and only those with a profile that
                        // searches for the same invoice total type being asked for.
                        if (existing_field_configuration.RecognitionType == RecognitionTypes.Discovery)
                        {
                            if (existing_field_configuration.DiscoveryProfiles.OfType<DiscoveryProfileConfiguration>()
                                .Any(i => i.SearchType == DiscoverySearchTypes.InvoiceTotal && i.DiscoveryInvoiceItemType == total_type))
                            {
                                var value = _kfiContext.Fields[existing_field_index].State.FieldValue;
                                if (!string.IsNullOrEmpty(value))
                                {
                                    if (IsCurrency(value))
                                    {
                                        _logger.LogInformation("Current " + GetInvoiceItemTypeName(total_type) + " = " + value);
                                        total_value = CurrencyStringConverter.ToCurrency(value);
                                        return true;
                                    }
                                    else
                                    {
                                        // The nearest qualifying non-empty value decides the
                                        // outcome. If it isn't currency-shaped, the search stops
                                        // here, even when an even earlier field holds a valid
                                        // amount.
                                        _logger.LogWarning("Current " + GetInvoiceItemTypeName(total_type) + " is not a valid currency");
                                        total_value = default;
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                _logger.LogError("{ex}", exception);
            }
            total_value = default;
            return false;
        }

        /// <summary>
        /// Accepts amounts with exactly two decimal digits, in either the dot-decimal or
        /// comma-decimal style. An optional $ or £ prefix is allowed, followed by either a leading
        /// sign or a closing parenthesis. For example "(1,234.56)", "-£ 12.00" and "1.234,56"
        /// match, while "12" and "12.5" do not.
        /// </summary>
        private bool IsCurrency(string value_to_test)
        {
            return _regexUtil.IsMatchNoThrow(value_to_test, @"^\(?([$£] *)?\d+(,\d\d\d)*\.\d\d\)$|^\(?([$£] *)?\d+(\.\d\d\d)*,\d\d\)$|^[+-]?([$£] *)?\d+(,\d\d\d)*\.\d\d$|^[+-]?([$£] *)?\d+(\.\d\d\d)*,\d\d$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }

        private static string GetInvoiceItemTypeName(InvoiceItemTypes invoice_item_type)
        {
            return invoice_item_type switch
            {
                InvoiceItemTypes.NetTotal => "Net Total",
                InvoiceItemTypes.TaxTotal => "Tax Total",
                InvoiceItemTypes.GrossTotal => "Gross Total",
                _ => "Unknown",
            };
        }
    }
}
