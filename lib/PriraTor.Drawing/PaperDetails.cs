// PriraTor.Drawing: the project's own drawing library, not among the shipped parts; this project holds
// only the types and members that the parts call, written from their callers.
namespace PriraTor.Drawing
{
    public enum PaperSizeUnits
    {
        Inches,
        Millimeters,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Millimetres = Millimeters,
    }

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
            PaperWidth = paper_width_inches;
            PaperLength = paper_length_inches;
            SizeUnit = PaperSizeUnits.Inches;
        }

        public PaperSizes PaperSize { get; protected set; }
        public string PaperName { get; protected set; }
        public decimal PaperWidthInches { get; set; }
        public decimal PaperLengthInches { get; set; }

        /// <summary>
        /// The dimensions in SizeUnit, as the paper was given (the standard sizes are in inches).
        /// </summary>
        public decimal PaperWidth { get; protected set; }
        public decimal PaperLength { get; protected set; }
        public PaperSizeUnits SizeUnit { get; protected set; }

        public PaperOrientation Orientation => GetOrientation(PaperWidthInches, PaperLengthInches);

        /// <summary>
        /// Turns the paper a quarter turn: width and length change places.
        /// </summary>
        public void SwapDimensions()
        {
            (PaperWidthInches, PaperLengthInches) = (PaperLengthInches, PaperWidthInches);
            (PaperWidth, PaperLength) = (PaperLength, PaperWidth);
        }

        /// <summary>
        /// A copy lying landscape, whichever way this one lies.
        /// </summary>
        public PaperDetails AsLandscape()
        {
            var copy = new PaperDetails(PaperSize, PaperName, PaperWidthInches, PaperLengthInches)
            {
                PaperWidth = PaperWidth,
                PaperLength = PaperLength,
                SizeUnit = SizeUnit,
            };
            if (copy.Orientation == PaperOrientation.Portrait) copy.SwapDimensions();
            return copy;
        }

        public static PaperOrientation GetOrientation(SizeD size) => GetOrientation(size.Width, size.Height);

        public static PaperOrientation GetOrientation(decimal width, decimal height)
            => width > height ? PaperOrientation.Landscape : width < height ? PaperOrientation.Portrait : PaperOrientation.Square;

        public override string ToString() => $"{PaperName} ({PaperWidthInches:0.##}\" x {PaperLengthInches:0.##}\")";
    }
}
