namespace PriraTor.Drawing
{
    /// <summary>
    /// An image resolution in dots per inch, horizontal and vertical. Callers change the two values
    /// in place, so equality of values is asked through ValueEquals; Min and Max work per axis.
    /// </summary>
    public class Dpi
    {
        public Dpi()
        {
        }

        public Dpi(int resolution) : this(resolution, resolution)
        {
        }

        public Dpi(int horizontal, int vertical)
        {
            Horizontal = horizontal;
            Vertical = vertical;
        }

        public int Horizontal { get; set; }

        public int Vertical { get; set; }

        public bool ValueEquals(Dpi other) => ValueEquals(this, other);

        public static bool ValueEquals(Dpi a, Dpi b)
        {
            if (a is null || b is null)
                return a is null && b is null;
            return a.Horizontal == b.Horizontal && a.Vertical == b.Vertical;
        }

        public static Dpi Min(Dpi a, Dpi b) => new Dpi(Math.Min(a.Horizontal, b.Horizontal), Math.Min(a.Vertical, b.Vertical));

        public static Dpi Max(Dpi a, Dpi b) => new Dpi(Math.Max(a.Horizontal, b.Horizontal), Math.Max(a.Vertical, b.Vertical));

        public static string Format(Dpi dpi) => dpi is null ? "(none)" : $"{dpi.Horizontal}x{dpi.Vertical} dpi";

        public override string ToString() => Format(this);

        // Added for the build from Core's callers: no resolution set on either axis, and a copy.
        public bool IsEmpty => Horizontal == 0 && Vertical == 0;

        public Dpi Clone() => new Dpi(Horizontal, Vertical);
    }
}
