namespace PriraTor.WebApps.Seedwork.API.ActionResults
{
    public static class TempFileActionResultExtensions
    {
        /// <summary>
        /// True when there is a result holding a file with content: handlers return null when no
        /// file is found, and an empty stream when the stored file is empty.
        /// </summary>
        public static bool HasFile(this TempFileActionResult result) =>
            result?.File?.Stream != null && (!result.File.Stream.CanSeek || result.File.Stream.Length > 0);
    }
}
