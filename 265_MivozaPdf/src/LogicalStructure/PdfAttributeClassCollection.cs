/*
 * Keeps a list of attribute class names in step with the PDF object that stores them, which is
 * either a COS array or, when loaded from a single name, one COS name. The internal constructors
 * fill the list through the base insert, so loading does not touch the COS object. Every later
 * insert, set, remove or clear first turns a lone COS name into a one-element array and then edits
 * the list and the array at the same index. BatchBuildIcon hands out whichever of the two is
 * current.
 */
using System;
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.LogicalStructure
{
  public class PdfAttributeClassCollection : Collection<string>
  {
    /// <summary>
    /// Null only while the collection still wraps a single COS name and no edit has happened.
    /// </summary>
    private PdfCosArray m_cosArray;
    private PdfCosName m_cosName;

    public PdfAttributeClassCollection()
    {
      m_cosArray = new PdfCosArray();
    }

    internal PdfAttributeClassCollection(PdfCosArray cosArray)
    {
      m_cosArray = cosArray;

      // Entries that are not COS names become null in the list, so list and array indexes stay
      // aligned.
      for (var index = 0; index < cosArray.Length; index++)
      {
        var cosName = cosArray[index] as PdfCosName;

        if (cosName != null)
        {
          base.InsertItem(index, cosName.Value);
        }
        else
        {
          base.InsertItem(index, null);
        }
      }
    }

    /// <summary>
    /// The single name is kept as it is until the first edit turns it into an array.
    /// </summary>
    internal PdfAttributeClassCollection(PdfCosName cosName)
    {
      m_cosName = cosName;

      base.InsertItem(0, cosName.Value);
    }

    internal PdfCosObject BatchBuildIcon
    {
      get
      {
        if (m_cosArray == null)
        {
          return (m_cosName);
        }
        return (m_cosArray);
      }
    }

    protected override void InsertItem(int index, string newItem)
    {
      // Null, empty and, by the check below, whitespace-only input is not caught here.
      // Whitespace-only input is trimmed to an empty string and stored.
      if (string.IsNullOrEmpty(newItem))
      {
        throw new ArgumentNullException("Attribute class name cannot be null or empty.");
      }

      if (m_cosArray == null && m_cosName != null)
      {
        m_cosArray = new PdfCosArray();
        m_cosArray.Add(m_cosName);
        m_cosName = null;
      }

      // The list keeps the trimmed text, while the COS side gets a slash prefix and escaping. For
      // example, " Table " is listed as "Table" and stored as the escaped "/Table".
      newItem = newItem.Trim();

      base.InsertItem(index, newItem);

      if (!newItem.StartsWith("/"))
      {
        newItem = "/" + newItem;
      }

      newItem = EditorInfo.EscapeName(newItem, true);
      m_cosArray.Insert(index, new PdfCosName(newItem));
    }

    protected override void SetItem(int index, string newItem)
    {
      if (string.IsNullOrEmpty(newItem))
      {
        throw new ArgumentNullException("Attribute class name cannot be null or empty.");
      }

      EnsureCosArray();

      newItem = newItem.Trim();

      base.SetItem(index, newItem);

      if (!newItem.StartsWith("/"))
      {
        newItem = "/" + newItem;
      }

      newItem = EditorInfo.EscapeName(newItem, true);
      m_cosArray[index] = new PdfCosName(newItem);
    }

    protected override void RemoveItem(int index)
    {
      EnsureCosArray();
      base.RemoveItem(index);
      m_cosArray.RemoveAt(index);
    }

    protected override void ClearItems()
    {
      EnsureCosArray();
      base.ClearItems();
      m_cosArray.Clear();
    }

    /// <summary>
    /// Promotes the lone COS name to a one-element array so that index-based edits line up with the
    /// list.
    /// </summary>
    private void EnsureCosArray()
    {
      if (m_cosArray == null && m_cosName != null)
      {
        m_cosArray = new PdfCosArray();
        m_cosArray.Add(m_cosName);
        m_cosName = null;
      }
    }
  }
}
