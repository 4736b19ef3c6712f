/*
 * Declares the queue lifecycle events. Created carries the queue's id, type id and name, while
 * Closed, Reopened, Resumed and Suspended carry no data of their own.
 */
using PriraTor.WebApps.Common.Domain;
using Newtonsoft.Json;

namespace PriraTor.WebApps.Indexing.Domain.Queue.Events;

public class Closed : DomainEvent
{
}

public class Created : DomainEvent
{
    public Guid QueueId { get; set; }
    
    public Guid QueueType { get; set; }
   
    public string Name { get; set; }

    public Created()
    {
    }

    /// <summary>
    /// QueueType is held as a Guid id, and the parameterless constructor leaves both ids as
    /// Guid.Empty and Name null.
    /// </summary>
    public Created(Guid queueId, Guid queueType, string name)
    {
        QueueId = queueId;
        QueueType = queueType;
        Name = name;
    }
}
public class Reopened : DomainEvent
{
}

public class Resumed : DomainEvent
{
}

public class Suspended : DomainEvent
{
}
