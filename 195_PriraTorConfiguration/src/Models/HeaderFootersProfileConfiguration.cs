namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// A job's header/footer profile for scanned pages: whether header and footer zones take part
    /// in exception routing, and whether a page missing its header/footer is an exception.
    /// </summary>
    public class HeaderFootersProfileConfiguration
    {
        public string Name { get; set; } = string.Empty;

        public bool UseZoneExceptions { get; set; }

        public bool FailIfMissingHeaderFooter { get; set; }

        public HeaderFootersProfileConfiguration DeepClone() => (HeaderFootersProfileConfiguration)MemberwiseClone();
    }

    /// <summary>
    /// The "no profile" stand-in used when a job has no header/footer profile: nothing is checked.
    /// </summary>
    public sealed class NoProfileConfiguration : HeaderFootersProfileConfiguration
    {
        public NoProfileConfiguration()
        {
            Name = "(none)";
        }
    }
}
