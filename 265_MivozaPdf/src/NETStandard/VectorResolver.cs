/*
 * Maintains a PDF number tree: sorted key/value pairs in /Nums arrays, held either on the root or
 * in leaves reached through /Kids, with each node's /Limits giving its key range. Add descends
 * with FindInsertPath, widens Limits along the path with UpdateLimits and inserts into the leaf in
 * key order. Remove and GetValue descend with FindPath and act on the first pair whose key
 * matches. A root that has /Nums is treated as a single leaf and skips the descent.
 */
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NETStandard
{
	internal class VectorResolver
	{
        PdfCosDictionary treeRoot;

        /// <summary>
        /// Builds a root whose /Kids holds one empty leaf with /Limits [0 0], so Add always has a
        /// leaf to reach. The lower limit stays 0 until a negative key arrives, even if 0 is never
        /// stored.
        /// </summary>
        internal VectorResolver()
        {
            PdfCosDictionaryContainer leaf = new PdfCosDictionaryContainer();
            leaf[PdfNames.Nums] = new PdfCosArray();
            PdfCosArray limits = new PdfCosArray();
            limits.Add(new PdfCosNumber(0));
            limits.Add(new PdfCosNumber(0));
            leaf[PdfNames.Limits] = limits;
            PdfCosArray kids = new PdfCosArray();
            kids.Add(leaf);
            this.treeRoot = new PdfCosDictionaryContainer();
            this.treeRoot[PdfNames.Kids] = kids;
        }

        internal VectorResolver(PdfCosDictionary treeRoot)
        {
            this.treeRoot = treeRoot;
        }

        internal PdfCosDictionary TreeRoot
        {
            get { return this.treeRoot; }
        }

        /// <summary>
        /// The root is checked for /Nums first; /Kids are followed only without it. A leaf reached
        /// without a /Nums array is given a new empty one.
        /// </summary>
        internal void Add(int key, PdfCosObject value)
        {
            if (this.treeRoot[PdfNames.Nums] != null)
            {
                this.InsertNumber(this.treeRoot[PdfNames.Nums] as PdfCosArray, key, value);
            }
            else
            {
                PdfCosArray kids = this.treeRoot[PdfNames.Kids] as PdfCosArray;
                List<PdfCosDictionary> path = this.FindInsertPath(kids, key);
                this.UpdateLimits(path, key);
                PdfCosDictionary leaf = path[path.Count - 1];
                PdfCosArray nums = leaf[PdfNames.Nums] as PdfCosArray;
                if (nums == null)
                {
                    nums = new PdfCosArray();
                    leaf[PdfNames.Nums] = nums;
                }

                this.InsertNumber(nums, key, value);
            }
        }

        internal void Remove(int key)
        {
            if (this.treeRoot[PdfNames.Nums] != null)
            {
                this.RemoveNumber(this.treeRoot[PdfNames.Nums] as PdfCosArray, key);
            }
            else
            {
                PdfCosArray kids = this.treeRoot[PdfNames.Kids] as PdfCosArray;
                // FindPath appends null when no kid's range holds the key, so a null last element
                // means the key is absent and nothing is removed.
                List<PdfCosDictionary> path = this.FindPath(kids, key);
                PdfCosDictionary leaf = path[path.Count - 1];
                if (leaf != null)
                {
                    PdfCosArray nums = leaf[PdfNames.Nums] as PdfCosArray;
                    this.RemoveNumber(nums, key);
                }
            }
        }

        /// <summary>
        /// Returns null when the key is absent; with duplicate keys the first stored value is
        /// returned.
        /// </summary>
        internal PdfCosObject GetValue(int key)
        {
            PdfCosObject value = null;
            if (this.treeRoot[PdfNames.Nums] != null)
            {
                value = this.FindNumber(this.treeRoot[PdfNames.Nums] as PdfCosArray, key);
            }
            else
            {
                PdfCosArray kids = this.treeRoot[PdfNames.Kids] as PdfCosArray;
                List<PdfCosDictionary> path = this.FindPath(kids, key);
                PdfCosDictionary leaf = path[path.Count - 1];
                if (leaf != null)
                {
                    PdfCosArray nums = leaf[PdfNames.Nums] as PdfCosArray;
                    value = this.FindNumber(nums, key);
                }
            }

            return value;
        }

        /// <summary>
        /// Scans the keys at even indexes for the first one larger than the new key and inserts the
        /// pair there, keeping /Nums ascending. Example: [3 a 5 b] with Add(4, c) stops at i=2 and
        /// gives [3 a 4 c 5 b]. An equal key is passed over, so a duplicate is stored after the
        /// existing pair instead of replacing it.
        /// </summary>
        void InsertNumber(PdfCosArray nums, int key, PdfCosObject value)
        {
            int i = 0;
            for (i = 0; i < nums.Length; i += 2)
            {
                if ((nums[i] as PdfCosNumber).Value > key)
                {
                    break;
                }
            }

            nums.Insert(i, new PdfCosNumber(key));
            nums.Insert(i + 1, value);
        }

        /// <summary>
        /// Removes only the first pair with a matching key; a missing key leaves the array
        /// unchanged.
        /// </summary>
        void RemoveNumber(PdfCosArray nums, int key)
        {
            int i = 0;
            for (i = 0; i < nums.Length; i += 2)
            {
                if ((nums[i] as PdfCosNumber).Value == key)
                {
                    nums.RemoveAt(i + 1);
                    nums.RemoveAt(i);
                    break;
                }
            }
        }

        PdfCosObject FindNumber(PdfCosArray nums, int key)
        {
            PdfCosObject value = null;
            for (int i = 0; i < nums.Length; i += 2)
            {
                if ((nums[i] as PdfCosNumber).Value == key)
                {
                    value = nums[i + 1];
                    break;
                }
            }

            return value;
        }

        List<PdfCosDictionary> FindInsertPath(PdfCosArray kids, int key)
        {
            List<PdfCosDictionary> path = new List<PdfCosDictionary>();
            this.FindInsertPath(kids, key, path);
            return path;
        }

        /// <summary>
        /// Picks the first kid whose upper limit is at least the key, or the last kid when the key
        /// is above every range, and recurses until a node without /Kids. Example: for kids with
        /// Limits [0 10] and [11 20], key 15 and key 25 both pick the second kid, and key -3 picks
        /// the first.
        /// </summary>
        void FindInsertPath(PdfCosArray kids, int key, List<PdfCosDictionary> path)
        {
            PdfCosDictionary selectedNode = null;
            for (int i = 0; i < kids.Length; i++)
            {
                selectedNode = null;
                PdfCosDictionary node = kids[i] as PdfCosDictionary;
                PdfCosArray limits = node[PdfNames.Limits] as PdfCosArray;
                int upperLimit = (int)(limits[1] as PdfCosNumber).Value;
                if (key <= upperLimit)
                {
                    selectedNode = node;
                }
                else if (i == (kids.Length - 1))
                {
                    selectedNode = node;
                }

                if (selectedNode != null)
                {
                    path.Add(selectedNode);
                    PdfCosArray childKids = selectedNode[PdfNames.Kids] as PdfCosArray;
                    if (childKids == null)
                    {
                        break;
                    }

                    this.FindInsertPath(childKids, key, path);
                    break;
                }
            }
        }

        /// <summary>
        /// Widens each node's Limits on the path so the key falls inside. In the example above,
        /// adding 25 turns [11 20] into [11 25], and adding -3 turns [0 10] into [-3 10].
        /// EditXmlFile is set only when a limit changes.
        /// </summary>
        void UpdateLimits(List<PdfCosDictionary> path, int key)
        {
            for (int i = 0; i < path.Count; i++)
            {
                PdfCosArray limits = path[i][PdfNames.Limits] as PdfCosArray;
                int lowerLimit = (int)(limits[0] as PdfCosNumber).Value;
                int upperLimit = (int)(limits[1] as PdfCosNumber).Value;
                if (key < lowerLimit)
                {
                    (limits[0] as PdfCosNumber).Value = key;
                    limits.EditXmlFile = true;
                }

                if (key > upperLimit)
                {
                    (limits[1] as PdfCosNumber).Value = key;
                    limits.EditXmlFile = true;
                }
            }
        }

        List<PdfCosDictionary> FindPath(PdfCosArray kids, int key)
        {
            List<PdfCosDictionary> path = new List<PdfCosDictionary>();
            this.FindPath(kids, key, path);
            return path;
        }

        /// <summary>
        /// Unlike the insert search, this enters only a kid whose [lower, upper] range contains the
        /// key. If none does, null is appended, which can also happen at a deeper level after
        /// matching nodes were added.
        /// </summary>
        void FindPath(PdfCosArray kids, int key, List<PdfCosDictionary> path)
        {
            bool found = false;
            for (int i = 0; i < kids.Length; i++)
            {
                PdfCosDictionary node = kids[i] as PdfCosDictionary;
                PdfCosArray limits = node[PdfNames.Limits] as PdfCosArray;
                int lowerLimit = (int)(limits[0] as PdfCosNumber).Value;
                int upperLimit = (int)(limits[1] as PdfCosNumber).Value;
                if ((key >= lowerLimit) && (key <= upperLimit))
                {
                    path.Add(node);
                    PdfCosArray childKids = node[PdfNames.Kids] as PdfCosArray;
                    if (childKids != null)
                    {
                        this.FindPath(childKids, key, path);
                    }

                    found = true;
                    break;
                }
            }

            if (!found)
            {
                path.Add(null);
            }
        }
    }
}
