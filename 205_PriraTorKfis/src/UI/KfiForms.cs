namespace PriraTor.Kfis.UI
{
    /// <summary>
    /// Operator forms the indexing screen can show.
    /// </summary>
    public enum KfiForms
    {
        Admin,
        Field,
        Discovery
    }
}
