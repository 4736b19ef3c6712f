/*
 * Common base for field results; the constructor copies the field's FieldName into Id and its
 * DisplayName once, and neither can change afterwards.
 */
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results;

public abstract class BaseFieldResult<TField> : IFieldResult<TField> where TField : Field
{
    /// <summary>
    /// The field is read at once, so passing null throws NullReferenceException.
    /// </summary>
    protected BaseFieldResult( TField field )
    {
        Id = field.FieldName;
        DisplayName = field.DisplayName;
    }

    /// <inheritdoc/>
    public string Id { get; }

    /// <inheritdoc/>
    public string DisplayName { get; }
}
