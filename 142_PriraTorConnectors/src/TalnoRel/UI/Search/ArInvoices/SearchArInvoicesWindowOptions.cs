/*
 * Sets up the invoice search window. It fixes the title, makes the invoiced date the default
 * search field with the like operator, and picks which columns to show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.TalnoRel.Api.Models.Fields;
using PriraTor.Connectors.TalnoRel.Api.Models.Responses;
using PriraTor.Integrations.UI.Wpf.SearchWindow;

namespace PriraTor.Connectors.TalnoRel.UI.Search.ArInvoices;

public record SearchArInvoicesWindowOptions : SearchWindowOptions
{
    [System.Diagnostics.CodeAnalysis.SetsRequiredMembers]
    public SearchArInvoicesWindowOptions(IReadOnlyList<ArInvoiceFields>? display_fields = null)
    {
        WindowTitle = "Search for Ar Invoices";
        DefaultSearchFieldId = _displayFields.InvoicedDate.MemberPath;
        DefaultSearchOperatorId = SearchOperators.LikeOperator.Id;
        // A null or empty list falls through to the fixed default of five columns.
        if (display_fields is not null && display_fields.Any())
        {
            // Columns follow the enumeration order of Fields, not the order given by the caller.
            // Duplicates in display_fields add no extra columns. Values with no entry in Fields
            // are dropped silently.
            DisplayColumns = _displayFields.Fields.Where(x=>display_fields.Contains(x.Key)).Select(x => x.Value.MakeColumnName()).ToList();
            return;
        }
        DisplayColumns =
        [
            _displayFields.AccountNumber.MakeColumnName(),
            _displayFields.InvoiceNumber.MakeColumnName(),
            _displayFields.CreatedAt.MakeColumnName(),
            _displayFields.InvoicedDate.MakeColumnName(),
            _displayFields.Total.MakeColumnName()
        ];
    }

    /// <summary>
    /// A static instance shared by every options object. Fields still builds a new dictionary on
    /// each read.
    /// </summary>
    private static readonly SearchArInvoicesDisplayFields _displayFields = new();
}
