/*
 * Holds one search condition in a three-item Tuple, and Field, Comparison and Value read items 0,
 * 1 and 2 through the ITuple indexer. The indexer also lets positional patterns such as is (var f,
 * var op, var v) take it apart.
 */
using System;
using System.Runtime.CompilerServices;

namespace PriraTor.Connectors.Microsoft.OneDrive.Common.Search
{
    public class SearchStatement : SearchObject, ITuple
    {
        private Tuple<string, SearchOperatorTypes, string> _internal;

        public string Field => (string)this[0];

        public SearchOperatorTypes Comparison => (SearchOperatorTypes)this[1];

        public string Value => (string)this[2];

        public SearchStatement(string field, SearchOperatorTypes comparison, string value)
        {
            _internal = Tuple.Create(field, comparison, value);
        }

        public object this[int index] => ((ITuple)_internal)[index];

        public int Length => ((ITuple)_internal).Length;
    }
}
