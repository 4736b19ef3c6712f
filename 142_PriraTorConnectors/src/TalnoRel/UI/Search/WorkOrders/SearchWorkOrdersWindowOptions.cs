/*
 * Sets up the work order search window with its title, Description as the default search field
 * using the like operator, and the columns the results grid shows. A non-empty display_fields list
 * picks the columns from the display field mappings, and null or an empty list falls back to seven
 * fixed columns running from Label to End.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.TalnoRel.Api.Models.Fields;
using PriraTor.Integrations.UI.Wpf.SearchWindow;

namespace PriraTor.Connectors.TalnoRel.UI.Search.WorkOrders
{
    public record SearchWorkOrdersWindowOptions : SearchWindowOptions
    {     
        /// <summary>
        /// Static, so one set of mappings is built once and shared by every instance.
        /// </summary>
        private static readonly SearchWorkOrdersDisplayFields _displayFields = new SearchWorkOrdersDisplayFields();

        /// <summary>
        /// Marks the constructor as one that sets all required members, so callers need no object
        /// initializer.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SetsRequiredMembers]

        public SearchWorkOrdersWindowOptions(IReadOnlyList<WorkOrderFields> display_fields = null)
        {      
            WindowTitle = "Search for Work Orders";
            // The default search field is the Description member path, so it must stay among the
            // searchable fields the search service offers.
            DefaultSearchFieldId = _displayFields.Description.MemberPath;
            DefaultSearchOperatorId = SearchOperators.LikeOperator.Id;            
            
            // Comparing with true treats a null list and an empty list alike, and both take the
            // default branch.
            if (display_fields?.Any() == true)
            {
                // Columns follow the enumeration order of the Fields dictionary, not the order the
                // caller gave, and duplicates in display_fields yield a single column each.
                DisplayColumns = _displayFields.Fields
                    .Where(x => display_fields.Contains(x.Key))
                    .Select(x => x.Value.MakeColumnName()).ToList();
            }
            else
            {
                DisplayColumns = new[]
                {
                    _displayFields.Label.MakeColumnName(),
                    _displayFields.Description.MakeColumnName(),
                    _displayFields.WorkOrderStatus.MakeColumnName(),
                    _displayFields.WorkOrderType.MakeColumnName(),
                    _displayFields.RemainingValue.MakeColumnName(),
                    _displayFields.Start.MakeColumnName(),
                    _displayFields.End.MakeColumnName(),                    
                };
            }
        }        
    }   
}
