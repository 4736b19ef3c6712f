namespace Drarivan.Common
{
    static class WorkerName
    {
#if !NET9_0_OR_GREATER
        /// <summary>
        /// The name of the assembly.
        /// </summary>
#endif
        public const string WorkerDll = "Drarivan.ScanFixXpress8.Common.8.1.0.11.dll";
    }
}
