// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
// The TIFF container reader behind PdfTiffImage and PdfXLTiffImage: it reads the header (byte
// order, 42, first directory offset), then every image file directory of the chain into an
// EditorResolver frame (the shipped frame class that turns a directory into a PDF image), one
// FunctionResolver a field: tag, type, count and the value (SHORT/LONG values held in the entry
// itself, else the offset of the values; RATIONAL fields also as a number), and has the frame load
// its strips or tiles, bits per sample, extra samples and colour map.
#pragma warning disable
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Imaging.Tiff;

namespace Mivoza.Pdf.NETStandard
{
    partial class DriveConverter
    {
        /// <summary>The frames (image file directories) in file order.</summary>
        internal List<EditorResolver> Frames { get; } = new List<EditorResolver>();

        internal void BatchBuildIcon(Stream p0) => BatchBuildIcon(p0, 0, false, false);

        /// <summary>
        /// Reads the TIFF that starts at offset p1 of the stream p0; p3 makes the frames leave their
        /// data in the stream until the PDF is written (the XL images). p2 is not used by this reader.
        /// </summary>
        internal void BatchBuildIcon(dynamic p0, dynamic p1, bool p2, bool p3)
        {
            Stream stream = (Stream)p0;
            long origin = (long)p1;
            Frames.Clear();
            stream.Position = origin;
            int b0 = stream.ReadByte(), b1 = stream.ReadByte();
            bool bigEndian;
            if (b0 == 'I' && b1 == 'I')
                bigEndian = false;
            else if (b0 == 'M' && b1 == 'M')
                bigEndian = true;
            else
                throw new TiffDecodeException("Invalid TIFF header.");
            var disk = new DiskOptions(stream, bigEndian);
            if (disk.ExtractProcess() != 42)
                throw new TiffDecodeException("Invalid TIFF header.");
            long next = disk.DisconnectOutline();
            var visited = new HashSet<long>();
            while (next != 0 && origin + next + 2 <= stream.Length && visited.Add(next))
            {
                stream.Position = origin + next;
                int count = (int)disk.ExtractProcess();
                var frame = new EditorResolver(disk, p3);
                var rationals = new List<FunctionResolver>();
                for (int i = 0; i < count; i++)
                {
                    var field = new FunctionResolver();
                    field.DisconnectOutline = (IconSettings)disk.ExtractProcess();
                    field.SortGroup = (StoreSerializer)disk.ExtractProcess();
                    field.DisconnectDomain = (int)disk.DisconnectOutline();
                    long valueAt = stream.Position;
                    int type = (int)field.SortGroup;
                    if (field.DisconnectDomain == 1 && type == 3)
                        field.DeployDatabase = disk.ExtractProcess();
                    else if (field.DisconnectDomain == 1 && (type == 4 || type == 9))
                        field.DeployDatabase = disk.DisconnectOutline();
                    else if (field.DisconnectDomain == 1 && (type == 1 || type == 2 || type == 6 || type == 7))
                        field.DeployDatabase = (uint)stream.ReadByte();
                    else
                        field.DeployDatabase = (uint)(origin + disk.DisconnectOutline());
                    if (type == 5 || type == 10)
                        rationals.Add(field);
                    else
                        field.EnableBookmark = field.DeployDatabase;
                    stream.Position = valueAt + 4;
                    frame.NavigateWindow[field.DisconnectOutline] = field;
                }
                next = disk.DisconnectOutline();
                foreach (FunctionResolver field in rationals)
                {
                    if (!(field.DeployDatabase + 8 <= stream.Length))
                        continue;
                    stream.Position = field.DeployDatabase;
                    double numerator = disk.DisconnectOutline(), denominator = disk.DisconnectOutline();
                    field.EnableBookmark = denominator != 0 ? numerator / denominator : 0;
                }
                frame.RebuildCondition();
                frame.AddWindow();
                frame.AttachMenu();
                frame.AttachCommand();
                Frames.Add(frame);
            }
            if (Frames.Count == 0)
                throw new TiffDecodeException("The TIFF file holds no image.");
        }
    }
}
