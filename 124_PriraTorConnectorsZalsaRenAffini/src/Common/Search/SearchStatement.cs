/*
 * Stores one field, operator and value triple in an immutable tuple, exposes it through ITuple
 * indexing with three items, and sets Evaluator to run the static Evaluate method against this
 * statement for whatever item it is given.
 */
using System;
using System.Runtime.CompilerServices;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Common.Search;

public partial class SearchStatement : SearchObject, ITuple
{
    private readonly Tuple<string, SearchOperatorTypes, string> _internal;

    public string Field => (string)this[0];

    public SearchOperatorTypes Comparison => (SearchOperatorTypes)this[1];

    public string Value => (string)this[2];

    public object this[int index] => ((ITuple)_internal)[index];

    public int Length => ((ITuple)_internal).Length;

    public SearchStatement(string field, SearchOperatorTypes comparison, string value)
    {
        _internal = new Tuple<string, SearchOperatorTypes, string>(field, comparison, value);
        Evaluator = x => SearchStatement.Evaluate(this, x);
    }
}
