/*
 * Signals that the current user cannot see an object. The message takes the object's runtime class
 * name from GetType().Name, plus its Id.
 */
using System;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Exceptions;

internal class InsufficientSeePermissionsException : Exception
{
    public IObjectId Object { get; }


    public InsufficientSeePermissionsException(IObjectId @object) : base($"Insufficient permissions to see {@object.GetType().Name} {@object.Id}")
    {
        Object = @object;
    }
}
