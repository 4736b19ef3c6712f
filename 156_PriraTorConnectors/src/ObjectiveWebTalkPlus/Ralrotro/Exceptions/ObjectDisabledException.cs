/*
 * Signals that an object is disabled. The message holds its runtime class name and Id, and the
 * object itself is kept.
 */
using System;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Exceptions;

internal class ObjectDisabledException : Exception
{
    public IObjectId Object { get; }


    public ObjectDisabledException(IObjectId @object) : base($"{@object.GetType().Name} is disabled. Id={@object.Id}")
    {
        Object = @object;
    }
}
