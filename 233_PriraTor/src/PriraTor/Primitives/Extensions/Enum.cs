/*
 * Builds the value of enum T from every positive member that is 1 or even, ORed together.
 */
#nullable enable
using System.Collections;

namespace PriraTor.Primitives.Extensions
{
    public static class Enum<T> where T : Enum
    {
        public static T SetAllFlags
        {
            get
            {
                // Members are unboxed as int, and the combined bits are parsed back from their
                // decimal string; for example, members 0, 1, 2 and 4 give 7.
                return (T)Enum.Parse(typeof(T), ((IEnumerable)Enum.GetValues(typeof(T)))
                                     .Cast<int>()
                                     .Where(v => v > 0 && ((v % 2 == 0) || (v == 1)))
                                     .Aggregate(0, (total, next) => total | next)
                                     .ToString());
            }
        }
    }
}
