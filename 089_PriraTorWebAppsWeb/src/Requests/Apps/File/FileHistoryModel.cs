/*
 * Plain models for a file's name, its search term and the list of history events shown for it.
 */
using NodaTime;

namespace PriraTor.WebApps.Web.Requests.Apps.File
{
    public class FileHistoryModel
    {
        public string Name { get; set; }
        public string SearchTerm { get; set; }
        public FileHistoryEventModel[] Events { get; set; }
    }

    public class FileHistoryEventModel
    {
        public Instant Timestamp { get; set; }
        public string Name { get; set; }
        public string User { get; set; }
    }
}
