// Stand-in for Aspose.Cells (paid, not served for use here), with only the members Core's Excel import
// renderer calls. Licences are refused, as for the other Aspose stand-ins. A workbook is opened and checked
// for real through DocumentFormat.OpenXml (.xlsx family); rendering its sheets to PDF is the real library's
// layout engine, which is not rebuilt: Save says so.
using System;
using System.IO;
using DocumentFormat.OpenXml.Packaging;

namespace Aspose.Cells
{
    public class License
    {
        public void SetLicense(string licenseName)
        {
            throw new InvalidOperationException($"Aspose.Cells: the licence '{licenseName}' is not valid here.");
        }
    }

    public class PdfSaveOptions
    {
    }

    public enum SaveFormat
    {
        Xlsx,
        Pdf
    }

    public class Workbook
    {
        public Workbook(string fileName)
        {
            using var stream = File.OpenRead(fileName);
            Check(stream, fileName);
        }

        public Workbook(Stream stream)
        {
            Check(stream, "the stream");
            stream.Position = 0;
        }

        private static void Check(Stream stream, string fileName)
        {
            // Older binary and text formats are read by the real engine only; the Open XML family is checked here.
            if (stream.Length > 4 && stream.ReadByte() == 0x50 && stream.ReadByte() == 0x4B)
            {
                stream.Position = 0;
                using var package = SpreadsheetDocument.Open(stream, false);
                _ = package.WorkbookPart ?? throw new InvalidDataException($"'{fileName}' holds no workbook.");
            }
        }

        public void Save(Stream stream, SaveFormat saveFormat)
        {
            throw new NotSupportedException($"Aspose.Cells: rendering a workbook as {saveFormat} is the layout engine of the real library, which is not available here.");
        }

        public void Save(string fileName, PdfSaveOptions saveOptions)
        {
            throw new NotSupportedException("Aspose.Cells: rendering a workbook to PDF is the layout engine of the real library, which is not available here.");
        }
    }
}
