/*
 * Collects $skip, $top, $orderby and a nested filter builder into one OData query string. Each
 * option setter overwrites its previous value. Text joins only the non-empty parts with "&".
 */
using System;
using System.Linq;

namespace PriraTor.Connectors.MyobAccountRight.OData;

internal class ODataQueryBuilder
{
  internal ODataQueryBuilder()
  {
    _filterBuilder = new ODataFilterBuilder();
  }

  internal void Skip(int count)
  {
     // Zero is accepted; only a negative count throws.
     if (count < 0)
     {
        throw new Exception("$skip query option requires a positive integer");
     }

     _skipExpression = $"$skip={count}";
  }

  internal void Top(int count)
  {
     if (count < 0)
     {
        throw new Exception("$top query option requires a positive integer");
     }

     _topExpression = $"$top={count}";
  }

  internal void OrderBy(string property, bool ascending)
  {
     string ordering = ascending ? "asc" : "desc";
     // For ("Name", false) this stores $orderby=Name desc.
     OrderBy(property + " " + ordering);
  }

  internal void OrderBy(string raw_expression)
  {
    _orderbyExpression = $"$orderby={raw_expression}";
  }
  internal ODataFilterBuilder Filter => _filterBuilder;

  internal string Text
  {
    get
    {
      var values = new[] { _skipExpression, _topExpression, _orderbyExpression, _filterBuilder.Text };
      // Parts keep the fixed order skip, top, orderby, filter. Skip(10) plus Top(5) with an empty
      // filter gives "$skip=10&$top=5".
      return string.Join("&", from s in values where !string.IsNullOrEmpty(s) select s);
    }
  }

  // Internal Data members...
  private readonly ODataFilterBuilder _filterBuilder;
  private string _skipExpression = "";
  private string _topExpression = "";
  private string _orderbyExpression = "";
}
