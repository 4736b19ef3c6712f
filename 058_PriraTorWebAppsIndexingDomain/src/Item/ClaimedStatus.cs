/*
 * Plain settable record holding a user id, a NodaTime Instant timestamp and a locked flag.
 */
using NodaTime;

namespace PriraTor.WebApps.Indexing.Domain.Item
{
    public class ClaimedStatus
    {
        public ClaimedStatus()
        {
            
        }


        public string UserId { get; set; }
        public Instant Timestamp { get; set; }
        public bool Locked { get; set; }
    }
}
