// Written for the build (not shipped): the membership test the desktop client's (210) job output calls.
namespace PriraTor.Primitives.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>True when <paramref name="value"/> equals one of <paramref name="values"/>.</summary>
        public static bool IsAnyOf<T>(this T value, params T[] values) => values.Contains(value);
    }
}
