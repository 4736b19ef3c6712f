/*
 * Reads and writes a discovery profile's settings through an IJsonModelReaderWriter, keeping a
 * freshly constructed DiscoveryProfileConfiguration as the baseline for every key. Serialise hands
 * each property to the writer under a fixed key, together with the matching default value.
 * Deserialise reads the same keys back and falls back to that default for each one. The nested
 * custom search area and lookup data source are passed to their own serialisers. UpgradeSettings
 * rewrites values that older builds stored under other keys or in other shapes. It assigns into
 * the profile directly, so anything it sets is lost if Deserialise runs on the same profile
 * afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.Configuration;
using PriraTor.Configuration.Models;
using PriraTor.Settings.Serialisers.Json;

namespace PriraTor.Discovery.Settings.Serialisers.Json
{
    /// <summary>
    /// Holds no per-call state: the three fields are created once per instance and reused by every
    /// call. One instance can therefore serialise or load any number of profiles.
    /// </summary>
    public class DiscoveryProfileSerialiser : IJsonModelSerialiser<DiscoveryProfileConfiguration>
    {
        /// <summary>
        /// Serves as the shared baseline for both directions. Serialise passes its values as the
        /// "unchanged" reference, and Deserialise returns them for missing keys. Nothing in the
        /// class assigns to it. If its members were altered, later saves would compare against a
        /// shifted baseline and later loads would fall back to different values.
        /// </summary>
        private readonly DiscoveryProfileConfiguration _defaultDiscoveryProfile = new DiscoveryProfileConfiguration();
        /// <summary>
        /// Reused for the CustomSearchArea object, which cannot be stored as a single scalar, in
        /// Serialise, Deserialise and the overloads that take a nested serialiser.
        /// </summary>
        private readonly DiscoveryCustomSearchAreaSerialiser _customSearchAreaSerialiser = new DiscoveryCustomSearchAreaSerialiser();
        /// <summary>
        /// Reused for the LookupDataSource connection settings in both directions. UpgradeSettings
        /// builds the same object type by hand from the older flat keys.
        /// </summary>
        private readonly DataSourceConnectionSettingsSerialiser _dataSourceConnectionSettingsSerialiser = new DataSourceConnectionSettingsSerialiser();

        /// <summary>
        /// The string keys are the stored format. Several differ from their property names:
        /// ModifiedBy and ModifiedAt for LastModifiedBy and LastModifiedAt,
        /// DiscoveryCustomSearchArea for CustomSearchArea, and LookupDataSourceConnectionSettings
        /// for LookupDataSource. Deserialise must use exactly the same strings, or a saved value
        /// will silently come back as the default.
        /// </summary>
        public void Serialise(IJsonModelReaderWriter config, DiscoveryProfileConfiguration discovery_profile)
        {
            // Every call passes the key, the default profile's value and the current value in that
            // order. The writer therefore always sees what the untouched value would have been.
            config.SaveChangedSetting("Uid", _defaultDiscoveryProfile.Uid, discovery_profile.Uid);
            config.SaveChangedSetting("CreatedBy", _defaultDiscoveryProfile.CreatedBy, discovery_profile.CreatedBy);
            config.SaveChangedSetting("CreatedAt", _defaultDiscoveryProfile.CreatedAt, discovery_profile.CreatedAt);
            // Written as ModifiedBy, not LastModifiedBy. Renaming the key here without the
            // matching change at the same property in Deserialise would break round-tripping.
            config.SaveChangedSetting("ModifiedBy", _defaultDiscoveryProfile.LastModifiedBy, discovery_profile.LastModifiedBy);
            config.SaveChangedSetting("ModifiedAt", _defaultDiscoveryProfile.LastModifiedAt, discovery_profile.LastModifiedAt);
            // Enums are stored as their int values. Renaming an enum member leaves stored files
            // valid, but renumbering one changes what older files load as. The same cast pattern
            // is used for every other enum property below.
            config.SaveChangedSetting("ActionType", (int)_defaultDiscoveryProfile.ActionType, (int)discovery_profile.ActionType);
            config.SaveChangedSetting("AppendToOutput", _defaultDiscoveryProfile.AppendToOutput, discovery_profile.AppendToOutput);
            config.SaveChangedSetting("BusinessNumberValidationType", (int)_defaultDiscoveryProfile.BusinessNumberValidationType, (int)discovery_profile.BusinessNumberValidationType);
            config.SaveChangedSetting("ComparisonType", (int)_defaultDiscoveryProfile.ComparisonType, (int)discovery_profile.ComparisonType);
            // Uses the overload that takes a nested serialiser, so the whole custom search area is
            // written through _customSearchAreaSerialiser under one key.
            config.SaveChangedSetting("DiscoveryCustomSearchArea", _defaultDiscoveryProfile.CustomSearchArea, discovery_profile.CustomSearchArea, _customSearchAreaSerialiser);
            config.SaveChangedSetting("DiscoveryDateFrom", _defaultDiscoveryProfile.DiscoveryDateFrom, discovery_profile.DiscoveryDateFrom);
            config.SaveChangedSetting("DiscoveryDateTo", _defaultDiscoveryProfile.DiscoveryDateTo, discovery_profile.DiscoveryDateTo);
            config.SaveChangedSetting("DiscoveryInvoiceItemTaxRatePercentage", _defaultDiscoveryProfile.DiscoveryInvoiceItemTaxRatePercentage, discovery_profile.DiscoveryInvoiceItemTaxRatePercentage);
            config.SaveChangedSetting("DiscoveryInvoiceItemType", (int)_defaultDiscoveryProfile.DiscoveryInvoiceItemType, (int)discovery_profile.DiscoveryInvoiceItemType);
            // The key names the connection settings rather than the property. The object is
            // written through _dataSourceConnectionSettingsSerialiser, and UpgradeSettings is
            // where this object is first filled in for profiles from builds before 4043.
            config.SaveChangedSetting("LookupDataSourceConnectionSettings", _defaultDiscoveryProfile.LookupDataSource, discovery_profile.LookupDataSource, _dataSourceConnectionSettingsSerialiser);
            config.SaveChangedSetting("DiscoveryOdbcSQLStatement", _defaultDiscoveryProfile.DiscoveryOdbcSQLStatement, discovery_profile.DiscoveryOdbcSQLStatement);
            config.SaveChangedSetting("DiscoverySearchArea", (int)_defaultDiscoveryProfile.DiscoverySearchArea, (int)discovery_profile.DiscoverySearchArea);
            config.SaveChangedSetting("DiscoverySubstituteOdbcMatchWithColumn", _defaultDiscoveryProfile.DiscoverySubstituteOdbcMatchWithColumn, discovery_profile.DiscoverySubstituteOdbcMatchWithColumn);
            config.SaveChangedSetting("Enabled", _defaultDiscoveryProfile.Enabled, discovery_profile.Enabled);
            config.SaveChangedSetting("FoundNearField", _defaultDiscoveryProfile.FoundNearField, discovery_profile.FoundNearField);
            // The IList<string> casts on both arguments pick the list overload of
            // SaveChangedSetting at compile time. OutputReplaceRegex, RightOperand and
            // SkipWordsContaining use the same cast, and their reads in Deserialise cast the
            // default in the same way.
            config.SaveChangedSetting("InputReplaceRegex", (IList<string>)_defaultDiscoveryProfile.InputReplaceRegex, (IList<string>)discovery_profile.InputReplaceRegex);
            config.SaveChangedSetting("LeftOperand", _defaultDiscoveryProfile.LeftOperand, discovery_profile.LeftOperand);
            config.SaveChangedSetting("LocateWordsFromBottom", _defaultDiscoveryProfile.LocateWordsFromBottom, discovery_profile.LocateWordsFromBottom);
            config.SaveChangedSetting("MinimumNumberOfGapCharacters", _defaultDiscoveryProfile.MinimumNumberOfGapCharacters, discovery_profile.MinimumNumberOfGapCharacters);
            config.SaveChangedSetting("Name", _defaultDiscoveryProfile.Name, discovery_profile.Name);
            config.SaveChangedSetting("NumericRangeValidationMaximum", _defaultDiscoveryProfile.NumericRangeValidationMaximum, discovery_profile.NumericRangeValidationMaximum);
            config.SaveChangedSetting("NumericRangeValidationMinimum", _defaultDiscoveryProfile.NumericRangeValidationMinimum, discovery_profile.NumericRangeValidationMinimum);
            config.SaveChangedSetting("OutputReplaceRegex", (IList<string>)_defaultDiscoveryProfile.OutputReplaceRegex, (IList<string>)discovery_profile.OutputReplaceRegex);
            config.SaveChangedSetting("PartialSearchMatch", _defaultDiscoveryProfile.PartialSearchMatch, discovery_profile.PartialSearchMatch);
            config.SaveChangedSetting("PopulateDiscoverySearchStringsUsingODBC", _defaultDiscoveryProfile.PopulateDiscoverySearchStringsUsingODBC, discovery_profile.PopulateDiscoverySearchStringsUsingODBC);
            config.SaveChangedSetting("PrependToOutput", _defaultDiscoveryProfile.PrependToOutput, discovery_profile.PrependToOutput);
            config.SaveChangedSetting("PreferLargestGrossTotalWithMatchingNetOrTaxTotal", _defaultDiscoveryProfile.PreferLargestGrossTotalWithMatchingNetOrTaxTotal, discovery_profile.PreferLargestGrossTotalWithMatchingNetOrTaxTotal);
            config.SaveChangedSetting("RebuildDiscoveryOdbcLookupList", (int)_defaultDiscoveryProfile.RebuildDiscoveryOdbcLookupList, (int)discovery_profile.RebuildDiscoveryOdbcLookupList);
            config.SaveChangedSetting("RemoveWordsMatching", _defaultDiscoveryProfile.RemoveWordsMatching, discovery_profile.RemoveWordsMatching);
            config.SaveChangedSetting("ResultIncludesFoundSearchTerms", _defaultDiscoveryProfile.ResultIncludesFoundSearchTerms, discovery_profile.ResultIncludesFoundSearchTerms);
            config.SaveChangedSetting("ResultWordsStopAtGap", _defaultDiscoveryProfile.ResultWordsStopAtGap, discovery_profile.ResultWordsStopAtGap);
            config.SaveChangedSetting("RightOperand", (IList<string>)_defaultDiscoveryProfile.RightOperand, (IList<string>)discovery_profile.RightOperand);
            config.SaveChangedSetting("SearchTerms", _defaultDiscoveryProfile.SearchTerms, discovery_profile.SearchTerms);
            config.SaveChangedSetting("SearchType", (int)_defaultDiscoveryProfile.SearchType, (int)discovery_profile.SearchType);
            config.SaveChangedSetting("SimpleSearchStringDelimiters", _defaultDiscoveryProfile.SimpleSearchStringDelimiters, discovery_profile.SimpleSearchStringDelimiters);
            // SkipRegex goes through the multi-line variant, unlike the other regex strings.
            // Deserialise reads it with GetMultiLineSetting, and the two calls have to stay
            // paired.
            config.SaveChangedMultiLineSetting("SkipRegex", _defaultDiscoveryProfile.SkipRegex, discovery_profile.SkipRegex);
            config.SaveChangedSetting("SkipWordsContaining", (IList<string>)_defaultDiscoveryProfile.SkipWordsContaining, (IList<string>)discovery_profile.SkipWordsContaining);
            config.SaveChangedSetting("TargetReturnLineCount", _defaultDiscoveryProfile.TargetReturnLineCount, discovery_profile.TargetReturnLineCount);
            config.SaveChangedSetting("TargetReturnWordCount", _defaultDiscoveryProfile.TargetReturnWordCount, discovery_profile.TargetReturnWordCount);
            config.SaveChangedSetting("TargetWordContains", _defaultDiscoveryProfile.TargetWordContains, discovery_profile.TargetWordContains);
            config.SaveChangedSetting("TargetWordContentContains", _defaultDiscoveryProfile.TargetWordContentContains, discovery_profile.TargetWordContentContains);
            config.SaveChangedSetting("TargetWordDataType", (int)_defaultDiscoveryProfile.TargetWordDataType, (int)discovery_profile.TargetWordDataType);
            config.SaveChangedSetting("TargetWordFindRegex", _defaultDiscoveryProfile.TargetWordFindRegex, discovery_profile.TargetWordFindRegex);
            // The design-time and runtime instance numbers are separate properties with separate
            // keys, so saving one never overwrites the other.
            config.SaveChangedSetting("TargetWordInstanceNumberDesign", _defaultDiscoveryProfile.TargetWordInstanceNumberDesign, discovery_profile.TargetWordInstanceNumberDesign);
            config.SaveChangedSetting("TargetWordInstanceNumberRuntime", _defaultDiscoveryProfile.TargetWordInstanceNumberRuntime, discovery_profile.TargetWordInstanceNumberRuntime);
            config.SaveChangedSetting("WordInstanceSearchSpansPages", _defaultDiscoveryProfile.WordInstanceSearchSpansPages, discovery_profile.WordInstanceSearchSpansPages);
            config.SaveChangedSetting("TargetWordMaximumHeight", _defaultDiscoveryProfile.TargetWordMaximumHeight, discovery_profile.TargetWordMaximumHeight);
            config.SaveChangedSetting("TargetWordMaximumLength", _defaultDiscoveryProfile.TargetWordMaximumLength, discovery_profile.TargetWordMaximumLength);
            config.SaveChangedSetting("TargetWordMinimumHeight", _defaultDiscoveryProfile.TargetWordMinimumHeight, discovery_profile.TargetWordMinimumHeight);
            config.SaveChangedSetting("TargetWordMinimumLength", _defaultDiscoveryProfile.TargetWordMinimumLength, discovery_profile.TargetWordMinimumLength);
            config.SaveChangedSetting("TargetWordSearchDirection", (int)_defaultDiscoveryProfile.TargetWordSearchDirection, (int)discovery_profile.TargetWordSearchDirection);
            config.SaveChangedSetting("TargetWordUseFindRegex", _defaultDiscoveryProfile.TargetWordUseFindRegex, discovery_profile.TargetWordUseFindRegex);
            config.SaveChangedSetting("TargetWordValidationRegex", _defaultDiscoveryProfile.TargetWordValidationRegex, discovery_profile.TargetWordValidationRegex);
            config.SaveChangedSetting("UseDiscoveryOdbcSearchStringsAsRegex", _defaultDiscoveryProfile.UseDiscoveryOdbcSearchStringsAsRegex, discovery_profile.UseDiscoveryOdbcSearchStringsAsRegex);
            config.SaveChangedSetting("UseInputReplaceRegex", _defaultDiscoveryProfile.UseInputReplaceRegex, discovery_profile.UseInputReplaceRegex);
            config.SaveChangedSetting("UseOcrTextForLeftOperand", _defaultDiscoveryProfile.UseOcrTextForLeftOperand, discovery_profile.UseOcrTextForLeftOperand);
            config.SaveChangedSetting("UseOutputReplaceRegex", _defaultDiscoveryProfile.UseOutputReplaceRegex, discovery_profile.UseOutputReplaceRegex);
            config.SaveChangedSetting("UseSearchTermsAsRegex", _defaultDiscoveryProfile.UseSearchTermsAsRegex, discovery_profile.UseSearchTermsAsRegex);
            config.SaveChangedSetting("UseSkipRegex", _defaultDiscoveryProfile.UseSkipRegex, discovery_profile.UseSkipRegex);
            config.SaveChangedSetting("ValidResultsFilter", (int)_defaultDiscoveryProfile.ValidResultsFilter, (int)discovery_profile.ValidResultsFilter);
            config.SaveChangedSetting("WordPositionDataTypeOption", (int)_defaultDiscoveryProfile.WordPositionDataTypeOption, (int)discovery_profile.WordPositionDataTypeOption);
            config.SaveChangedSetting("WordPositionMaxLength", _defaultDiscoveryProfile.WordPositionMaxLength, discovery_profile.WordPositionMaxLength);
            config.SaveChangedSetting("WordPositionMinLength", _defaultDiscoveryProfile.WordPositionMinLength, discovery_profile.WordPositionMinLength);
            config.SaveChangedSetting("WordPositionSearchNumberLimit", _defaultDiscoveryProfile.WordPositionSearchNumberLimit, discovery_profile.WordPositionSearchNumberLimit);
            // Last key written. Any property added to DiscoveryProfileConfiguration needs a line
            // here and a matching line in Deserialise, or it will not survive a save and load.
            config.SaveChangedSetting("WordPositionYOption", _defaultDiscoveryProfile.WordPositionYOption, discovery_profile.WordPositionYOption);
        }

        /// <summary>
        /// Fills the caller's profile in place and returns nothing. Every property Serialise writes
        /// is assigned here from the key of the same name, and a missing key yields the value from
        /// _defaultDiscoveryProfile. For example, a stored file without "Enabled" leaves Enabled
        /// equal to a new profile's Enabled, whatever the passed profile held before.
        /// </summary>
        public void Deserialise(IJsonModelReaderWriter config, DiscoveryProfileConfiguration discovery_profile)
        {
            discovery_profile.Uid = config.GetSetting("Uid", _defaultDiscoveryProfile.Uid);
            discovery_profile.CreatedBy = config.GetSetting("CreatedBy", _defaultDiscoveryProfile.CreatedBy);
            discovery_profile.CreatedAt = config.GetSetting("CreatedAt", _defaultDiscoveryProfile.CreatedAt);
            // Reads ModifiedBy into LastModifiedBy, matching the key Serialise writes.
            discovery_profile.LastModifiedBy = config.GetSetting("ModifiedBy", _defaultDiscoveryProfile.LastModifiedBy);
            discovery_profile.LastModifiedAt = config.GetSetting("ModifiedAt", _defaultDiscoveryProfile.LastModifiedAt);
            // The stored int is cast back to the enum without range checking. A C# enum cast
            // accepts any int, so an unknown stored number becomes an unnamed DiscoveryActionTypes
            // value rather than an error. The same holds for each enum cast below.
            discovery_profile.ActionType = (DiscoveryActionTypes)config.GetSetting("ActionType", (int)_defaultDiscoveryProfile.ActionType);
            discovery_profile.AppendToOutput = config.GetSetting("AppendToOutput", _defaultDiscoveryProfile.AppendToOutput);
            discovery_profile.BusinessNumberValidationType = (BusinessNumberValidationTypes)config.GetSetting("BusinessNumberValidationType", (int)_defaultDiscoveryProfile.BusinessNumberValidationType);
            discovery_profile.ComparisonType = (DiscoveryComparisonsTypes)config.GetSetting("ComparisonType", (int)_defaultDiscoveryProfile.ComparisonType);
            // Reads the nested custom search area through the same serialiser used to write it.
            // The default profile's CustomSearchArea is passed as the fallback.
            discovery_profile.CustomSearchArea = config.GetSetting("DiscoveryCustomSearchArea", _defaultDiscoveryProfile.CustomSearchArea, _customSearchAreaSerialiser);
            discovery_profile.DiscoveryDateFrom = config.GetSetting("DiscoveryDateFrom", _defaultDiscoveryProfile.DiscoveryDateFrom);
            discovery_profile.DiscoveryDateTo = config.GetSetting("DiscoveryDateTo", _defaultDiscoveryProfile.DiscoveryDateTo);
            discovery_profile.DiscoveryInvoiceItemTaxRatePercentage = config.GetSetting("DiscoveryInvoiceItemTaxRatePercentage", _defaultDiscoveryProfile.DiscoveryInvoiceItemTaxRatePercentage);
            discovery_profile.DiscoveryInvoiceItemType = (InvoiceItemTypes)config.GetSetting("DiscoveryInvoiceItemType", (int)_defaultDiscoveryProfile.DiscoveryInvoiceItemType);
            // Loads the lookup data source from the LookupDataSourceConnectionSettings key. For
            // builds before 4043, UpgradeSettings replaces whatever lands here with an object
            // built from the old flat ODBC keys.
            discovery_profile.LookupDataSource = config.GetSetting("LookupDataSourceConnectionSettings", _defaultDiscoveryProfile.LookupDataSource, _dataSourceConnectionSettingsSerialiser);
            discovery_profile.DiscoveryOdbcSQLStatement = config.GetSetting("DiscoveryOdbcSQLStatement", _defaultDiscoveryProfile.DiscoveryOdbcSQLStatement);
            discovery_profile.DiscoverySearchArea = (DiscoveryAreas)config.GetSetting("DiscoverySearchArea", (int)_defaultDiscoveryProfile.DiscoverySearchArea);
            discovery_profile.DiscoverySubstituteOdbcMatchWithColumn = config.GetSetting("DiscoverySubstituteOdbcMatchWithColumn", _defaultDiscoveryProfile.DiscoverySubstituteOdbcMatchWithColumn);
            discovery_profile.Enabled = config.GetSetting("Enabled", _defaultDiscoveryProfile.Enabled);
            discovery_profile.FoundNearField = config.GetSetting("FoundNearField", _defaultDiscoveryProfile.FoundNearField);
            // The fallback is cast to IList<string> so the list overload is chosen, mirroring the
            // cast used when the list was saved.
            discovery_profile.InputReplaceRegex = config.GetSetting("InputReplaceRegex", (IList<string>)_defaultDiscoveryProfile.InputReplaceRegex);
            discovery_profile.LeftOperand = config.GetSetting("LeftOperand", _defaultDiscoveryProfile.LeftOperand);
            discovery_profile.LocateWordsFromBottom = config.GetSetting("LocateWordsFromBottom", _defaultDiscoveryProfile.LocateWordsFromBottom);
            discovery_profile.MinimumNumberOfGapCharacters = config.GetSetting("MinimumNumberOfGapCharacters", _defaultDiscoveryProfile.MinimumNumberOfGapCharacters);
            discovery_profile.Name = config.GetSetting("Name", _defaultDiscoveryProfile.Name);
            discovery_profile.NumericRangeValidationMaximum = config.GetSetting("NumericRangeValidationMaximum", _defaultDiscoveryProfile.NumericRangeValidationMaximum);
            discovery_profile.NumericRangeValidationMinimum = config.GetSetting("NumericRangeValidationMinimum", _defaultDiscoveryProfile.NumericRangeValidationMinimum);
            discovery_profile.OutputReplaceRegex = config.GetSetting("OutputReplaceRegex", (IList<string>)_defaultDiscoveryProfile.OutputReplaceRegex);
            discovery_profile.PartialSearchMatch = config.GetSetting("PartialSearchMatch", _defaultDiscoveryProfile.PartialSearchMatch);
            discovery_profile.PopulateDiscoverySearchStringsUsingODBC = config.GetSetting("PopulateDiscoverySearchStringsUsingODBC", _defaultDiscoveryProfile.PopulateDiscoverySearchStringsUsingODBC);
            discovery_profile.PrependToOutput = config.GetSetting("PrependToOutput", _defaultDiscoveryProfile.PrependToOutput);
            discovery_profile.PreferLargestGrossTotalWithMatchingNetOrTaxTotal = config.GetSetting("PreferLargestGrossTotalWithMatchingNetOrTaxTotal", _defaultDiscoveryProfile.PreferLargestGrossTotalWithMatchingNetOrTaxTotal);
            discovery_profile.RebuildDiscoveryOdbcLookupList = (OdbcLookupTypes)config.GetSetting("RebuildDiscoveryOdbcLookupList", (int)_defaultDiscoveryProfile.RebuildDiscoveryOdbcLookupList);
            discovery_profile.RemoveWordsMatching = config.GetSetting("RemoveWordsMatching", _defaultDiscoveryProfile.RemoveWordsMatching);
            discovery_profile.ResultIncludesFoundSearchTerms = config.GetSetting("ResultIncludesFoundSearchTerms", _defaultDiscoveryProfile.ResultIncludesFoundSearchTerms);
            discovery_profile.ResultWordsStopAtGap = config.GetSetting("ResultWordsStopAtGap", _defaultDiscoveryProfile.ResultWordsStopAtGap);
            discovery_profile.RightOperand = config.GetSetting("RightOperand", (IList<string>)_defaultDiscoveryProfile.RightOperand);
            discovery_profile.SearchTerms = config.GetSetting("SearchTerms", _defaultDiscoveryProfile.SearchTerms);
            discovery_profile.SearchType = (DiscoverySearchTypes)config.GetSetting("SearchType", (int)_defaultDiscoveryProfile.SearchType);
            discovery_profile.SimpleSearchStringDelimiters = config.GetSetting("SimpleSearchStringDelimiters", _defaultDiscoveryProfile.SimpleSearchStringDelimiters);
            // Must stay on GetMultiLineSetting to match SaveChangedMultiLineSetting in Serialise.
            discovery_profile.SkipRegex = config.GetMultiLineSetting("SkipRegex", _defaultDiscoveryProfile.SkipRegex);
            // Reads the current list key. Profiles older than build 4028 have no value here;
            // UpgradeSettings rebuilds the list from the older string key instead.
            discovery_profile.SkipWordsContaining = config.GetSetting("SkipWordsContaining", (IList<string>)_defaultDiscoveryProfile.SkipWordsContaining);
            discovery_profile.TargetReturnLineCount = config.GetSetting("TargetReturnLineCount", _defaultDiscoveryProfile.TargetReturnLineCount);
            discovery_profile.TargetReturnWordCount = config.GetSetting("TargetReturnWordCount", _defaultDiscoveryProfile.TargetReturnWordCount);
            discovery_profile.TargetWordContains = config.GetSetting("TargetWordContains", _defaultDiscoveryProfile.TargetWordContains);
            discovery_profile.TargetWordContentContains = config.GetSetting("TargetWordContentContains", _defaultDiscoveryProfile.TargetWordContentContains);
            discovery_profile.TargetWordDataType = (TargetWordDataTypes)config.GetSetting("TargetWordDataType", (int)_defaultDiscoveryProfile.TargetWordDataType);
            discovery_profile.TargetWordFindRegex = config.GetSetting("TargetWordFindRegex", _defaultDiscoveryProfile.TargetWordFindRegex);
            discovery_profile.TargetWordInstanceNumberDesign = config.GetSetting("TargetWordInstanceNumberDesign", _defaultDiscoveryProfile.TargetWordInstanceNumberDesign);
            discovery_profile.TargetWordInstanceNumberRuntime = config.GetSetting("TargetWordInstanceNumberRuntime", _defaultDiscoveryProfile.TargetWordInstanceNumberRuntime);
            discovery_profile.WordInstanceSearchSpansPages = config.GetSetting("WordInstanceSearchSpansPages", _defaultDiscoveryProfile.WordInstanceSearchSpansPages);
            discovery_profile.TargetWordMaximumHeight = config.GetSetting("TargetWordMaximumHeight", _defaultDiscoveryProfile.TargetWordMaximumHeight);
            discovery_profile.TargetWordMaximumLength = config.GetSetting("TargetWordMaximumLength", _defaultDiscoveryProfile.TargetWordMaximumLength);
            discovery_profile.TargetWordMinimumHeight = config.GetSetting("TargetWordMinimumHeight", _defaultDiscoveryProfile.TargetWordMinimumHeight);
            discovery_profile.TargetWordMinimumLength = config.GetSetting("TargetWordMinimumLength", _defaultDiscoveryProfile.TargetWordMinimumLength);
            discovery_profile.TargetWordSearchDirection = (TargetWordSearchDirections)config.GetSetting("TargetWordSearchDirection", (int)_defaultDiscoveryProfile.TargetWordSearchDirection);
            discovery_profile.TargetWordUseFindRegex = config.GetSetting("TargetWordUseFindRegex", _defaultDiscoveryProfile.TargetWordUseFindRegex);
            discovery_profile.TargetWordValidationRegex = config.GetSetting("TargetWordValidationRegex", _defaultDiscoveryProfile.TargetWordValidationRegex);
            discovery_profile.UseDiscoveryOdbcSearchStringsAsRegex = config.GetSetting("UseDiscoveryOdbcSearchStringsAsRegex", _defaultDiscoveryProfile.UseDiscoveryOdbcSearchStringsAsRegex);
            discovery_profile.UseInputReplaceRegex = config.GetSetting("UseInputReplaceRegex", _defaultDiscoveryProfile.UseInputReplaceRegex);
            discovery_profile.UseOcrTextForLeftOperand = config.GetSetting("UseOcrTextForLeftOperand", _defaultDiscoveryProfile.UseOcrTextForLeftOperand);
            discovery_profile.UseOutputReplaceRegex = config.GetSetting("UseOutputReplaceRegex", _defaultDiscoveryProfile.UseOutputReplaceRegex);
            discovery_profile.UseSearchTermsAsRegex = config.GetSetting("UseSearchTermsAsRegex", _defaultDiscoveryProfile.UseSearchTermsAsRegex);
            discovery_profile.UseSkipRegex = config.GetSetting("UseSkipRegex", _defaultDiscoveryProfile.UseSkipRegex);
            discovery_profile.ValidResultsFilter = (DiscoveryResultFilters)config.GetSetting("ValidResultsFilter", (int)_defaultDiscoveryProfile.ValidResultsFilter);
            discovery_profile.WordPositionDataTypeOption = (TargetDataTypes)config.GetSetting("WordPositionDataTypeOption", (int)_defaultDiscoveryProfile.WordPositionDataTypeOption);
            discovery_profile.WordPositionMaxLength = config.GetSetting("WordPositionMaxLength", _defaultDiscoveryProfile.WordPositionMaxLength);
            discovery_profile.WordPositionMinLength = config.GetSetting("WordPositionMinLength", _defaultDiscoveryProfile.WordPositionMinLength);
            discovery_profile.WordPositionSearchNumberLimit = config.GetSetting("WordPositionSearchNumberLimit", _defaultDiscoveryProfile.WordPositionSearchNumberLimit);
            // Last key read, matching the last key Serialise writes.
            discovery_profile.WordPositionYOption = config.GetSetting("WordPositionYOption", _defaultDiscoveryProfile.WordPositionYOption);
        }

        /// <summary>
        /// build_version is compared against fixed thresholds, and each block runs only when the
        /// stored build is below its upper bound. The three conditions are independent ifs, so a
        /// profile from build 3500 runs all three in order: splitting the old skip list, re-saving
        /// the password encrypted, and building the lookup source. That order matters, because the
        /// third block reads the password with GetEncryptedSetting after the second block has
        /// written it encrypted. For build 3200 the second block is skipped (3200 is below 3300),
        /// so the third block reads whatever encrypted value is already stored, or an empty string.
        /// </summary>
        public void UpgradeSettings(int build_version, IJsonModelReaderWriter config, DiscoveryProfileConfiguration discovery_profile)
        {
            // Before build 4028 the list was one comma-separated string under a different key.
            // Split does not trim, so "a, b" becomes "a" and " b". An empty stored string becomes
            // an empty list, because empty entries are dropped. The fallback to a new list only
            // applies when GetSetting returns null, because Split never returns null.
            if (build_version < 4028)
                discovery_profile.SkipWordsContaining = config.GetSetting("SkipWordsContainingStrings", string.Empty)?.Split(',', System.StringSplitOptions.RemoveEmptyEntries)?.ToList() ?? new List<string>();

            // Lower bound inclusive, upper bound exclusive. Build 3300 and build 4033 run this
            // block, while builds 3299 and 4034 do not.
            if (build_version >= 3300 && build_version < 4034)
            {
                // Reads the password as a plain setting under the same key that is then rewritten
                // encrypted, with an empty string when the key is absent.
                string password = config.GetSetting("DiscoveryOdbcPassword", string.Empty);
                // Writes the value back through the encrypted variant with an empty string as the
                // default. After this, the value under "DiscoveryOdbcPassword" is read with
                // GetEncryptedSetting, as the block below does.
                config.SaveChangedEncryptedSetting("DiscoveryOdbcPassword", string.Empty, password);
            }

            // Before build 4043 the lookup source was described by flat keys on the profile. This
            // block builds a DataSourceConnectionSettings from those keys and does not look at any
            // value Deserialise may have loaded for LookupDataSourceConnectionSettings.
            if (build_version < 4043)
            {
                // Starts from a new object, so any connector id, action id or connection entry
                // previously on the profile is dropped. The entry assignments below cast
                // ConnectionSettings to Dictionary<string, string>, which works only if a new
                // DataSourceConnectionSettings exposes that concrete type. The indexer then adds
                // or overwrites the DataSourceName, UserId and Password entries.
                discovery_profile.LookupDataSource = new DataSourceConnectionSettings();
                // A stored DiscoveryOdbcViaLookup of true selects "CsvLookups". False or a missing
                // key, whose default is false, selects "Odbc".
                discovery_profile.LookupDataSource.ConnectorId = config.GetSetting("DiscoveryOdbcViaLookup", false) ? "CsvLookups" : "Odbc";
                // Both connector choices receive the same action id. Only the connector and the
                // connection entries vary with the old settings.
                discovery_profile.LookupDataSource.ConnectorActionId = "QueryRows";
                ((Dictionary<string, string>)discovery_profile.LookupDataSource.ConnectionSettings)["DataSourceName"] = config.GetSetting("DiscoveryOdbcDSN", string.Empty);
                ((Dictionary<string, string>)discovery_profile.LookupDataSource.ConnectionSettings)["UserId"] = config.GetSetting("DiscoveryOdbcUserid", string.Empty);
                ((Dictionary<string, string>)discovery_profile.LookupDataSource.ConnectionSettings)["Password"] = config.GetEncryptedSetting("DiscoveryOdbcPassword", string.Empty);
            }
        }
    }
}
