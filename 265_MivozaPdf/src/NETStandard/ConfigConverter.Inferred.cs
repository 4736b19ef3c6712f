// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class ConfigConverter
    {
        internal ConfigConverter(global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfFont p0) { }
        internal object EnableResource { get; set; }
    }
}
