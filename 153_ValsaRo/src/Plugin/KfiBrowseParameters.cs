/*
 * Holds the settings for one search-and-browse lookup over results of type T: primary and fallback
 * search terms with their result types, the search delegate, fallback and existing-value actions,
 * list display, display and hidden value formats, and search form labels. The constructor sets all
 * thirteen properties, and ten of them have private setters, so they cannot change afterwards.
 */
using System.Windows.Forms;
using ValsaRo.Library;
using ValsaRo.Library.Enums;
using PriraTor.Interfaces;

namespace ValsaRo.Plugin
{
    public class KfiBrowseParameters<T>
    {
        public string PrimarySearchTerm { get; private set; }
        public string FallbackSearchTerm { get; private set; }
        public SearchDelegate<T> SearchMethod { get; private set; }
        public SearchResultType PrimarySearchResultType { get; private set; }
        public SearchResultType FallbackSearchResultType { get; private set; }
        public SearchFallbackAction SearchFallbackAction { get; private set; }
        public ExistingValueAction ExistingValueAction { get; private set; }
        public bool DisplayAsList { get; private set; }
        public string DisplayValueFormat { get; private set; }
        public string HiddenValueFormat { get; private set; }
        /// <summary>
        /// Unlike the ten properties above, these three have public setters, so callers may retitle
        /// or rename the search form or change its starting text after construction.
        /// </summary>
        public string SearchFormTitle { get; set; }
        public string SearchFormName { get; set; }
        public string DefaultSearchText { get; set; }

        /// <summary>
        /// Stores each argument as given with no checks, so null terms, formats or a null delegate
        /// pass straight through.
        /// </summary>
        public KfiBrowseParameters(
            string primary_search_term,
            string fallback_search_term,
            SearchDelegate<T> search_method,
            SearchResultType primary_search_result_type,
            SearchResultType fallback_search_result_type,
            SearchFallbackAction search_fallback_action,
            ExistingValueAction existing_value_action,
            bool display_as_list,
            string display_value_format,
            string hidden_value_format,
            string search_form_title,
            string search_form_name,
            string default_search_text)
        {
            PrimarySearchTerm = primary_search_term;
            FallbackSearchTerm = fallback_search_term;
            DefaultSearchText = default_search_text;
            SearchMethod = search_method;
            PrimarySearchResultType = primary_search_result_type;
            FallbackSearchResultType = fallback_search_result_type;
            SearchFallbackAction = search_fallback_action;
            ExistingValueAction = existing_value_action;
            DisplayAsList = display_as_list;
            DisplayValueFormat = display_value_format;
            HiddenValueFormat = hidden_value_format;
            SearchFormTitle = search_form_title;
            SearchFormName = search_form_name;
        }
    }
}
