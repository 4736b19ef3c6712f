/*
 * Loads an index file in one of several formats and answers item lookups from it. A CSV file is
 * kept as a DataTable and read from its first row only. XML, XST, INI and HPS files are held as an
 * XML document and queried by XPath. Load must come first and clears any earlier document. Item
 * returns an empty string when nothing is loaded or when a lookup throws, and in the second case
 * it logs the exception.
 */
using System;
using System.Data;
using System.IO;
using PriraTor.Data;
using PriraTor.Xml;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.Kfis.Data;

public class IndexFileReader
{
    private readonly ILogger _logger;
    private SimpleXmlDocument _xmlDocument;
    private DataTable _csvDocument;

    public string Path { get; private set; } = string.Empty;
    public IndexFileType FileType { get; private set; }
    public string CsvDelimiter { get; set; } = ",";
    /// <summary>
    /// -1 means no zone count is set, so a numeric CSV index is only shifted from one-based to
    /// zero-based.
    /// </summary>
    public int ZoneCount { get; set; } = -1;

    public IndexFileReader(ILogger logger)
	{
		_logger = logger;
	}
    
    public IndexFileReader()
        : this(NullLogger.Instance) { }

    public string Item(string item_index)
    {
	    try
	    {
		    if (_csvDocument != null)
		    {
			    //adjust the index relative to zones - if we've got 2 zones and 6 columns index > 4 means metadata (csv doesn't have context of 'zones' anyway)
			    if (int.TryParse(item_index, out int column_index) == false)
			    {
				    // A non-numeric index is used as a column name in the first row.
				    return CsvValueByName(item_index);
                }

                // A numeric index is taken as 1-based and shifted past the zone columns. With 6
                // columns and 2 zones, index 1 becomes 2.
                if (ZoneCount > -1 && CsvColumnCount > ZoneCount)
				{
 					column_index += ZoneCount - 1;
				}
				else
				{
					column_index--;
				}

				// Without zone adjustment, index "0" becomes -1 and is clamped to the first
				// column, the same column that "1" reads.
				return CsvValueByIndex(Math.Max(0, column_index));
		    }
		    if (_xmlDocument != null)
		    {
			    return _xmlDocument.GetFirstValueByXPath(item_index);
		    }
	    }
	    catch (Exception ex)
	    {
		    _logger.LogError("{ex}", ex);
	    }
      
	    return string.Empty;
    }

	public bool Load(string file_path, IndexFileType file_type)
	{
		try
		{
			Path = file_path;
			FileType = file_type;

			// Earlier documents are cleared before the existence check, so a failed load leaves
			// nothing from the previous file readable, while Path and FileType still record the
			// attempt.
			ClearDocuments();

            if (File.Exists(file_path) == false)
			{
				return false;
			}

			// INI and HPS share the INI reader; any type not listed here returns false.
			switch (file_type)
			{
				case IndexFileType.CSV: return LoadCsv();
				case IndexFileType.XML: return LoadXml();
				case IndexFileType.XST: return LoadXst();
				case IndexFileType.INI:
				case IndexFileType.HPS: return LoadIni();
			}

		}
		catch (Exception ex)
		{
			_logger.LogError("{ex}", ex);
		}

		return false;
	}

    private void ClearDocuments()
    {
        _xmlDocument = null;
        _csvDocument = null;
    }

    private bool LoadCsv()
	{
		var converter = new DataTableTextConverter(_logger);
		var result = converter.LoadFromCSV(Path, CsvDelimiter);
		_csvDocument = result.ValueOrDefault;
		return result.IsSuccess;
	}

	private bool LoadXml()
	{
		_xmlDocument = new SimpleXmlDocument(_logger);
		return _xmlDocument.LoadDocumentNode(Path, false, out string _);
	}

	private bool LoadXst()
	{
		var xst_to_xml = new XeroxXstReader(_logger);
		_xmlDocument = xst_to_xml.ToXml(Path);
		return _xmlDocument != null;
	}

	private bool LoadIni()
	{
		var ini_to_xml = new IniToXml(_logger);
		_xmlDocument = ini_to_xml.ToXml(Path);
		return _xmlDocument != null;
	}

	private string CsvValueByIndex(int column_index)
	{
		return _csvDocument.Rows[0][column_index].ToString() ?? string.Empty;
	}

    public string CsvValueByName(string column_name)
    {
        return _csvDocument.Rows[0][column_name].ToString() ?? string.Empty;
    }

    public int CsvColumnCount => _csvDocument?.Columns?.Count ?? 0;

}
