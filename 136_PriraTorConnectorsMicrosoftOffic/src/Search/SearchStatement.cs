/*
 * Immutable field, operator and value triple for one comparison. It is stored in a Tuple and
 * exposed both through named properties and through the ITuple indexer and Length, so it can also
 * be read by position.
 */
using System;
using System.Runtime.CompilerServices;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.Search
{
    public class SearchStatement : SearchObject, ITuple
    {
        private Tuple<string, SearchOperatorTypes, string> _internal;

        /// <summary>
        /// The properties read positions 0, 1 and 2 of the tuple and cast them back to their types.
        /// </summary>
        public string Field
        {
            get
            {
                return (string)this[0];
            }
        }
        public SearchOperatorTypes Comparison
        {
            get
            {
                return (SearchOperatorTypes)this[1];
            }
        }
        public string Value
        {
            get
            {
                return (string)this[2];
            }
        }

        public SearchStatement(string field, SearchOperatorTypes comparison, string value)
        {
            this._internal = new Tuple<string, SearchOperatorTypes, string>(field, comparison, value);
        }

        public object this[int index] => ((ITuple)_internal)[index];

        public int Length => ((ITuple)_internal).Length;
    }
}
