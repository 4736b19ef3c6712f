/*
 * Turns a string into a Guid, mapping null, empty and Guid.Empty to null; text that is not a Guid
 * makes Guid.Parse throw.
 */
using System;

namespace Forms_Dispatcher
{
    internal static class Helpers
    {
        public static Guid? GetGuidOrNull(this string str)
        {
            if (string.IsNullOrEmpty(str) || Guid.Parse(str) == Guid.Empty)
            {
                return null;
            }

            return new Guid(str);
        }
    }
}
