/*
 * Adds WriteTo to the surface streams; it copies everything from the current position to the end
 * into another stream.
 */
using System.IO;

namespace Mivoza.Pdf.Render.NETStandard
{
    internal abstract class StreamHelper : PackageManager
    {
        internal StreamHelper(Rendering.RenderingSurfaces.PdfRenderingSurface surface) : base(surface) { }

        public override void WriteTo(Stream stream)
        {
            byte[] buffer = new byte[65536];
            int read = buffer.Length;
            long pos = this.Position;

            // Stops after the first short read. If the rest is an exact multiple of 65536, a last
            // read returns 0 and writes nothing. The position is restored afterwards.
            while (read == buffer.Length)
            {
                read = Read(buffer, 0, buffer.Length);
                stream.Write(buffer, 0, read);
            }

            this.Position = pos;
        }
    }
}
