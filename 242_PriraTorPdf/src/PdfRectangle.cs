namespace PriraTor.Pdf
{
    /// <summary>
    /// An area in PDF points given by its left edge, its top edge, its width and its height, in
    /// visual space (y grows downwards): Right is Left + Width and Bottom is Top + Height.
    /// </summary>
    public record PdfRectangle
    {
        public PdfRectangle(double left, double top, double width, double height)
        {
            Left = left;
            Top = top;
            Width = width;
            Height = height;
        }

        public double Left { get; init; }
        public double Top { get; init; }
        public double Width { get; init; }
        public double Height { get; init; }
        public double Right => Left + Width;
        public double Bottom => Top + Height;
    }
}
