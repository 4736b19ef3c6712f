/*
 * Decides whether two discovery profile configurations are equal by registering, in the
 * constructor, each property the base comparer should check. Properties given no comparer function
 * are left to the base class's own handling. Nullable text and lists go through ValueComparers, so
 * a null and an empty value count as equal. Nested custom search area and lookup data source
 * settings are handed to the shared instances of their own comparers. One instance is built lazily
 * and reused through Default.
 */
using PriraTor.Configuration.Models;

using Microsoft.Extensions.Logging;

namespace PriraTor.Configuration.Comparers
{
    /// <summary>
    /// Compares a pair of <see cref="DiscoveryProfileConfiguration"/>'s.
    /// </summary>
    public class DiscoveryProfileComparer : ModelComparer<DiscoveryProfileConfiguration>
    {
        /// <summary>
        /// Stays null until the first call to Default, then holds the single instance that every
        /// later call returns.
        /// </summary>
        private static DiscoveryProfileComparer _default;
        /// <summary>
        /// Private, so the only way to get an instance is through Default, which keeps one shared
        /// comparer.
        /// </summary>
        private DiscoveryProfileComparer(ILogger logger) : base(logger)
        {
            // Include properties in comparison
            IncludeProperty(p => p.Uid);
            IncludeProperty(p => p.CreatedBy);
            IncludeProperty(p => p.CreatedAt);
            IncludeProperty(p => p.ActionType);
            IncludeProperty(p => p.BusinessNumberValidationType);
            IncludeProperty(p => p.ComparisonType);
            // Passes the AreEqual method of the nested comparer's shared instance, so a change in
            // any compared field of the search area makes the whole profile unequal.
            IncludeProperty(p => p.CustomSearchArea, DiscoveryCustomSearchAreaComparer.Default(logger).AreEqual);
            // Null and "" count as equal, but the check is otherwise ordinal and case-sensitive:
            // null vs "" gives true, "a" vs "A" gives false.
            IncludeProperty(p => p.DiscoveryDateFrom, ValueComparers.StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.DiscoveryDateTo, ValueComparers.StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.DiscoveryInvoiceItemTaxRatePercentage);
            IncludeProperty(p => p.DiscoveryInvoiceItemType);
            IncludeProperty(p => p.DiscoveryOdbcSQLStatement, ValueComparers.StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.LookupDataSource, DataSourceConnectionSettingsComparer.Default(logger).AreEqual);
            IncludeProperty(p => p.DiscoverySearchArea);
            IncludeProperty(p => p.DiscoverySubstituteOdbcMatchWithColumn, ValueComparers.StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.Enabled);
            IncludeProperty(p => p.FoundNearField);
            // The two lists must have the same count and match element by element in order, with a
            // null list equal to an empty one. For example, null vs [] gives true, ["a", null] vs
            // ["a", ""] gives true, and ["a","b"] vs ["b","a"] gives false.
            IncludeProperty(p => p.InputReplaceRegex, ValueComparers.StringListsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.LeftOperand, ValueComparers.StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.LocateWordsFromBottom);
            IncludeProperty(p => p.MinimumNumberOfGapCharacters);
            IncludeProperty(p => p.Name);
            IncludeProperty(p => p.NumericRangeValidationMinimum, ValueComparers.StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.NumericRangeValidationMaximum, ValueComparers.StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.OutputReplaceRegex, ValueComparers.StringListsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.AppendToOutput, ValueComparers.StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.PrependToOutput, ValueComparers.StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.PartialSearchMatch);
            IncludeProperty(p => p.PopulateDiscoverySearchStringsUsingODBC);
            IncludeProperty(p => p.PreferLargestGrossTotalWithMatchingNetOrTaxTotal);
            IncludeProperty(p => p.RebuildDiscoveryOdbcLookupList);
            IncludeProperty(p => p.RemoveWordsMatching, ValueComparers.StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.ResultIncludesFoundSearchTerms);
            IncludeProperty(p => p.ResultWordsStopAtGap);
            // Unlike LeftOperand, this one is compared as a string list, so the order of its
            // elements matters.
            IncludeProperty(p => p.RightOperand, ValueComparers.StringListsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.SearchTerms, ValueComparers.StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.SearchType);
            IncludeProperty(p => p.SkipRegex, ValueComparers.StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.SkipWordsContaining, ValueComparers.StringListsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.TargetReturnLineCount);
            IncludeProperty(p => p.TargetReturnWordCount);
            IncludeProperty(p => p.TargetWordContains, ValueComparers.StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.TargetWordContentContains, ValueComparers.StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.SimpleSearchStringDelimiters, ValueComparers.StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.TargetWordDataType);
            IncludeProperty(p => p.TargetWordFindRegex, ValueComparers.StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.WordInstanceSearchSpansPages);
            IncludeProperty(p => p.TargetWordInstanceNumberDesign);
            IncludeProperty(p => p.TargetWordInstanceNumberRuntime);
            IncludeProperty(p => p.TargetWordMaximumHeight);
            IncludeProperty(p => p.TargetWordMaximumLength);
            IncludeProperty(p => p.TargetWordMinimumHeight);
            IncludeProperty(p => p.TargetWordMinimumLength);
            IncludeProperty(p => p.TargetWordSearchDirection);
            IncludeProperty(p => p.TargetWordUseFindRegex);
            IncludeProperty(p => p.TargetWordValidationRegex, ValueComparers.StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.UseDiscoveryOdbcSearchStringsAsRegex);
            IncludeProperty(p => p.UseInputReplaceRegex);
            IncludeProperty(p => p.UseOcrTextForLeftOperand);
            IncludeProperty(p => p.UseOutputReplaceRegex);
            IncludeProperty(p => p.UseSearchTermsAsRegex);
            IncludeProperty(p => p.UseSkipRegex);
            IncludeProperty(p => p.WordPositionDataTypeOption);
            IncludeProperty(p => p.WordPositionMaxLength);
            IncludeProperty(p => p.WordPositionMinLength);
            IncludeProperty(p => p.WordPositionSearchNumberLimit);
            IncludeProperty(p => p.WordPositionYOption);
            IncludeProperty(p => p.ValidResultsFilter);
        }

        /// <summary>
        /// The logger passed on the first call is the one the instance keeps, and it is also passed
        /// to the nested comparers. Later calls return that same instance whatever logger they
        /// pass.
        /// </summary>
        public static DiscoveryProfileComparer Default(ILogger logger) => _default ?? (_default = new DiscoveryProfileComparer(logger));
    }
}
