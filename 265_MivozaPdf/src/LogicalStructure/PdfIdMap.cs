/*
 * Ties string identifiers to structure elements. It writes each pair into a ResourceSet tree,
 * whose SortCommand is exposed as BatchBuildIcon, and also keeps an in-memory dictionary. Reads
 * consult only the dictionary, and both constructors start it empty. As a result, only identifiers
 * assigned through the indexer on this instance are found, even when the wrapped tree already
 * holds entries.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.LogicalStructure
{
  public class PdfIdMap
  {
    private Dictionary<string, PdfStructureElement> m_elements;
    private ResourceSet m_idTree;

    public PdfIdMap()
    {
      m_idTree = new ResourceSet();
      m_elements = new Dictionary<string, PdfStructureElement>();
    }

    internal PdfIdMap(PdfCosDictionary cosDictionary)
    {
      m_idTree = new ResourceSet(cosDictionary);
      m_elements = new Dictionary<string, PdfStructureElement>();
    }

    internal PdfCosObject BatchBuildIcon
    {
      get
      {
        return (m_idTree.SortCommand);
      }
    }

    public PdfStructureElement this[string identifier]
    {
      get
      {
        if (identifier == null)
        {
          throw new ArgumentNullException("identifier cannot be null.");
        }

        PdfStructureElement element = null;

        // A missing identifier yields null instead of throwing.
        if (m_elements.ContainsKey(identifier))
        {
          element = m_elements[identifier];
        }

        return (element);
      }
      set
      {
        if (identifier == null)
        {
          throw new ArgumentNullException("identifier cannot be null.");
        }

        // Assigning null works as removal from both the dictionary and the tree.
        if (value != null)
        {
          m_elements[identifier] = value;
          m_idTree.BatchBuildIcon(identifier, value.CosDictionary);
        }
        else
        {
          m_elements.Remove(identifier);
          m_idTree.ExtractProcess(identifier);
        }
      }
    }
  }
}
