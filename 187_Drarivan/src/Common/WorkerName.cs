namespace Drarivan.Common
{
    /// <summary>
    /// Holds the native worker library's file name in one place for the whole assembly.
    /// </summary>
    internal static class WorkerName
    {
        public const string WorkerDll = "Drarivan.PrintPro8.Common.8.3.2.27.dll";
    }
}
