namespace PriraTor.Connectors.Laserfiche.Library
{
    /// <summary>A tag the repository defines.</summary>
    internal class TagInfo
    {
        public string Name { get; set; }

        public string Description { get; set; }
    }
}
