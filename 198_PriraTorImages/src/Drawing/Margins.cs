namespace PriraTor.Drawing
{
    /// <summary>
    /// Widths of the four borders of a page or image, in pixels.
    /// </summary>
    public readonly struct Margins
    {
        public Margins(int all) : this(all, all, all, all)
        {
        }

        public Margins(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Left { get; }

        public int Top { get; }

        public int Right { get; }

        public int Bottom { get; }

        /// <summary>Top plus bottom.</summary>
        public int Vertical => Top + Bottom;

        public bool IsEmpty => Left == 0 && Top == 0 && Right == 0 && Bottom == 0;
    }

    /// <summary>Which way a page lies: wider than high, higher than wide, or neither.</summary>
    public enum PaperOrientation
    {
        Portrait,
        Landscape,
        Square
    }

    /// <summary>What the palette of an image holds: no palette, greys only, or colours.</summary>
    public enum PaletteColourType
    {
        None,
        Greyscale,
        Colour
    }
}
