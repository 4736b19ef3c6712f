// Missing from the shipped part: the received-message queries that 016's GetReceivedMessagesHandler
// sends and GetReceivedMessagesQueryHandler / GetReceivedMessagesTotalQueryHandler answer.
using MediatR;

namespace PriraTor.WebApps.SMTP.Queries
{
    /// <summary>
    /// One page of received messages: Skip/Take page them, Sort names "received" or "status"
    /// (a leading "-" for descending), Filter matches within the stored summary.
    /// </summary>
    public class GetReceivedMessagesQuery : IRequest<ReceivedMessage[]>
    {
        public int Skip { get; set; }
        public int Take { get; set; }
        public string Sort { get; set; }
        public string Filter { get; set; }
        public bool UnprocessedOnly { get; set; }
    }

    /// <summary>
    /// The number of received messages, or of those still to be processed.
    /// </summary>
    public class GetReceivedMessagesTotalQuery : IRequest<long>
    {
        public bool UnprocessedOnly { get; set; }
    }
}
