/*
 * Base for composite search nodes. Children sit in the _internal array, which subclass
 * constructors fill, and enumeration yields them in order; the non-generic form fixes children to
 * SearchObject.
 */
using System.Collections;
using System.Collections.Generic;

namespace PriraTor.Connectors.NetDocuments.Common.Search
{
    public abstract class SearchExpression<T> : SearchObject, IEnumerable<T>
        where T : SearchObject
    {
        protected T[] _internal;


        public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)_internal).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => _internal.GetEnumerator();
    }

    public abstract class SearchExpression : SearchExpression<SearchObject>
    {
    }
}
