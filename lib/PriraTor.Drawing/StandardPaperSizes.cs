// PriraTor.Drawing: the project's own drawing library, not among the shipped parts; this project holds
// only the types and members that the parts call, written from their callers.
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.Drawing
{
    /// <summary>
    /// The named paper sizes the settings offer (portrait, in inches), looked up by size or name.
    /// </summary>
    public class StandardPaperSizes
    {
        private static readonly PaperDetails[] _supported =
        [
            new(PaperSizes.Letter, "Letter", 8.5m, 11m),
            new(PaperSizes.Legal, "Legal", 8.5m, 14m),
            new(PaperSizes.Executive, "Executive", 7.25m, 10.5m),
            new(PaperSizes.Ledger, "Ledger", 11m, 17m),
            new(PaperSizes.Statement, "Statement", 5.5m, 8.5m),
            new(PaperSizes.A0, "A0", 33.11m, 46.81m),
            new(PaperSizes.A1, "A1", 23.39m, 33.11m),
            new(PaperSizes.A2, "A2", 16.54m, 23.39m),
            new(PaperSizes.A3, "A3", 11.69m, 16.54m),
            new(PaperSizes.A4, "A4", 8.27m, 11.69m),
            new(PaperSizes.A5, "A5", 5.83m, 8.27m),
            new(PaperSizes.A6, "A6", 4.13m, 5.83m),
            new(PaperSizes.A7, "A7", 2.91m, 4.13m),
            new(PaperSizes.B0, "B0", 39.37m, 55.67m),
            new(PaperSizes.B1, "B1", 27.83m, 39.37m),
            new(PaperSizes.B2, "B2", 19.69m, 27.83m),
            new(PaperSizes.B3, "B3", 13.9m, 19.69m),
            new(PaperSizes.B4, "B4", 9.84m, 13.9m),
            new(PaperSizes.B5, "B5", 6.93m, 9.84m),
            new(PaperSizes.ANSIC, "ANSI C", 17m, 22m),
            new(PaperSizes.ANSID, "ANSI D", 22m, 34m),
            new(PaperSizes.ANSIE, "ANSI E", 34m, 44m),
            new(PaperSizes.ArchA, "ARCH A", 9m, 12m),
            new(PaperSizes.ArchB, "ARCH B", 12m, 18m),
            new(PaperSizes.ArchC, "ARCH C", 18m, 24m),
            new(PaperSizes.ArchD, "ARCH D", 24m, 36m),
            new(PaperSizes.ArchE, "ARCH E", 36m, 48m),
            new(PaperSizes.ArchE1, "ARCH E1", 30m, 42m),
        ];

        private readonly ILogger _logger;

        public StandardPaperSizes() : this(NullLogger.Instance)
        {
        }

        public StandardPaperSizes(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// A fresh copy of the size's details, so callers may turn it. Sizes without fixed
        /// dimensions (None, AutoDetect, Custom) throw.
        /// </summary>
        public static PaperDetails GetSupportedPaperDetails(PaperSizes paper_size)
        {
            var details = _supported.FirstOrDefault(d => d.PaperSize == paper_size)
                ?? throw new ArgumentOutOfRangeException(nameof(paper_size), paper_size, "Not a supported paper size");
            return new PaperDetails(details.PaperSize, details.PaperName, details.PaperWidthInches, details.PaperLengthInches);
        }

        public static IEnumerable<string> GetPaperSizeNames() => _supported.Select(d => d.PaperName);

        /// <summary>
        /// The size whose name matches, ignoring case; None when no name matches.
        /// </summary>
        public static PaperSizes GetPaperSizeFromName(string paper_name)
            => _supported.FirstOrDefault(d => string.Equals(d.PaperName, paper_name?.Trim(), StringComparison.OrdinalIgnoreCase))?.PaperSize ?? PaperSizes.None;

        /// <summary>
        /// Details of the named size; an unknown name gives None details with no dimensions.
        /// </summary>
        public static PaperDetails GetPaperDetailsFromName(string paper_name)
        {
            var paper_size = GetPaperSizeFromName(paper_name);
            return paper_size == PaperSizes.None ? new PaperDetails(PaperSizes.None, paper_name ?? string.Empty, 0, 0) : GetSupportedPaperDetails(paper_size);
        }

        /// <summary>
        /// As GetPaperDetailsFromName, but "Custom" takes the given dimensions and "Auto" /
        /// "AutoDetect" ask for detection.
        /// </summary>
        public PaperDetails GetPaperDetailsFromNameAllowingCustom(string paper_name, decimal custom_width_inches, decimal custom_length_inches)
        {
            var name = paper_name?.Trim() ?? string.Empty;
            if (name.Equals("Custom", StringComparison.OrdinalIgnoreCase))
                return new PaperDetails(PaperSizes.Custom, "Custom", custom_width_inches, custom_length_inches);
            if (name.Equals("Auto", StringComparison.OrdinalIgnoreCase) || name.Equals("AutoDetect", StringComparison.OrdinalIgnoreCase))
                return new PaperDetails(PaperSizes.AutoDetect, name, 0, 0);

            var details = GetPaperDetailsFromName(name);
            if (details.PaperSize == PaperSizes.None)
                _logger.LogWarning($"Unknown paper size '{paper_name}'");
            return details;
        }
    }

    public static class PaperSizeComparison
    {
        /// <summary>
        /// True when a page of the given inches does not fit the paper size in either orientation.
        /// A size without dimensions never counts as smaller.
        /// </summary>
        public static bool SizeIsLargerThanPaperSize(decimal width_inches, decimal height_inches, PaperSizes paper_size)
        {
            if (paper_size is PaperSizes.None or PaperSizes.AutoDetect or PaperSizes.Custom or PaperSizes.NinePointFourSix)
                return false;

            var paper = StandardPaperSizes.GetSupportedPaperDetails(paper_size);
            return Math.Max(width_inches, height_inches) > Math.Max(paper.PaperWidthInches, paper.PaperLengthInches)
                || Math.Min(width_inches, height_inches) > Math.Min(paper.PaperWidthInches, paper.PaperLengthInches);
        }

        public static bool SizeIsLargerThanPaperSize(double width_inches, double height_inches, PaperSizes paper_size)
            => SizeIsLargerThanPaperSize((decimal)width_inches, (decimal)height_inches, paper_size);
    }
}

namespace PriraTor.Drawing
{
    // Added for the build from Core's callers: the paper details for a paper name, as an extension.
    public static class PaperNameExtensions
    {
        public static PaperDetails GetPaperDetailsFromName(this string paper_name) => StandardPaperSizes.GetPaperDetailsFromName(paper_name);
    }
}
