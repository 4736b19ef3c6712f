namespace PriraTor.WebApps.Administration.Validation.Fields
{
    /// <summary>
    /// Offset sets a date limit relative to a base date, FieldId to another field.
    /// </summary>
    public enum DateValueLimiter
    {
        Static,
        Offset,
        FieldId
    }

    public enum NumericValueLimiter
    {
        Static,
        FieldId
    }
}
