namespace PriraTor.Kfis.Managers
{
    /// <summary>
    /// Decides whether index data is written to the normal output or to exceptions.
    /// </summary>
    public enum IndexesOutputType
    {
        Output,
        Exception
    }
}
