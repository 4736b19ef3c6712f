/*
 * Records an exception in item history, keeping the user's comments as metadata.
 */
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;

namespace PriraTor.WebApps.Indexing.Domain.History;

public class ExceptionedEvent : HistoryEvent
{
    public ExceptionedEvent(string comments, string user) : base(typeof(ExceptionedEvent).FullName, user)
    {
        // The comments are stored under the key "comments", the same key ItemRoutedEvent uses for
        // its routing comments.
        this.Metadata.Add(new SingleMetadataItem("comments"){Value = comments});
    }
}
