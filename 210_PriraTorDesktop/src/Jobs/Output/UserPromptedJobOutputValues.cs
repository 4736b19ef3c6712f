namespace PriraTor.Desktop.Jobs.Output
{
    /// <summary>
    /// User-prompted job output values
    /// </summary>

    // ReSharper disable once ClassNeverInstantiated.Global
    internal sealed class UserPromptedJobOutputValues
    {
        /// <summary>
        /// Output directory
        /// </summary>
        public required string OutputDirectory { get; init; }

        /// <summary>
        /// Image base filename
        /// </summary>
        public required string ImageBaseFilename { get; init; }

        /// <summary>
        /// Image base number
        /// </summary>
        public required int ImageBaseNumber { get; init; }
    }
}
