namespace PriraTor.Desktop.Common
{
    //
    // This is the global class that is used to handle processing locks
    //
    internal class ProcessingLock
    {
        //static variable function used to obtain the singleton
        private static ProcessingLock _instance;
        /// <summary>
        /// The single instance is created on first access. Lock state is shared only through
        /// Instance; a separately constructed object has its own IsLocked.
        /// </summary>
        public static ProcessingLock Instance => _instance ?? (_instance = new ProcessingLock());

        public bool IsLocked { get; set; }

        public ProcessingLock()
        {
        }
    }
}
