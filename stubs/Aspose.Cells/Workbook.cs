// Stand-in for Aspose.Cells (paid, not served for use here), with only the members Core's Excel import
// renderer, the web app's report export (080) and its file conversion runners (056) call. Licences are
// refused, as for the other Aspose stand-ins. A workbook is opened and its sheets' cell text read through
// DocumentFormat.OpenXml (.xlsx family), or read from comma-separated text (CSV); a new workbook filled from
// a DataTable is written as .xlsx through it too. Saving as PDF writes each sheet's cells as a plain table
// (text only, no cell formats, one page width per sheet) laid out by MigraDocCore; the older binary .xls
// format is read by the real engine only, and such a workbook is not rendered: Save says so.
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

        internal void Set(int row, int column, string value)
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

        /// <summary>Column widths in characters, by column index, for columns fitted to their text.</summary>
        internal Dictionary<int, double> ColumnWidths { get; } = new Dictionary<int, double>();

        /// <summary>Widens or narrows each column to its longest cell text.</summary>
        public void AutoFitColumns()
        {
            ColumnWidths.Clear();
            foreach (var cells in Cells.Rows.Values)
            {
                foreach (var (column, text) in cells)
                {
                    double width = (text ?? string.Empty).Split('\n').Max(line => line.Length);
                    ColumnWidths[column] = Math.Max(ColumnWidths.TryGetValue(column, out var w) ? w : 0, width);
                }
            }
        }
    }

    public class WorksheetCollection : List<Worksheet>
    {
    }

    public class Workbook : IDisposable
    {
        // Set for a workbook opened from a file or stream.
        private readonly bool _opened;

        // Set for an opened workbook of the older binary format, whose sheets this stand-in doesn't read.
        private bool _unread;

        public WorksheetCollection Worksheets { get; } = new WorksheetCollection();

        public Workbook()
        {
            Worksheets.Add(new Worksheet { Name = "Sheet1" });
        }

        public Workbook(string fileName)
        {
            _opened = true;
            using var stream = File.OpenRead(fileName);
            Read(stream, fileName);
        }

        public Workbook(Stream stream)
        {
            _opened = true;
            Read(stream, "the stream");
            stream.Position = 0;
        }

        public void Dispose()
        {
        }

        private void Read(Stream stream, string fileName)
        {
            var header = new byte[4];
            int read = stream.Read(header, 0, header.Length);
            stream.Position = 0;
            if (read == 4 && header[0] == 0x50 && header[1] == 0x4B)
            {
                using var package = SpreadsheetDocument.Open(stream, false);
                var workbookPart = package.WorkbookPart ?? throw new InvalidDataException($"'{fileName}' holds no workbook.");
                ReadSheets(workbookPart);
            }
            else if (read == 4 && header[0] == 0xD0 && header[1] == 0xCF && header[2] == 0x11 && header[3] == 0xE0)
            {
                // The older binary format (an OLE compound file) is read by the real engine only.
                _unread = true;
            }
            else
            {
                ReadCsv(stream);
            }
        }

        private void ReadSheets(WorkbookPart workbookPart)
        {
            var shared = workbookPart.SharedStringTablePart?.SharedStringTable?.Elements<SharedStringItem>().Select(i => i.InnerText).ToList()
                ?? new List<string>();
            foreach (var sheet in workbookPart.Workbook.Sheets?.Elements<Sheet>() ?? Enumerable.Empty<Sheet>())
            {
                var worksheet = new Worksheet { Name = sheet.Name?.Value };
                Worksheets.Add(worksheet);
                if (workbookPart.GetPartById(sheet.Id!) is not WorksheetPart part)
                {
                    continue;
                }
                int rowIndex = -1;
                foreach (var row in part.Worksheet.Descendants<Row>())
                {
                    rowIndex = row.RowIndex != null ? (int)row.RowIndex.Value - 1 : rowIndex + 1;
                    int columnIndex = -1;
                    foreach (var cell in row.Elements<Cell>())
                    {
                        columnIndex = cell.CellReference?.Value is string reference ? ColumnIndex(reference) : columnIndex + 1;
                        string text = cell.DataType?.Value == CellValues.SharedString && int.TryParse(cell.CellValue?.Text, out var index) && index < shared.Count
                            ? shared[index]
                            : cell.DataType?.Value == CellValues.InlineString ? cell.InlineString?.InnerText : cell.CellValue?.Text;
                        if (text != null)
                        {
                            worksheet.Cells.Set(rowIndex, columnIndex, text);
                        }
                    }
                }
            }
        }

        private void ReadCsv(Stream stream)
        {
            var worksheet = new Worksheet { Name = "Sheet1" };
            Worksheets.Add(worksheet);
            using var parser = new Microsoft.VisualBasic.FileIO.TextFieldParser(stream, System.Text.Encoding.UTF8, true, true)
            {
                TextFieldType = Microsoft.VisualBasic.FileIO.FieldType.Delimited,
                HasFieldsEnclosedInQuotes = true,
                TrimWhiteSpace = false
            };
            parser.SetDelimiters(",");
            int rowIndex = 0;
            while (!parser.EndOfData)
            {
                var fields = parser.ReadFields() ?? Array.Empty<string>();
                for (int c = 0; c < fields.Length; c++)
                {
                    worksheet.Cells.Set(rowIndex, c, fields[c]);
                }
                rowIndex++;
            }
        }

        private static int ColumnIndex(string reference)
        {
            int index = 0;
            foreach (char ch in reference.TakeWhile(char.IsLetter))
            {
                index = index * 26 + (char.ToUpperInvariant(ch) - 'A' + 1);
            }
            return index - 1;
        }

        public void Save(Stream stream, SaveFormat saveFormat)
        {
            if (saveFormat == SaveFormat.Xlsx && !_opened)
            {
                WriteXlsx(stream);
                return;
            }
            if (saveFormat == SaveFormat.Pdf && !_unread)
            {
                WritePdf(stream);
                return;
            }
            throw new NotSupportedException($"Aspose.Cells: rendering a workbook as {saveFormat} is the layout engine of the real library, which is not available here.");
        }

        // A column's width in characters when it is not fitted (the spreadsheet default), and the points
        // one character takes in the 10-point table font (wide enough for capitals), with the cell padding.
        private const double DefaultColumnWidth = 8.43;
        private const double PointsPerCharacter = 7;

        /// <summary>
        /// Each sheet as one section: a bordered table of its cells' text, the page as wide as the table.
        /// </summary>
        private void WritePdf(Stream stream)
        {
            var document = new MigraDocCore.DocumentObjectModel.Document();
            document.Styles["Normal"].Font.Size = 10;
            foreach (var worksheet in Worksheets)
            {
                var section = document.AddSection();
                var rows = worksheet.Cells.Rows;
                if (rows.Count == 0)
                {
                    continue;
                }
                int columns = rows.Values.Max(cells => cells.Keys.DefaultIfEmpty(-1).Max()) + 1;
                var table = section.AddTable();
                table.Borders.Width = 0.5;
                double tableWidth = 0;
                for (int c = 0; c < columns; c++)
                {
                    double characters = worksheet.ColumnWidths.TryGetValue(c, out var fitted) ? fitted : DefaultColumnWidth;
                    double width = Math.Max(characters, 1) * PointsPerCharacter + 10;
                    table.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromPoint(width));
                    tableWidth += width;
                }
                int lastRow = rows.Keys.Max();
                for (int r = 0; r <= lastRow; r++)
                {
                    var row = table.AddRow();
                    if (!rows.TryGetValue(r, out var cells))
                    {
                        continue;
                    }
                    foreach (var (column, text) in cells.Where(c => c.Value != null))
                    {
                        row.Cells[column].AddParagraph(text);
                    }
                }
                var pageSetup = section.PageSetup;
                pageSetup.PageFormat = MigraDocCore.DocumentObjectModel.PageFormat.A4;
                double margin = 36;
                pageSetup.LeftMargin = pageSetup.RightMargin = pageSetup.TopMargin = pageSetup.BottomMargin = MigraDocCore.DocumentObjectModel.Unit.FromPoint(margin);
                pageSetup.PageWidth = MigraDocCore.DocumentObjectModel.Unit.FromPoint(Math.Max(595.3, tableWidth + 2 * margin));
                pageSetup.PageHeight = MigraDocCore.DocumentObjectModel.Unit.FromPoint(841.9);
            }
            if (document.Sections.Count == 0)
            {
                document.AddSection();
            }
            var renderer = new MigraDocCore.Rendering.PdfDocumentRenderer(true) { Document = document };
            renderer.RenderDocument();
            renderer.PdfDocument.Save(stream, false);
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
            using var stream = File.Create(fileName);
            Save(stream, SaveFormat.Pdf);
        }
    }
}
