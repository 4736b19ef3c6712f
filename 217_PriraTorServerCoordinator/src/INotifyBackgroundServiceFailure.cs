namespace PriraTor.Server.Coordinator
{
    /// <summary>
    /// Provides notification to the source of a fatal background failure, to allow
    /// it to alert the operating system.
    /// </summary>
    internal interface INotifyBackgroundServiceFailure
    {
        /// <summary>
        /// Called before a fatal error is rethrown, so the process ends with a failure exit code.
        /// </summary>
        void Notify();
    }
}
