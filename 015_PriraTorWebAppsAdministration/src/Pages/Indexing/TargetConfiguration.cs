namespace PriraTor.WebApps.Administration.Pages.Indexing
{
    public class TargetConfiguration
    {
        /// <summary>
        /// A name-based way to pick the queue. Target below holds the lookup form.
        /// </summary>
        public string QueueByName { get; set; }

        public bool AdvancedMode { get; set; } = false;

        public QueueLookup Target { get; set; }

        /// <summary>
        /// Whether the imports create a queue that the lookup names and that does not exist yet
        /// (the queue locator's createQueue). Off unless set.
        /// </summary>
        public bool CreateQueues { get; set; }
    }
}
