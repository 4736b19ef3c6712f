namespace PriraTor.Placeholders
{
    /// <summary>
    /// Flag tests on <see cref="PlaceholderScopes"/> (the desktop client's KFI field editor filters definitions with it).
    /// </summary>
    public static class PlaceholderScopesExtensions
    {
        /// <summary>
        /// True when the scope shares at least one flag with <paramref name="flags"/>.
        /// </summary>
        public static bool HasAnyFlag(this PlaceholderScopes scope, PlaceholderScopes flags)
        {
            return (scope & flags) != 0;
        }
    }
}
