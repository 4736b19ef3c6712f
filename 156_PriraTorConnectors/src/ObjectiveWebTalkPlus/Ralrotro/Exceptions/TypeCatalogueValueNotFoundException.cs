/*
 * Signals that an object has no type catalogue value. The repository converters throw it before
 * they read any catalogue field.
 */
using System;
using PriraTor.ObjectiveEcmApi.Models.Responses;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Exceptions;

internal class TypeCatalogueValueNotFoundException : Exception
{
    public ResponseRef Object { get; }


    public TypeCatalogueValueNotFoundException(ResponseRef @object) : base($"Could not find type catalogue on {@object.Type}. ObjectId={@object.Id}")
    {
        Object = @object;
    }
}
