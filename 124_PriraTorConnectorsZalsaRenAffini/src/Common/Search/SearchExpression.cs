// Missing from the shipped part: the search-expression classes 124's Common/Search files use, as 137's OneDrive copy holds them.
using System.Collections;
using System.Collections.Generic;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Common.Search
{
    /// <summary>
    /// An ordered list of child search objects; enumerating before _internal is set throws.
    /// </summary>
    public abstract class SearchExpression<T> : SearchObject, IEnumerable<T>
        where T : SearchObject
    {
        protected T[]? _internal;

        public IEnumerator<T> GetEnumerator()
        {
            return ((IEnumerable<T>)_internal).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _internal.GetEnumerator();
        }
    }

    /// <summary>
    /// Non-generic base so And and Or expressions can nest any search object.
    /// </summary>
    public abstract class SearchExpression : SearchExpression<SearchObject>
    {

    }
}
