/*
 * Combines child filters, which can themselves be groups, into one KQL expression joined by AND or
 * OR. A new group starts empty and uses AND.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.SharePointOnline.Client.Search
{
    public class GroupSearchFilter : ISearchFilter
    {
        public GroupSearchFilter()
        {
            Items = new List<ISearchFilter>();
            Operator = LogicalOperators.And;
        }

        public IList<ISearchFilter> Items { get; }

        public LogicalOperators Operator { get; set; }

        public string ToKqlQuery()
        {
            // An empty group has no KQL to render, so it is rejected instead of yielding an empty
            // string.
            if (Items.Count == 0)
                throw new ArgumentException("Group filter has not items");

            // A single item is returned bare, with no parentheses, whatever Operator is set to.
            if (Items.Count == 1)
                return Items.First().ToKqlQuery();

            switch (Operator)
            {
                case LogicalOperators.And:
                    // Each item is wrapped in parentheses, so a nested group keeps its own grouping.
                    return string.Join(" AND ", Items.Select(item => "(" + item.ToKqlQuery() + ")"));
                case LogicalOperators.Or:
                    // Two field filters give, for example, title:"A" OR filename:"b".
                    return string.Join(" OR ", Items.Select(item => item.ToKqlQuery()));
                default:
                    throw new ArgumentException("Operator type is not supported");
            }
        }
    }
}
