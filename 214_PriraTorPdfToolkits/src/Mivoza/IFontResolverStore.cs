namespace PriraTor.Pdf.Toolkits.Mivoza
{
    /// <summary>
    /// Exposes the font resolver that a page uses to turn font descriptions into Mivoza fonts.
    /// </summary>
    internal interface IFontResolverStore
    {
        IFontResolver FontResolver { get; }
    }
}
