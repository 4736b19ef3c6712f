namespace PriraTor.Connectors.Laserfiche.Library
{
    /// <summary>A link made from an uploaded document: its type's source label, and the path of the document linked to.</summary>
    internal class LinkValue
    {
        public string LinkType { get; set; }

        public string LinkTo { get; set; }
    }
}
