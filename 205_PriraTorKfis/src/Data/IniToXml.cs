/*
 * Converts an INI file into an XML document rooted at "ini_file", with a Source_File entry for the
 * path, one child per [section] and one text child per key. Lines are trimmed first, and blank
 * lines and lines starting with ';' or '#' are dropped.
 */
using System;
using System.IO;
using System.Linq;
using PriraTor.Primitives.Extensions;
using PriraTor.Xml;
using Microsoft.Extensions.Logging;

namespace PriraTor.Kfis.Data;

public class IniToXml
{
	private readonly ILogger _logger;

	public IniToXml(ILogger logger)
	{
		_logger = logger;
	}

	public SimpleXmlDocument ToXml(string ini_path)
	{
		var lines = File.ReadAllLines(ini_path).Select(line => line.Trim())
			.Where(line => !string.IsNullOrEmpty(line) && line.StartsWith(";") == false && line.StartsWith("#") == false);
			
		var xml_document = new SimpleXmlDocument(_logger);

		var document = xml_document.CreateDefaultDocumentNode("ini_file");
		document.AppendChildNodeWithText("Source_File", ini_path);
		SimpleXmlNode section = null;

		foreach (string line in lines)
		{
			if (line[0] == '[')
			{
				string section_name = line.StripSurroundingText("[", "]");
				section = document.AppendChildNode(section_name);
				continue;
			}

			// Keys before the first section and lines without '=' are skipped. The split is at the
			// first '=', so "a=b=c" gives key a with value "b=c".
			if (section is not null && line.Contains('='))
			{
				string[] split = line.Split(['='], 2);
				section.AppendChildNodeWithText(split[0].Trim(), split[1].Trim().StripSurroundingQuotes("\""));
			}
		}

		return xml_document;
	}
}
