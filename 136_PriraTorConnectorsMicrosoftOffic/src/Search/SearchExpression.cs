/*
 * Base for and/or expressions: a SearchObject holding child objects in an array that subclasses
 * set, enumerated in order. The non-generic form fixes the children to SearchObject.
 */
using System.Collections;
using System.Collections.Generic;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.Search
{
    public abstract class SearchExpression<T> : SearchObject, IEnumerable<T> where T : SearchObject
    {
        protected T[] _internal;

        public IEnumerator<T> GetEnumerator()
        {
            return ((IEnumerable<T>)_internal).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _internal.GetEnumerator();
        }
    }

    public abstract class SearchExpression : SearchExpression<SearchObject>
    {
    }
}
