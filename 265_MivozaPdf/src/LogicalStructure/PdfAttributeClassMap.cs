/*
 * Maps class names to attribute objects inside a COS dictionary. A class maps either to one
 * attribute's dictionary or to a collection's SortCommand object. Each public method normalizes a
 * name the same way before using it as a key: it trims the name, adds a leading slash if missing
 * and escapes it. GetNames reverses only the slash.
 */
using System;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.LogicalStructure
{
  public class PdfAttributeClassMap
  {
    private PdfCosDictionary m_cosDictionary;

    public PdfAttributeClassMap()
    {
      // A new map starts as an empty dictionary container. The internal constructor instead wraps
      // an existing dictionary and writes straight into it.
      m_cosDictionary = new PdfCosDictionaryContainer();
    }

    internal PdfAttributeClassMap(PdfCosDictionary cosDictionary)
    {
      m_cosDictionary = cosDictionary;
    }

    public PdfCosDictionary CosDictionary
    {
      get
      {
        return (m_cosDictionary);
      }
    }

    public void CreateMapping(string name, PdfStructureElementAttribute attribute)
    {
      if (string.IsNullOrEmpty(name))
      {
        throw new ArgumentNullException("name");
      }
      if (attribute == null)
      {
        throw new ArgumentNullException("attribute");
      }

      name = name.Trim();

      if (!name.StartsWith("/"))
      {
        name = "/" + name;
      }

      name = EditorInfo.EscapeName(name, true);

      // Assigning to an existing key replaces the earlier mapping for that class.
      m_cosDictionary[name] = (attribute.CosDictionary);
    }

    public void CreateMapping(string name, PdfStructureElementAttributeCollection attributes)
    {
      if (string.IsNullOrEmpty(name))
      {
        throw new ArgumentNullException("name");
      }
      if (attributes == null)
      {
        throw new ArgumentNullException("attribute");
      }

      name = name.Trim();

      if (!name.StartsWith("/"))
      {
        name = "/" + name;
      }

      name = EditorInfo.EscapeName(name, true);

      // The collection's SortCommand object is stored under the key, not the collection wrapper
      // itself.
      m_cosDictionary[name] = attributes.SortCommand;
    }

    public void RemoveMapping(string name)
    {
      if (string.IsNullOrEmpty(name))
      {
        throw new ArgumentNullException("name");
      }

      name = name.Trim();

      if (!name.StartsWith("/"))
      {
        name = "/" + name;
      }

      name = EditorInfo.EscapeName(name, true);
      // The key is normalized exactly as in CreateMapping, so the same input name reaches the same
      // entry.
      m_cosDictionary.DisposeDirectory(name);
    }

    public string[] GetNames()
    {
      var keys = m_cosDictionary.Keys;

      for (int i = 0; i < keys.Length; ++i)
      {
        // Strips the first character of each key, so "/Note" becomes "Note". Escaped characters
        // are not unescaped.
        keys[i] = keys[i].Substring(1);
      }

      return (keys);
    }
  }
}
