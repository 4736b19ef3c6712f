/*
 * Maintains a PDF number tree of integer keys mapped to objects. A root with its own /Nums array
 * is treated as flat; otherwise lookups descend /Kids nodes by their /Limits ranges to a leaf's
 * /Nums array. Nums arrays store key and value pairs side by side in ascending key order. Add
 * walks an insert path and widens Limits along it, while Remove and GetValue use FindPath, whose
 * trailing null marks a key not covered by any range.
 */
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
	internal class PathSerializer
	{
		private PdfCosDictionary root;

		/// <summary>
		/// The default tree has one leaf with an empty Nums array and Limits [0, 0] under the
		/// root's Kids.
		/// </summary>
		internal PathSerializer()
		{
			var kids = new PdfCosDictionaryContainer();
			kids[PdfNames.Nums] = new PdfCosArray();
			var limits = new PdfCosArray();
			limits.Add(new PdfCosNumber(0));
			limits.Add(new PdfCosNumber(0));
			kids[PdfNames.Limits] = limits;
			var kidContainer = new PdfCosArray();
			kidContainer.Add(kids);
			root = new PdfCosDictionaryContainer();
			root[PdfNames.Kids] = kidContainer;
		}
		internal PathSerializer(PdfCosDictionary root)
		{
			this.root = root;
		}

		internal PdfCosDictionary Root
		{
			get { return root; }
		}

		internal void Add(int key, PdfCosObject value)
		{
			// A missing Nums array at the root selects the Kids branch, which expects every kid to
			// carry a Limits array.
			if (root[PdfNames.Nums] != null)
			{
				InsertEntry(root[PdfNames.Nums] as PdfCosArray, key, value);
			}
			else
			{
				var kids = root[PdfNames.Kids] as PdfCosArray;
				var path = FindInsertPath(kids, key);
				UpdateLimits(path, key);
				var node = path[path.Count - 1];
				var nums = node[PdfNames.Nums] as PdfCosArray;
				if (nums == null)
				{
					nums = new PdfCosArray();
					node[PdfNames.Nums] = nums;
				}
				InsertEntry(nums, key, value);
			}
		}

		internal void Remove(int key)
		{
			if (root[PdfNames.Nums] != null)
			{
				RemoveEntry(root[PdfNames.Nums] as PdfCosArray, key);
			}
			else
			{
				var kids = root[PdfNames.Kids] as PdfCosArray;
				var path = FindPath(kids, key);
				var node = path[path.Count - 1];
				if (node != null)
				{
					var nums = node[PdfNames.Nums] as PdfCosArray;
					RemoveEntry(nums, key);
				}
			}
		}

		internal PdfCosObject GetValue(int key)
		{
			PdfCosObject value = null;

			if (root[PdfNames.Nums] != null)
			{
				value = FindEntry(root[PdfNames.Nums] as PdfCosArray, key);
			}
			else
			{
				var kids = root[PdfNames.Kids] as PdfCosArray;
				var path = FindPath(kids, key);
				var node = path[path.Count - 1];
				if (node != null)
				{
					var nums = node[PdfNames.Nums] as PdfCosArray;
					value = FindEntry(nums, key);
				}
			}
			return value;
		}

		/// <summary>
		/// Inserts before the first key greater than key, keeping order; for [1,a,5,b], key 3 gives
		/// [1,a,3,v,5,b]. An equal key is not replaced, so the new pair lands after it.
		/// </summary>
		private void InsertEntry(PdfCosArray nums, int key, PdfCosObject value)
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
		/// Only the first pair with a matching key is removed; a missing key leaves the array
		/// unchanged.
		/// </summary>
		private void RemoveEntry(PdfCosArray nums, int key)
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

		private PdfCosObject FindEntry(PdfCosArray nums, int key)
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

		private List<PdfCosDictionary> FindInsertPath(PdfCosArray kidsArray, int key)
		{
			var path = new List<PdfCosDictionary>();
			FindInsertPath(kidsArray, key, path);
			return path;
		}

		/// <summary>
		/// At each level, takes the first kid whose upper limit is at least key, or the last kid if
		/// none is, then descends until a node has no Kids.
		/// </summary>
		private void FindInsertPath(PdfCosArray kidsArray, int key, List<PdfCosDictionary> path)
		{
			PdfCosDictionary node = null;
			for (int i = 0; i < kidsArray.Length; i ++)
			{
				node = null;
				var kid = kidsArray[i] as PdfCosDictionary;
				var limits = kid[PdfNames.Limits] as PdfCosArray;
				var lowerLimit = (limits[0] as PdfCosNumber).Value;
				int upperLimit = (int)(limits[1] as PdfCosNumber).Value;

				if (key <= upperLimit)
				{
					node = kid;
				}
				else
				{
					if(i == kidsArray.Length - 1)
					{
						node = kid;
					}
				}

				if (node != null)
				{
					path.Add(node);
					var kids = node[PdfNames.Kids] as PdfCosArray;
					if (kids == null)
					{
						break;
					}
					FindInsertPath(kids, key, path);
					break;
				}
			}
		}

		/// <summary>
		/// Widens each node's Limits on the path to include key; in the default tree, adding 7
		/// turns [0,0] into [0,7]. Changed arrays get FreeFunction set.
		/// </summary>
		private void UpdateLimits(List<PdfCosDictionary> path, int key)
		{
			for (int i = 0; i < path.Count; i ++)
			{
				var limits = path[i][PdfNames.Limits] as PdfCosArray;
				int lowerLimit = (int)(limits[0] as PdfCosNumber).Value;
				int upperLimit = (int)(limits[1] as PdfCosNumber).Value;

				if (key < lowerLimit)
				{
					(limits[0] as PdfCosNumber).Value = key;
					limits.FreeFunction = true;
				}
				if (key > upperLimit)
				{
					(limits[1] as PdfCosNumber).Value = key;
					limits.FreeFunction = true;
				}
			}
		}

		private List<PdfCosDictionary> FindPath(PdfCosArray kidsArray, int key)
		{
			var path = new List<PdfCosDictionary>();
			FindPath(kidsArray, key, path);			
			return path;
		}

		/// <summary>
		/// Descends into the first kid whose range contains key; if no kid at a level matches, null
		/// is appended, so a null last entry means not found.
		/// </summary>
		private void FindPath(PdfCosArray kidsArray, int key, List<PdfCosDictionary> path)
		{
			bool find = false;
			for (int i = 0; i < kidsArray.Length; i ++)
			{
				var kid = kidsArray[i] as PdfCosDictionary;
				var limits = kid[PdfNames.Limits] as PdfCosArray;
				int lowerLimit = (int)(limits[0] as PdfCosNumber).Value;
				int upperLimit = (int)(limits[1] as PdfCosNumber).Value;
				if (key >= lowerLimit)
				{
					if (key <= upperLimit)
					{
						path.Add(kid);
						var kids = kid[PdfNames.Kids] as PdfCosArray;
						if (kids != null)
						{
							FindPath(kids, key, path);
						}
						find = true;
						break;
					}
				}
			}
			if (find == false)
			{
				path.Add(null);
			}
		}
	}
}
