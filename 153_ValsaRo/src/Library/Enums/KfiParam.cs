/*
 * Keys for the settings that shape a KFI field's browse. BrowseMode picks what pressing F3 does,
 * and ValidationMode applies when that mode is validation. The primary search term runs first;
 * when it returns no results, SearchFallbackAction decides what happens next, and the fallback
 * term may then run. ExistingValueAction covers a field that already holds a value. The two value
 * formats build, from the selected object's properties, the text written to the field and the text
 * written to its hidden partner field.
 */
namespace ValsaRo.Library.Enums
{
    public enum KfiParam
    {
        [FieldLabel("BrowseMode", "Browse Mode", "Select the Browse Mode option to use when this KFI Field's Browse button (F3) is pressed.")]
        BrowseMode,
        [FieldLabel("ValidationMode", "Validation Mode", "Select the Validation Mode option to use when the Browse Mode is set to Validation")]
        ValidationMode,
        [FieldLabel("PrimarySearchTerm", "Primary Search Term", "The Primary search term to use. Eg; {ABN=<<F1>>}{Reference=<<F2>>}")]
        PrimarySearchTerm,
        [FieldLabel("FallbackSearchTerm", "Fallback Search Term", "The Fallback search term to use when Primary search returns 0 results. Eg; {ABN=<<F1>>}{Reference=<<F2>>}")]
        FallbackSearchTerm,
        /// <summary>
        /// The primary and fallback queries each have their own result type setting, so the two
        /// searches can return results in different ways.
        /// </summary>
        [FieldLabel("PrimarySearchResultType", "Primary Search Result Type", "Select return type for search results")]
        PrimarySeachResultType,
        [FieldLabel("FallbackSearchResultType", "Fallback Search Result Type", "Select return type for search results when using the Fallback query")]
        FallbackSeachResultType,
        [FieldLabel("SearchFallbackAction", "Search Fallback Action", "The action to take when the primary search returns 0 results")]
        SearchFallbackAction,
        [FieldLabel("ExistingValueAction", "Existing Value Action", "Action to perform when field already has a value")]
        ExistingValueAction,
        [FieldLabel("DisplayAsList", "Display Results as List", "If checked, displays search results as a list instead of using the search window")]
        DisplayAsList,
        [FieldLabel("DisplayValueFormat", "Display Value Format", "Specify the properties and formatting to return from the selected object to the KFI field. Use curly braces '{ }' to encapsulate the property name. Anything not contained in curly braces will be returned as-is. Eg, '{Name}||{ABN}' would be returned as 'MyName||12345678911'")]
        DisplayValueFormat,
        [FieldLabel("HiddenValueFormat", "Hidden Value Format", "Specify the properties and formatting to return from the selected object to the hidden partner field. Use curly braces '{ }' to encapsulate the property name. Anything not contained in curly braces will be returned as-is. Eg, '{Name}||{ABN}' would be returned as 'MyName||12345678911'")]
        HiddenValueFormat,
        [FieldLabel("DefaultSearchFormText", "Default Search Form Text", "Default value to populate into search text box. Can be a field value placeholder, Eg '<<F1>>'")]
        DefaultSearchFormText
    }
}
