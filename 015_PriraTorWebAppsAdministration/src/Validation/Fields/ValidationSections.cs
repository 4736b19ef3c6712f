namespace PriraTor.WebApps.Administration.Validation.Fields
{
    /// <summary>
    /// Offset sets a date limit relative to a base date, FieldId to another field.
    /// </summary>
    public enum DateValueLimiter
    {
        Static,
        Offset,
        FieldId,
        // The field validation migration's (018) names for a fixed date and another field's value.
        Date = Static,
        Field = FieldId
    }

    public enum NumericValueLimiter
    {
        Static,
        FieldId,
        // The field validation migration's (018) names for a fixed number and another field's value.
        Number = Static,
        Field = FieldId
    }
}
