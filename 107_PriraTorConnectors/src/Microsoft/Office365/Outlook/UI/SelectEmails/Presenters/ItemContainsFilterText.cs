/*
 * Matches grid rows against the text of a shared Filter, ignoring case. IsMatch accepts only
 * message row view models and passes when the row's subject contains the filter's current term.
 */
using System;
using PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.Common;
using PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.ViewModels;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.Presenters
{
    public class ItemContainsFilterText
    {
        private readonly Filter _filter;

        public ItemContainsFilterText(Filter filter)
        {
            _filter = filter;
        }

        public bool IsMatch(object item)
        {
            return item is MessageGridItemViewModel message && MessageSubjectContainsTerm(message);
        }

        private bool MessageSubjectContainsTerm(MessageGridItemViewModel message)
        {
            // The search uses the current culture. An empty term is found at index 0, so it
            // matches every row whose subject is non-empty.
            return !string.IsNullOrEmpty(message.Subject) &&
                message.Subject.IndexOf(_filter.FilterTerm, StringComparison.CurrentCultureIgnoreCase) > -1;
        }
    }
}
