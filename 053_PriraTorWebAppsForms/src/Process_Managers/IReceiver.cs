/*
 * Contract for handlers that receive one kind of domain event.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Forms.Process_Managers;

public interface IReceiver<TEvent> where TEvent : IDomainEvent
{
    Task Receive(TEvent domainEvent);
}
