/*
 * Generates a temporary file path with the given extension inside the options' temp build folder.
 */
using PriraTor.IO;

namespace PriraTor.Core.Documents.Renderers
{
    public static class IRenderOptionsExtensions
    {
        public static string GenerateTempFilePath(this IRenderOptions render_options, string extension) => PathUtil.GenerateTempFilePath(render_options.TempBuildFolder, extension);
    }
}
