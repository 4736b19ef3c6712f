/*
 * Exception whose message names the kind of string that failed to parse, then appends the caller's
 * detail text.
 */
using System;


namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Common.Exceptions
{
    public class ParseException : Exception
    {
        public ParseException(string type, string message)
            : base(FormatMessage(type, message))
        {
        }

        private static string FormatMessage(string type, string message)
        {
            return $"Parse '{type}' string failed. {message}";
        }
    }
}
