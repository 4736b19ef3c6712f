/*
 * Signals that the current user may not create a document inside the given object. It keeps the
 * object reference, and the message shows the object's type and id.
 */
using System;
using PriraTor.ObjectiveEcmApi.Models.Responses;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Exceptions;

internal class InsufficientCreatePermissionsException : Exception
{
    public ResponseRef Object { get; }


    public InsufficientCreatePermissionsException(ResponseRef @object) : base($"Insufficient permissions to create document within {@object.Type} {@object.Id}")
    {
        Object = @object;
    }
}
