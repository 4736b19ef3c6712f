/*
 * Render options holding one settable value, the temporary build folder path.
 */
namespace PriraTor.Core.Documents.Renderers;

public interface IRenderOptions
{
    string TempBuildFolder { get; set; }
}
