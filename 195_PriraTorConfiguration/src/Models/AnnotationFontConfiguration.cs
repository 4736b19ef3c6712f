namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// Font of the stamp, sticky note and text annotation tools. All members are values, so a
    /// memberwise clone is a full copy.
    /// </summary>
    public sealed class AnnotationFontConfiguration : IDeepCloneable<AnnotationFontConfiguration>
    {
        public string Name { get; set; } = "Arial";
        public decimal Size { get; set; } = 12;
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public bool Strikethrough { get; set; }
        public bool Underline { get; set; }

        public AnnotationFontConfiguration DeepClone()
        {
            return (AnnotationFontConfiguration)MemberwiseClone();
        }
    }
}
