namespace Drarivan.Common
{
    /// <summary>
    /// Holds the native worker library's file name in one place for the whole assembly.
    /// </summary>
    internal static class WorkerName
    {
        public const string WorkerDll = "Drarivan.TwainPRO9.Common.9.4.0.9.dll";
    }
}
