/*
 * Copies data from one or more input streams through a MenuSerializer bound to the target stream,
 * reading 16384 bytes at a time. ExtractProcess can run for each input before DeleteBuilder, which
 * calls the serializer's two finishing methods and then rewinds the target stream to position 0 so
 * it can be read from the start.
 */
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
namespace Mivoza.Pdf.NETStandard
{
    class ProjectResolver
    {
        private Stream stream = null;
        private MenuSerializer serializer;
        /// <summary>
        /// Reused by every read, so each call to the serializer receives at most 16384 bytes.
        /// </summary>
        private byte[] buffer = new byte[16384];

        internal ProjectResolver(Stream stream)
        {
            this.stream = stream;
            this.serializer = new MenuSerializer(stream, ContextScope.addressPosition, PageToken.windowCache);
        }

        internal void ExtractProcess(Stream input)
        {
            int count = input.Read(buffer, 0, buffer.Length);

            // The loop ends only when Read returns 0, so an empty input makes no serializer call.
            while (count > 0)
            {
                int length = serializer.ConnectDatabase(buffer, 0, count);
                count = input.Read(buffer, 0, buffer.Length);

            }
        }

        internal void DeleteBuilder()
        {
            this.serializer.NavigateWindow();
            this.serializer.UncheckTreeNode();

            // Setting Position needs a seekable target stream, so a non-seekable stream throws
            // here.
            stream.Position = 0;
        }
    }
}
