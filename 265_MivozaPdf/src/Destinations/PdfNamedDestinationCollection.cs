// Missing from the shipped part: written for the build from its callers.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Destinations
{
    /// <summary>The document's named destinations (the /Dests name tree).</summary>
    public partial class PdfNamedDestinationCollection : Collection<PdfNamedDestination>
    {
        /// <summary>
        /// Holds the flat array built by RebuildNamesArray and returned by BatchBuildIcon. It is
        /// null until RebuildNamesArray runs.
        /// </summary>
        private PdfCosArray names;

        public PdfNamedDestinationCollection() { }

        /// <summary>
        /// Reads the /Dests tree from the catalog's /Names dictionary. A value may be an array, or
        /// a dictionary whose /D entry holds the array. Missing or empty arrays are skipped. A
        /// number in the first slot gives a page-number destination; anything else gives a direct
        /// page destination.
        /// </summary>
        internal PdfNamedDestinationCollection(PdfCosDictionaryContainer catalog, bool copy)
        {
            foreach (var kv in PdfNameTree.Read(PdfNameTree.Tree(catalog, "/Dests")))
            {
                PdfCosObject v = kv.Value;
                if (v is PdfCosDictionary d) v = d["/D"];
                PdfCosArray a = v as PdfCosArray;
                if (a == null || a.Length == 0) continue;
                PdfDestination destination = a[0] is PdfCosNumber ? (PdfDestination)new PdfPageNumberDestination(a) : new PdfPageDirectDestination(a);
                Add(new PdfNamedDestination(kv.Key, destination));
            }
        }

        /// <summary>Gets the destination with the given name, or null.</summary>
        public PdfNamedDestination this[string name]
        {
            // A linear search using ordinal string equality. If two items share a name the first
            // one wins, and null is returned when no item matches.
            get { foreach (PdfNamedDestination d in this) if (d.Name == name) return d; return null; }
        }

        /// <summary>Rebuilds the flat /Names array from the items.</summary>
        internal void RebuildNamesArray()
        {
            // The array is rebuilt from scratch, with names in ordinal order and each name
            // followed by its destination array. For example, items "b" then "a" give [(a) destA
            // (b) destB]. A null name is written as an empty string, and a missing destination as
            // a null object.
            names = new PdfCosArray();
            List<PdfNamedDestination> sorted = new List<PdfNamedDestination>(this);
            sorted.Sort((x, y) => string.CompareOrdinal(x.Name, y.Name));
            foreach (PdfNamedDestination d in sorted)
            {
                names.Add(new PdfCosString(d.Name ?? ""));
                names.Add((PdfCosObject)d.Destination?.DestinationArray ?? new PdfCosNull());
            }
        }

        internal PdfCosObject BatchBuildIcon => names;
    }

    internal static class PdfNameTree
    {
        /// <summary>Collects the (key, value) leaves of a name tree, following /Kids.</summary>
        internal static List<KeyValuePair<string, PdfCosObject>> Read(PdfCosDictionary root)
        {
            List<KeyValuePair<string, PdfCosObject>> result = new List<KeyValuePair<string, PdfCosObject>>();
            Walk(root, result, 0);
            return result;
        }
        private static PdfCosObject Deref(PdfCosObject o)
        {
            return o;
        }
        /// <summary>
        /// Recursion stops below depth 64, so a cyclic or very deep /Kids chain ends instead of
        /// overflowing the stack. A node's own /Names pairs are collected before its kids. A
        /// trailing unpaired entry, non-string keys together with their values, and kids that are
        /// not dictionaries are all ignored.
        /// </summary>
        private static void Walk(PdfCosDictionary node, List<KeyValuePair<string, PdfCosObject>> result, int depth)
        {
            if (node == null || depth > 64) return;
            PdfCosArray names = node["/Names"] as PdfCosArray;
            if (names != null)
            {
                for (int i = 0; i + 1 < names.Length; i += 2)
                {
                    PdfCosString key = names[i] as PdfCosString;
                    if (key != null) result.Add(new KeyValuePair<string, PdfCosObject>(key.Value, names[i + 1]));
                }
            }
            PdfCosArray kids = node["/Kids"] as PdfCosArray;
            if (kids != null)
                for (int i = 0; i < kids.Length; i++) Walk(kids[i] as PdfCosDictionary, result, depth + 1);
        }
        /// <summary>
        /// Returns null if the catalog, its /Names entry, or the named subtree is missing or is not
        /// a dictionary.
        /// </summary>
        internal static PdfCosDictionary Tree(PdfCosDictionary catalog, string name)
        {
            PdfCosDictionary names = catalog?["/Names"] as PdfCosDictionary;
            return names?[name] as PdfCosDictionary;
        }
    }
}
