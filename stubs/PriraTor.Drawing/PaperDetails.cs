// PriraTor.Drawing: the project's own drawing library, not among the shipped parts; this project holds
// only the types and members that the parts call, written from their callers.
namespace PriraTor.Drawing
{
    /// <summary>
    /// One paper size with its dimensions in inches (width across, length down).
    /// </summary>
    public class PaperDetails
    {
        /// <summary>
        /// For derived details that fill in their properties themselves.
        /// </summary>
        protected PaperDetails()
        {
        }

        public PaperDetails(PaperSizes paper_size, string paper_name, decimal paper_width_inches, decimal paper_length_inches)
        {
            PaperSize = paper_size;
            PaperName = paper_name;
            PaperWidthInches = paper_width_inches;
            PaperLengthInches = paper_length_inches;
        }

        public PaperSizes PaperSize { get; protected set; }
        public string PaperName { get; protected set; }
        public decimal PaperWidthInches { get; protected set; }
        public decimal PaperLengthInches { get; protected set; }

        public PaperOrientation Orientation => GetOrientation(PaperWidthInches, PaperLengthInches);

        /// <summary>
        /// Turns the paper a quarter turn: width and length change places.
        /// </summary>
        public void SwapDimensions() => (PaperWidthInches, PaperLengthInches) = (PaperLengthInches, PaperWidthInches);

        /// <summary>
        /// A copy lying landscape, whichever way this one lies.
        /// </summary>
        public PaperDetails AsLandscape()
        {
            var copy = new PaperDetails(PaperSize, PaperName, PaperWidthInches, PaperLengthInches);
            if (copy.Orientation == PaperOrientation.Portrait) copy.SwapDimensions();
            return copy;
        }

        public static PaperOrientation GetOrientation(SizeD size) => GetOrientation(size.Width, size.Height);

        public static PaperOrientation GetOrientation(decimal width, decimal height)
            => width > height ? PaperOrientation.Landscape : width < height ? PaperOrientation.Portrait : PaperOrientation.Square;

        public override string ToString() => $"{PaperName} ({PaperWidthInches:0.##}\" x {PaperLengthInches:0.##}\")";
    }
}
