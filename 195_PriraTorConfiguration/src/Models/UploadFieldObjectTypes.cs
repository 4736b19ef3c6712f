namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// NoneObjectType is 0 and the default when unset.
    /// </summary>
    public enum UploadFieldObjectTypes
    {
        NoneObjectType,
        FieldObjectType,
        FieldSetObjectType,
    }
}
