namespace Drarivan.SmartZoneICRSdk
{
    /// <summary>
    /// Values for supported watermarking methods for ICR in evaluation mode
    /// </summary>
    public enum EvaluationMode
    {
        ///<summary>
        /// [Obsolete]
        /// This method only applies to the .NET Framework version of SmartZone ICR and will be removed. 
        /// You may not observe this mode when using .NET Core.
        /// </summary>
        [System.Obsolete("Only supported with the .NET Framework 3.5 assembly.")]
        TrialDialog = 0,
        ///<summary>
        /// The engine will recognize for a small portion of each page and exit without
        /// returning results.
        /// This will be seen when using SmartZone ICR for web during evaluation.
        /// </summary>
        Timeout = 1,
        ///<summary>
        /// A Watermark drawn on the page will appear when using any of the SDKs APIs (.NET, COM, C API) that
        /// produce a visual output.
        /// </summary>
        Watermark = 2
    }
}
