// Stand-in for Aspose.Cells (paid, not served for use here), with only the members Core's Excel import
// renderer and the web app's report export (080) call. Licences are refused, as for the other Aspose
// stand-ins. A workbook is opened and checked for real through DocumentFormat.OpenXml (.xlsx family); a new
// workbook filled from a DataTable is written as .xlsx through it too; rendering sheets to PDF is the real
// library's layout engine, which is not rebuilt: Save says so.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace Aspose.Cells
{
    public class License
    {
        public void SetLicense(string licenseName)
        {
            throw new InvalidOperationException($"Aspose.Cells: the licence '{licenseName}' is not valid here.");
        }

        public void SetLicense(System.IO.Stream licenseStream)
        {
            throw new InvalidOperationException("Aspose.Cells: the licence given as a stream is not valid here.");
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

    public class ImportTableOptions
    {
        public bool InsertRows { get; set; }
    }

    public class Cells
    {
        // Rows of cell text by row index, then column index.
        internal readonly SortedDictionary<int, SortedDictionary<int, string>> Rows = new();

        /// <summary>Writes the table's column names at (firstRow, firstColumn) and its rows below them.</summary>
        public int ImportData(DataTable table, int firstRow, int firstColumn, ImportTableOptions options)
        {
            for (int c = 0; c < table.Columns.Count; c++)
            {
                Set(firstRow, firstColumn + c, table.Columns[c].ColumnName);
            }
            for (int r = 0; r < table.Rows.Count; r++)
            {
                for (int c = 0; c < table.Columns.Count; c++)
                {
                    var value = table.Rows[r][c];
                    Set(firstRow + 1 + r, firstColumn + c, value == DBNull.Value ? null : Convert.ToString(value));
                }
            }
            return table.Rows.Count;
        }

        private void Set(int row, int column, string value)
        {
            if (!Rows.TryGetValue(row, out var cells))
            {
                Rows[row] = cells = new SortedDictionary<int, string>();
            }
            cells[column] = value;
        }
    }

    public class Worksheet
    {
        public string Name { get; internal set; }

        public Cells Cells { get; } = new Cells();
    }

    public class WorksheetCollection : List<Worksheet>
    {
    }

    public class Workbook : IDisposable
    {
        // Set for a workbook opened from a file or stream, whose sheets this stand-in doesn't read.
        private readonly bool _opened;

        public WorksheetCollection Worksheets { get; } = new WorksheetCollection();

        public Workbook()
        {
            Worksheets.Add(new Worksheet { Name = "Sheet1" });
        }

        public Workbook(string fileName)
        {
            _opened = true;
            using var stream = File.OpenRead(fileName);
            Check(stream, fileName);
        }

        public Workbook(Stream stream)
        {
            _opened = true;
            Check(stream, "the stream");
            stream.Position = 0;
        }

        public void Dispose()
        {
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
            if (saveFormat == SaveFormat.Xlsx && !_opened)
            {
                WriteXlsx(stream);
                return;
            }
            throw new NotSupportedException($"Aspose.Cells: rendering a workbook as {saveFormat} is the layout engine of the real library, which is not available here.");
        }

        private void WriteXlsx(Stream stream)
        {
            using var document = SpreadsheetDocument.Create(stream, SpreadsheetDocumentType.Workbook);
            var workbookPart = document.AddWorkbookPart();
            workbookPart.Workbook = new DocumentFormat.OpenXml.Spreadsheet.Workbook();
            var sheets = workbookPart.Workbook.AppendChild(new Sheets());
            uint sheetId = 1;
            foreach (var worksheet in Worksheets)
            {
                var sheetData = new SheetData();
                foreach (var (rowIndex, cells) in worksheet.Cells.Rows)
                {
                    var row = new Row { RowIndex = (uint)rowIndex + 1 };
                    foreach (var (columnIndex, text) in cells.Where(c => c.Value != null))
                    {
                        row.Append(new Cell
                        {
                            CellReference = ColumnName(columnIndex) + (rowIndex + 1),
                            DataType = CellValues.InlineString,
                            InlineString = new InlineString(new Text(text) { Space = SpaceProcessingModeValues.Preserve })
                        });
                    }
                    sheetData.Append(row);
                }
                var worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
                worksheetPart.Worksheet = new DocumentFormat.OpenXml.Spreadsheet.Worksheet(sheetData);
                sheets.Append(new Sheet { Id = workbookPart.GetIdOfPart(worksheetPart), SheetId = sheetId++, Name = worksheet.Name });
            }
        }

        private static string ColumnName(int index)
        {
            var name = string.Empty;
            for (index++; index > 0; index = (index - 1) / 26)
            {
                name = (char)('A' + (index - 1) % 26) + name;
            }
            return name;
        }

        public void Save(string fileName, PdfSaveOptions saveOptions)
        {
            throw new NotSupportedException("Aspose.Cells: rendering a workbook to PDF is the layout engine of the real library, which is not available here.");
        }
    }
}
