// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class Rgba32SurfaceBlender
    {
        internal dynamic pixelBlender { get; set; }
        internal dynamic optionsList { get; set; }
    }
}
