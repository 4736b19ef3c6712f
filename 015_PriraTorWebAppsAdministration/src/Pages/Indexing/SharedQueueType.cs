/*
 * Holds a shared queue type: an id, a name, and default and deleted flags.
 */
using System;

namespace PriraTor.WebApps.Administration.Pages.Indexing
{
    public class SharedQueueType : IQueueType
    {
        public Guid Id { get; set; }
        public string Name { get; set; }

        public bool Default { get; set; }

        public bool Deleted { get; set; }

        [Obsolete("To be deprecated in favor of API calls")] public string WatchDirectory { get; set; }

        /// <summary>
        /// Type is a static field, so every instance reads the same "shared" string through the
        /// class.
        /// </summary>
        public static string Type = "shared";
    }
}
