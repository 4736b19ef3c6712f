/*
 * Describes a rectangular zone that can be switched off through Enabled and exposes the
 * rectangle's edges as read-only values.
 */
namespace PriraTor.Configuration.Models
{
    public sealed class OmitZoneConfiguration
    {
        public OmitZoneConfiguration() { }

        public OmitZoneConfiguration DeepClone()
        {
            // Rectangle is a struct, so MemberwiseClone gives the copy its own rectangle.
            OmitZoneConfiguration clone = (OmitZoneConfiguration)this.MemberwiseClone();

            return clone;
        }

        public System.Drawing.Rectangle Rectangle { get; set; }

        public bool Enabled { get; set; } = true;

        /// <summary>
        /// Bottom is Top plus Height and Right is Left plus Width; a rectangle at (10, 20) sized 30
        /// by 40 gives Right 40 and Bottom 60.
        /// </summary>
        public int Bottom { get { return Rectangle.Bottom; } }
        public int Height { get { return Rectangle.Height; } }
        public int Left { get { return Rectangle.Left; } }
        public int Right { get { return Rectangle.Right; } }
        public int Top { get { return Rectangle.Top; } }
        public int Width { get { return Rectangle.Width; } }     
    }
}
