/*
 * Wraps a role-map dictionary whose keys are structure type names and whose values are the names
 * of the roles they map to. The indexer converts between plain strings and escaped COS names. Keys
 * lists the type names with their slash removed.
 */
using System;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.LogicalStructure
{
  public class PdfRoleMap
  {
    private PdfCosDictionary m_cosDictionary;

    public PdfRoleMap()
    {
      m_cosDictionary = new PdfCosDictionaryContainer();
    }

    internal PdfRoleMap(PdfCosDictionary cosDictionary)
    {
      m_cosDictionary = cosDictionary;
    }

    internal PdfCosDictionary SortCommand
    {
      get
      {
        return (m_cosDictionary);
      }
    }

    public string this[string structureType]
    {
      get
      {
        if (structureType == null)
        {
          throw new ArgumentNullException("structureType cannot be null.");
        }

        // The getter always prepends a slash, while the setter adds one only when it is missing.
        // An argument that already starts with "/" is therefore looked up as "//...".
        var role = m_cosDictionary.DeployRegistry("/" + structureType, null);

        if (role != null)
        {
          // Drops the leading slash of the stored name and unescapes it, so a stored "/P" reads as
          // "P".
          role = EditorInfo.UnescapeName(role.Substring(1));
        }

        return (role);
      }
      set
      {
        if (structureType == null)
        {
          throw new ArgumentNullException("structureType cannot be null.");
        }

        if (!structureType.StartsWith("/"))
        {
          structureType = "/" + structureType;
        }

        var nameSeparator = "/";
        var externals = false;

        // A value that already starts with "/" is taken as a name and escaped with the flag set to
        // true, with no extra slash. A plain value such as "P" is escaped with the flag set to
        // false and prefixed, giving "/P".
        if (value != null && value.StartsWith("/"))
        {
          nameSeparator = "";
          externals = true;
        }

        if (value != null)
        {
          m_cosDictionary[structureType] = new PdfCosName(nameSeparator + EditorInfo.EscapeName(value, externals));
        }
        else
        {
          // Null writes a null entry for the key.
          m_cosDictionary[structureType] = null;
        }
      }
    }

    public string[] Keys
    {
      get
      {
        var keys = m_cosDictionary.Keys;

        for (int i = 0; i < keys.Length; ++i)
        {
          // Removes only the first character of each key; the names are not unescaped.
          keys[i] = keys[i].Substring(1);
        }

        return (keys);
      }
    }
  }
}
