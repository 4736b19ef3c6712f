/*
 * Describes the choices offered for validating a target word and builds the fixed list of them.
 * Each choice pairs a label and tooltip with a TargetWordDataTypes value. Business-number choices
 * also carry a BusinessNumberValidationTypes value, since four entries share the BusinessNumber
 * data type and differ only in that. Matches lets a caller find the choice that corresponds to a
 * stored pair of settings.
 */
using System.Collections.Generic;
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.Discovery.UI.Wpf.DiscoverySettings
{
    internal sealed class ValidationTypeViewModel
    {
        public string Name { get; set; } = string.Empty;

        public TargetWordDataTypes DataType { get; set; }

        public BusinessNumberValidationTypes BusinessNumberType { get; set; }

        public string Tooltip { get; set; } = string.Empty;

        /// <summary>
        /// The business-number type is compared only when the requested data type is
        /// BusinessNumber, so other choices ignore it. The ABN entry fails against (BusinessNumber,
        /// Tfn), while the Alpha entry matches (Alpha, Abn) because the second argument is not
        /// checked.
        /// </summary>
        public bool Matches(TargetWordDataTypes data_type, BusinessNumberValidationTypes business_number_type) =>
            DataType == data_type && (data_type != TargetWordDataTypes.BusinessNumber || BusinessNumberType == business_number_type);
    }

    internal static class ValidationTypeViewModelsFactory
    {
        /// <summary>
        /// Yields twelve new instances on each enumeration, in the order they should be listed,
        /// with "(none)" first. The iterator runs lazily, so nothing is built until the sequence is
        /// enumerated.
        /// </summary>
        public static IEnumerable<ValidationTypeViewModel> CreateAll()
        {
            // NotSet is the choice that turns validation off for this option.
            yield return new ValidationTypeViewModel
            {
                Name = "(none)",
                DataType = TargetWordDataTypes.NotSet,
                Tooltip = "Ignore this option"
            };
            yield return new ValidationTypeViewModel
            {
                Name = "Alpha",
                DataType = TargetWordDataTypes.Alpha,
                Tooltip = "Target word must contain an Alpha string"
            };
            yield return new ValidationTypeViewModel
            {
                Name = "Alpha Numeric",
                DataType = TargetWordDataTypes.AlphaNumeric,
                Tooltip = "Word must contain an AlphaNumeric string (e.g.1001, abc or abc123)"
            };
            yield return new ValidationTypeViewModel
            {
                Name = "Credit Card Number",
                DataType = TargetWordDataTypes.CreditCard,
                Tooltip = "Target word must be a valid Credit Card number"
            };
            // Custom relies on a regular expression entered separately; this entry carries only
            // the data type.
            yield return new ValidationTypeViewModel
            {
                Name = "Custom",
                DataType = TargetWordDataTypes.Custom,
                Tooltip = "Target word must contain a value that matches the regex entered in the adjacent textbox"
            };
            yield return new ValidationTypeViewModel
            {
                Name = "Currency",
                DataType = TargetWordDataTypes.Currency,
                Tooltip = "Target word must contain a Currency string (e.g. 100.00, $100.00)"
            };
            yield return new ValidationTypeViewModel
            {
                Name = "Date",
                DataType = TargetWordDataTypes.Date,
                Tooltip = "Target word must contain a Date string"
            };
            yield return new ValidationTypeViewModel
            {
                Name = "Numeric",
                DataType = TargetWordDataTypes.Numeric,
                Tooltip = "Target word must contain a Numeric string (e.g.1001)"
            };
            // From here on every entry uses BusinessNumber, so BusinessNumberType is what tells
            // them apart; the earlier entries leave it at its default value.
            yield return new ValidationTypeViewModel
            {
                Name = "Australian Business Number (ABN)",
                DataType = TargetWordDataTypes.BusinessNumber,
                BusinessNumberType = BusinessNumberValidationTypes.Abn,
                Tooltip = "Word must be a valid Australian Business Number (ABN)"
            };
            yield return new ValidationTypeViewModel
            {
                Name = "Australian Tax File Number (TFN)",
                DataType = TargetWordDataTypes.BusinessNumber,
                BusinessNumberType = BusinessNumberValidationTypes.Tfn,
                Tooltip = "Word must be a valid Australian Tax File Number (TFN)"
            };
            yield return new ValidationTypeViewModel
            {
                Name = "Canadian Business Number (BN)",
                DataType = TargetWordDataTypes.BusinessNumber,
                BusinessNumberType = BusinessNumberValidationTypes.Bn,
                Tooltip = "Word must be a valid Canadian Business Number (BN)"
            };
            yield return new ValidationTypeViewModel
            {
                Name = "NZ GST Registration Number (IRD)",
                DataType = TargetWordDataTypes.BusinessNumber,
                BusinessNumberType = BusinessNumberValidationTypes.Gst,
                Tooltip = "Word must be a valid New Zealand GST registration number (IRD)"
            };
        }
    }
}
