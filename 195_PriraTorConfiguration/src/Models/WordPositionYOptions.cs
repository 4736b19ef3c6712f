namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// Values of DiscoveryProfileConfiguration.WordPositionYOption (an int setting): where the
    /// position search starts on the page.
    /// </summary>
    public static class WordPositionYOptions
    {
        public const int Top = 0;
        public const int Bottom = 1;
    }
}
