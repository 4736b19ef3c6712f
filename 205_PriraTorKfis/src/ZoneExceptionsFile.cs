namespace PriraTor.Kfis
{
    /// <summary>
    ///     File data zone recognition exceptions file format.
    /// </summary>
    public static class ZoneExceptionsFile
    {
        /// <summary>
        ///     File extension.
        /// </summary>
        public const string EXTENSION = @"ze";
    }
}
