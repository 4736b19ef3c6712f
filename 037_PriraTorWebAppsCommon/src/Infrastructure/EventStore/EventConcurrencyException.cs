/*
 * Exception type with only a parameterless constructor, so each instance carries the default
 * message and no inner exception or data.
 */
using System;

namespace PriraTor.WebApps.Common.Infrastructure.EventStore;
public class EventConcurrencyException : Exception
{
    public EventConcurrencyException()
    {
    }
}
