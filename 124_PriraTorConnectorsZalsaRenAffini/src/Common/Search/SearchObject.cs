// Missing from the shipped part: the search-expression classes 124's Common/Search files use, as 137's OneDrive copy holds them, with the evaluation of 206's copy.
using System;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Common.Search;

public abstract class SearchObject
{
    /// <summary>
    /// Defaults to rejecting every record until a subclass supplies a real test.
    /// </summary>
    public Func<object, bool> Evaluator { get; set; } = _ => false;
}
