namespace PriraTor.Connectors.Sdk.Extensions
{
    /// <summary>
    /// The display helpers for field objects that connectors name in a using-static line (124); none of its
    /// members is called.
    /// </summary>
    public static class IFieldObjectDisplayExtensions
    {
    }
}
