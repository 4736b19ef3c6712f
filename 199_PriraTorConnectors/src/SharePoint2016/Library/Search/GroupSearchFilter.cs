/*
 * Combines child filters into one CAML tree, nesting And or Or elements pairwise so each one holds
 * exactly two children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace PriraTor.Connectors.SharePoint2016.Library.Search;

public class GroupSearchFilter : ISearchFilter {
  public GroupSearchFilter() {
    Items = new List<ISearchFilter>();
    Operator = LogicalOperators.And;
  }

  public IList<ISearchFilter> Items { get; }
  public LogicalOperators Operator { get; set; }

  public XElement ToCamlQuery() {
    // An empty group throws, and a single child is returned unwrapped.
    if (Items.Count == 0) {
      throw new ArgumentException("Group filter has not items");
    } else if (Items.Count == 1) {
      return Items.First().ToCamlQuery();
    } else {
      switch (Operator) {
        case LogicalOperators.And:
          // Aggregate folds from the left, so A, B, C become And(And(A,B),C).
          return Items.Select(item => item.ToCamlQuery()).Aggregate((left, right) => new XElement("And", left, right));
        case LogicalOperators.Or:
          return Items.Select(item => item.ToCamlQuery()).Aggregate((left, right) => new XElement("Or", left, right));
        default:
          throw new ArgumentException("Operator type is not supported");
      }
    }
  }
}
