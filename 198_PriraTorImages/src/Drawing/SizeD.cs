namespace PriraTor.Drawing
{
    /// <summary>
    /// A width and height held as decimals, for sizes in inches, millimetres or percent.
    /// </summary>
    public struct SizeD
    {
        public SizeD(decimal width, decimal height)
        {
            Width = width;
            Height = height;
        }

        public decimal Width { get; set; }

        public decimal Height { get; set; }
    }
}
