/*
 * Base for custom field results tied to a single FieldTypes value; each subclass returns its type
 * from the abstract Type, and the constructor rejects fields of any other type.
 */
using System;
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results;

public abstract class CustomFieldResultBase : BaseFieldResult<CustomField>
{
    protected CustomFieldResultBase( CustomField field ) : base( field )
    {
        // Type is read here, before the subclass constructor runs; this works because the
        // overrides return a constant and don't depend on subclass state.
        if( Type == null ) throw new TypeInitializationException( $"This type does not support {field.FieldType:G}", new NullReferenceException( "Type has not been initialised." ) );
        // For example, a DropDownFieldResult built from a CheckBoxes field throws
        // ArgumentException here.
        if( field.FieldType != Type ) throw new ArgumentException( "Custom field is not of the appropriate type.", nameof( field ) );
    }

    public abstract FieldTypes? Type { get; }
}
