/*
 * Declares an Exception subtype whose two constructors pass a message, and optionally a wrapped
 * inner exception, straight to the base class.
 */
using System;

namespace PriraTor.WebApps.Util.Filter
{
    public class FilterHelperException : Exception
    {
        public FilterHelperException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public FilterHelperException(string message) : base(message)
        {
        }
    }
}
