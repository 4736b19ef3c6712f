/*
 * Signals that a named field is missing from an object's type catalogue value. It keeps the object
 * reference and the field name, and the message shows the object's type and id.
 */
using System;
using PriraTor.ObjectiveEcmApi.Models.Responses;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Exceptions;

internal class CatalogueFieldValueNotFoundException : Exception
{
    public ResponseRef Object { get; }
    public string FieldName { get; }


    public CatalogueFieldValueNotFoundException(ResponseRef @object, string field_name) : base($"Could not find value for catalogue field '{field_name}' on {@object.Type}. ObjectId={@object.Id}")
    {
        Object = @object;
        FieldName = field_name;
    }
}
