/*
 * Holds a stored mail item: new messages get a fresh id and start as Pending, while the empty
 * constructor lets a mapper fill every property.
 */
using System;

namespace PriraTor.WebApps.SMTP;

public class ReceivedMessage
{
    public Guid Id { get; set; }
    public DateTimeOffset Received { get; set; }
    public MailItemStatus Status { get; set; }
    public MessageSummary Summary { get; set; }

    public ReceivedMessage(DateTimeOffset received, MessageSummary summary)
    {
        Id = Guid.NewGuid();
        Received = received;
        Summary = summary;
        Status = MailItemStatus.Pending;
    }

    public ReceivedMessage()
    {
    }
}
