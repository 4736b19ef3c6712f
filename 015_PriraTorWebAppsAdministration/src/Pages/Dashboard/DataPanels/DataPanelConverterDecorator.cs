/*
 * Wraps a sequence of dashboard data panels so it can be enumerated any number of times. A null
 * input becomes an empty sequence; otherwise the constructor logs a verbose message, runs the
 * input once into a list, and both enumerators replay that list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Serilog;

namespace PriraTor.WebApps.Administration.Pages.Dashboard.DataPanels
{
    public class DataPanelConverterDecorator : IEnumerable<DataPanel>
    {
        private readonly IEnumerable<DataPanel> _wrapped;
        private readonly ILogger _logger = Log.ForContext<DataPanelConverterDecorator>();
        
        public DataPanelConverterDecorator(IEnumerable<DataPanel> wrapped)
        {
            if (wrapped == null)
                _wrapped = Enumerable.Empty<DataPanel>();
            else
            {
                _logger.Verbose("Mapping find fields from Browse and Search");
                
                // ToList reads the source once here, so later changes to that source do not reach
                // this wrapper.
                var enumerated = wrapped.ToList();
                
                _wrapped = enumerated;
            }
        }

        private void convertMatchingPairs(List<DataPanel> enumerated)
        {
        }

        /// <summary>
        /// Returns the groups whose key appears more than once; for example, keys A, B, A yield one
        /// group A holding two items.
        /// </summary>
        static IEnumerable<IGrouping<TKey, T>> nonDistinct<T, TKey>(IEnumerable<T> source,
            Func<T, TKey> keySelector)
        {
            return source
                .GroupBy(keySelector)
                .Where(g => g.Count() > 1);
        }

        #region IEnumerable
        public IEnumerator<DataPanel> GetEnumerator()
        {
            return _wrapped.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _wrapped.GetEnumerator();
        }
        #endregion
    }
}
