/*
 * Converts an XST template into an XML document rooted at "xerox_template", with a Source_File
 * entry. Lines are cleaned and blank ones dropped, then one pass tracks a section and an item
 * inside it. A section opens with a bracketed header and closes with "end". An item opens with a
 * line ending in "{" and closes with a line starting with "}"; a bare "{" writes straight into the
 * section. Inside an item, lines ending in ';' become properties, and a line ending in ',' starts
 * a value list that runs to the next ';'.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PriraTor.Primitives.Extensions;
using PriraTor.Xml;
using Microsoft.Extensions.Logging;

namespace PriraTor.Kfis.Data;

public class XeroxXstReader
{
    private readonly ILogger _logger;

    public XeroxXstReader(ILogger logger)
    {
	    _logger = logger;
    }

    public SimpleXmlDocument ToXml(string xst_path)
	{
		// Strips leading spaces and tabs together with one optional '*', and also trailing spaces
		// and tabs, so "  * Name = 1;  " becomes "Name = 1;".
		var line_cleanup = new Regex("(^[ \\t]*\\*?[ \\t]*)|[ \\t]*$");
		var xml_formatter = new Regex(@"^\[|\]$");
		var file_lines = System.IO.File.ReadAllLines(xst_path).Select(line => line_cleanup.Replace(line, String.Empty)).
			Where(line => !String.IsNullOrEmpty(line)).ToArray();

		var xml_document = new SimpleXmlDocument(_logger);

		var document = xml_document.CreateDefaultDocumentNode("xerox_template");
        document.AppendChildNodeWithText("Source_File", xst_path);
        
		SimpleXmlNode section_node = null;
		SimpleXmlNode item_node = null;
		int xst_length = file_lines.Length;

		for (int index = 0; index < xst_length; index++)
		{
			if (section_node is null)
			{
				//== Section ==
				if (file_lines[index].StartsWith("["))
				{
					var xml_line = xml_formatter.Replace(file_lines[index], string.Empty).Split(' ');
					// A header "[type name]" becomes a node called name that carries a type
					// attribute; lines before any header are ignored.
					section_node = document.AppendChildNode(xml_line[1]);
					section_node.AppendAttribute("type", xml_line[0]);
				}
			}
			else
			{
				if (item_node is null)
				{
					if (file_lines[index].StartsWith("{"))
					{
						item_node = section_node;
						//don't write anything (yet)
					}
					else if (file_lines[index].EndsWith("{"))
					{
						//== Item ==
						string node_name = file_lines[index][..^1];
						// An XML element name cannot start with a digit, so a numeric item name
						// gets the section's type attribute as a prefix, or the root's name if the
						// type is empty; item "1" in a section of type Text becomes "Text1".
						if (!String.IsNullOrEmpty(node_name) && Char.IsDigit(node_name, 0))
						{
							if (!String.IsNullOrEmpty(section_node.GetAttributeValue("type")))
							{
								// Use the type of the parent - should be Text.
								node_name = section_node.GetAttributeValue("type") + node_name;
							}
							else
							{
								node_name = section_node.ParentNode.NodeName + node_name;
							}
						}
						item_node = section_node.AppendChildNode(node_name);
					}
					else if (String.Equals(file_lines[index], "end", StringComparison.InvariantCultureIgnoreCase))
					{
						section_node = null;
					}
				}
				else
				{
					//== Section Close ==
					if (file_lines[index] == "}")
					{
						item_node = null;
					}
					else if (file_lines[index].StartsWith("}"))
					{
						// contains failure information..
						item_node.AppendChildNodeWithText("status", file_lines[index][..^1].StripSurroundingText("(", ")"));
						item_node = null;
					}
					else if (file_lines[index].EndsWith(";"))
					{
						//== Property ==
						ParseProperty(item_node, file_lines[index]);
					}
					else if (file_lines[index].EndsWith(","))
					{
						//== Multi-Property ==
						bool end_property = false;
						var multi_property_lines = new List<string>();

						// Collects lines until one ends with ';' or the file runs out. The index
						// stays on that last line, so the for loop's increment moves past it.
						while (index < xst_length && !end_property)
						{
							multi_property_lines.Add(file_lines[index].Trim());
							end_property = file_lines[index].EndsWith(";");
							if (!end_property)
							{
								index++;
							}
						}
						ParseMultiLineProperty(item_node, multi_property_lines);
					}
				}
			}
		}

		return xml_document;
	}

	private static void ParseProperty(SimpleXmlNode item_node, string property_line)
	{
		// Splitting at the first '=' keeps any later '=' in the value. For example, string Title =
		// "Invoice"; gives a child Title holding Invoice with type="string", since the ';' and the
		// surrounding quotes are removed.
		string[] keyvalue = property_line.Split(new[] { '=' }, 2);

		var value = keyvalue[1].RemoveTrailing(";", StringComparison.Ordinal).Trim().StripSurroundingQuotes("\"");

		keyvalue = keyvalue[0].Trim().Split(new[] { ' ' }, 2);

		var node = item_node.AppendChildNodeWithText(keyvalue[1], value);
		node?.AppendAttribute("type", keyvalue[0]);
    }

    private static void ParseMultiLineProperty(SimpleXmlNode item_node, System.Collections.Generic.List<string> multi_lines)
	{
		//Format will be
		//key = "value1",
		//key:type = "value2",
		//key:valuetype = "value 3";

		string[] keyvalue = multi_lines[0].Split(new[] { '=' }, 2);
        // The first line keeps only its value part; the joined text then loses its trailing ';',
        // and only the name after the type word is used for the node.
        multi_lines[0] = keyvalue[1].StripSurroundingQuotes("\"");

		// Blast away line breaks in the xst script
		string combined_lines = String.Join(" ", multi_lines.Select(line => line.Trim())).RemoveTrailing(";", StringComparison.Ordinal);
		
		keyvalue = keyvalue[0].Trim().Split(new[] { ' ' }, 2);

		var sub_item_node = item_node.AppendChildNode(keyvalue[1]);
		foreach (var value_type_pair in combined_lines.SplitExtended(",").Select(value => value.Trim()))
		{
			// A part starting with a quote or without ':' becomes a "value" child. Otherwise it is
			// split at the first ':' into element name and text, so label:"Total" gives a child
			// label holding Total.
			if (value_type_pair.StartsWith("\"") || !value_type_pair.Contains(":"))
			{
				// Assume that the type is "value" if no valuetype is given.
				sub_item_node.AppendChildNodeWithText("value", value_type_pair.StripSurroundingQuotes("\""));
				continue;
			}

			var value_type = value_type_pair.Split([':'], 2);
			sub_item_node.AppendChildNodeWithText(value_type[0], value_type[1].StripSurroundingQuotes("\""));
		}
	}
}
