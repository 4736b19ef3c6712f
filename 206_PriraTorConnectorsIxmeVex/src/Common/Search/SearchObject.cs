/*
 * Base for search tree nodes; by default every item is rejected.
 */
using System;

namespace PriraTor.Connectors.IxmeVex.Common.Search;

public abstract class SearchObject
{
    public Func<object, bool> Evaluator { get; set; } = _ => false;
}
