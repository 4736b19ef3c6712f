namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// Default is 0 and the value an unset field holds.
    /// </summary>
    public enum UploadFieldSortMethods
    {
        Default,
        TargetField,
    }
}
