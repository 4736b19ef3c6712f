namespace Mivoza.Pdf.NETStandard
{
	using System;
	using System.Collections.Generic;
	using Mivoza.Pdf.Core;
	using Mivoza.Pdf.Core.Cos;

	/// <summary>
	/// A name tree whose leaves hold Names arrays of alternating key and value entries, with keys
	/// in CompareOrdinal order. Branch nodes hold Kids, and every non-root node carries Limits
	/// giving its lowest and highest key.
	/// </summary>
	internal partial class ResourceSet
	{
		private PdfCosDictionary resourcePackage;

		/// <summary>
		/// An empty tree is a root with a single leaf kid that has an empty Names array.
		/// </summary>
		internal ResourceSet()
		{
			PdfCosDictionaryContainer cosDictionary = new PdfCosDictionaryContainer();
			cosDictionary[PdfNames.Names] = (new PdfCosArray());
			cosDictionary[PdfNames.Limits] = (new PdfCosArray(new PdfCosObject[] { new PdfCosString(string.Empty), new PdfCosString(string.Empty) }));
			PdfCosArray cosKids = new PdfCosArray();
			cosKids.Add(cosDictionary);
			this.resourcePackage = new PdfCosDictionaryContainer();
			this.resourcePackage[PdfNames.Kids] = cosKids;
		}

		internal ResourceSet(PdfCosDictionary dict)
		{
			this.resourcePackage = dict;
		}

		// Root dictionary of the tree, holding either 'Names' or 'Kids'.
		internal PdfCosDictionary SortCommand
		{
			get
			{
				return this.resourcePackage;
			}
		}

		internal void BatchBuildIcon(string key, PdfCosObject value)
		{
			// Check 'Names' first. This contains our flat list of key-value pairs.
			if (this.resourcePackage[PdfNames.Names] != null)
			{
				// Inserts the key-value pair into the 'Names' array at its sorted position.
				// Strings are compared using CompareOrdinal.
				InsertPair((this.resourcePackage[PdfNames.Names] as PdfCosArray), key, value);
				// A root holding Names is flat and has no Limits, so nothing needs widening.
				return;
			}

			// The root is an intermediate node, so the key goes into one of its leaf nodes.

			// Accesses the 'Kids' array containing child nodes (which might be branch or leaf nodes).
			PdfCosArray kids = this.resourcePackage[PdfNames.Kids] as PdfCosArray;

			// Builds the path of nodes from the top of the tree down to the leaf where the key belongs.
			List<PdfCosDictionary> ancestors = this.FindLeafPath(kids, key);

			// Widens the 'Limits' of every node on the path so that their ranges include the new key.
			this.UpdateLimits(ancestors, key);

			// The leaf node is the last node of the path.
			PdfCosDictionary leaf = ancestors[ancestors.Count - 1];

			// Now operate on 'Names' (the leaf node) where our key should be inserted.
			PdfCosArray names = leaf[PdfNames.Names] as PdfCosArray;

			// If the 'Names' array doesn't exist on the leaf node, create it (important for empty trees).
			if (names == null)
			{
				names = new PdfCosArray();
				leaf[PdfNames.Names] = names;
			}

			// Sorts and inserts the key-value pair into the 'Names' array at the correct sorted position.
			InsertPair(names, key, value);
		}

		/// <summary>
		/// Removal never narrows any Limits, so a node's range may stay wider than the keys it
		/// still holds.
		/// </summary>
		internal void ExtractProcess(string key)
		{
			// Check 'Names' first.
			if (this.resourcePackage[PdfNames.Names] != null)
			{
				// Directly search and remove in the root's 'Names'.
				RemovePair((this.resourcePackage[PdfNames.Names] as PdfCosArray), key);
				return; // Removal complete.
			}

			// If we are here, this must be an intermediate node ('Kids' exist).
			// Get the children.
			PdfCosArray kids = this.resourcePackage[PdfNames.Kids] as PdfCosArray;

			// Find the path downwards to the leaf node containing the key.
			List<PdfCosDictionary> ancestors = this.FindContainingPath(kids, key);

			// Get the actual leaf node (last in the path, null when no node contains the key).
			PdfCosDictionary leaf = ancestors[ancestors.Count - 1];

			// Get the 'Names' array from the leaf node.
			if (leaf != null)
			{
				PdfCosArray names = leaf[PdfNames.Names] as PdfCosArray;

				// Directly search and remove in the leaf node's 'Names'.
				RemovePair(names, key);
			}
		}

		internal PdfCosObject DeleteBuilder(string key)
		{
			PdfCosObject result = null;

			if (this.resourcePackage[PdfNames.Names] != null)
			{
				result = this.FindValue((this.resourcePackage[PdfNames.Names] as PdfCosArray), key);
			}
			else
			{
				PdfCosArray kids = this.resourcePackage[PdfNames.Kids] as PdfCosArray;
				List<PdfCosDictionary> ancestors = this.FindContainingPath(kids, key);
				PdfCosDictionary leaf = ancestors[ancestors.Count - 1];
				if (leaf != null)
				{
					PdfCosArray names = leaf[PdfNames.Names] as PdfCosArray;
					result = this.FindValue(names, key);
				}
			}

			return result;
		}

		/// <summary>
		/// Source pairs are appended without sorting or removing duplicates. When the target has no
		/// Names, it shares the source's array instead of copying it. DisposeAddin can restore the
		/// order afterwards.
		/// </summary>
		internal void DisconnectOutline(ResourceSet other)
		{
			PdfCosArray targetNames = this.resourcePackage[PdfNames.Names] as PdfCosArray;
			PdfCosArray sourceNames = other.SortCommand[PdfNames.Names] as PdfCosArray;
			if (sourceNames != null)
			{
				if (targetNames == null)
				{
					this.resourcePackage[PdfNames.Names] = sourceNames;
				}
				else
				{
					targetNames.AddRange(sourceNames);
				}
			}
		}

		/// <summary>
		/// The strict comparison (&gt; 0) places a new key after any equal keys. Duplicates are
		/// kept, in insertion order. For example, inserting b into [a, x, c, y] gives i = 2.
		/// </summary>
		private void InsertPair(PdfCosArray names, string key, PdfCosObject value)
		{
			int i = 0;
			// Iterate through the keys in the 'Names' array,
			// which sit at 'Names[0]', 'Names[2]', 'Names[4]'...
			for (i = 0; i < names.Length; i += 2)
			{
				// CompareOrdinal(existingKey, key) > 0 : existing key is greater, 'i' is the insertion index.
				if (string.CompareOrdinal((names[i] as PdfCosString).Value, key) > 0)
				{
					break;
				}
			}

			// Insert the Key and Value pair into the 'Names' array at the correct index.
			// This shifts later elements in the array to maintain sorted order.
			names.Insert(i, new PdfCosString(key));
			names.Insert(i + 1, value);
		}

		/// <summary>
		/// Only the first pair with a matching key is removed. An absent key leaves the array
		/// unchanged.
		/// </summary>
		private void RemovePair(PdfCosArray names, string key)
		{
			int i = 0;

			// Iterate through pairs in the 'Names' array.
			for (i = 0; i < names.Length; i += 2)
			{
				// Check if the key (names[i]) exactly matches the key we want to remove.
				if (string.CompareOrdinal((names[i] as PdfCosString).Value, key) == 0)
				{
					// Found it! Remove both the key and the value.

					// 1. Remove the item AFTER the key (index i + 1), which is the Value.
					names.RemoveAt(i + 1);

					// 2. Remove the key itself (index i).
					// The array automatically shifts subsequent elements down.
					names.RemoveAt(i);
					return;
				}
			}
		}

		// Checks if the given key exists directly within this specific PdfCosArray (representing a 'Names' array).
		private PdfCosObject FindValue(PdfCosArray names, string key)
		{
			PdfCosObject found = null;
			int i;

			// Iterate through pairs in the 'Names' array.
			for (i = 0; i < names.Length; i += 2)
			{
				// Check if the key (names[i]) exactly matches the requested key.
				if (string.CompareOrdinal((names[i] as PdfCosString).Value, key) == 0)
				{
					// Found it! Get the value, which is the item right after the key (index i + 1).
					found = names[i + 1];
					break; // Found the spot.
				}
			}

			return found; // 'found' will be null if the key wasn't in this specific 'Names' array.
		}

		// Searches DOWN the tree ('Kids') to find the leaf node ('Names')
		// that should receive the key (based on each node's 'Limits').
		private List<PdfCosDictionary> FindLeafPath(PdfCosArray kids, string key)
		{
			// The returned list contains the path DOWNWARDS ('Kids' -> ... -> leaf).
			List<PdfCosDictionary> result = new List<PdfCosDictionary>();
			this.FindLeafPath(kids, key, result);
			return result;
		}

		// Recursive helper for 'FindLeafPath'.
		// Iterates through a 'Kids' PdfCosArray to find the first child whose maximum key is not below the key,
		// or the last child when the key is above all of them.
		// Populates the 'path' list with the path towards the correct leaf node.
		private void FindLeafPath(PdfCosArray kids, string key, List<PdfCosDictionary> path)
		{
			// Takes the first child whose maximum key is at least the key. A key below every
			// minimum therefore lands in the first child, and UpdateLimits then lowers that
			// child's minimum.
			PdfCosDictionary currentChild = null;
			int i = 0;
			while (i < kids.Length)
			{
				currentChild = null;

				// Get the current child node dictionary from 'Kids'.
				PdfCosDictionary dict = kids[i] as PdfCosDictionary;

				// Get the 'Limits' of this child node.
				PdfCosArray limits = dict[PdfNames.Limits] as PdfCosArray;

				// Get the min and max keys for this child's range.
				string min = (limits[0] as PdfCosString).Value;  // Minimum key
				string max = (limits[1] as PdfCosString).Value;  // Maximum key

				// Case 1: The key is not greater than the child's maximum key.
				if (string.CompareOrdinal(key, max) <= 0)
				{
					// This child node (branch or leaf) is the one to descend into.
					currentChild = dict;
				}
				else if (i == kids.Length - 1)
				{
					// Edge Case: The key is greater than the maximum key of all children here.
					// Select the last child node as the designated path.
					currentChild = dict;
				}

				// If a child node was found for the path...
				if (currentChild != null)
				{
					path.Add(currentChild); // Add it to our path list.

					// Check if this child is an intermediate node (has 'Kids').
					PdfCosArray kidArray = currentChild[PdfNames.Kids] as PdfCosArray;
					// A child without Kids is a leaf, and the path ends there.
					if (kidArray == null)
					{
						// No 'Kids'? This must be the final LEAF node (has 'Names').
						// The path is complete down to the actual leaf.
						break; // Exit the loop within this recursion level.
					}
					else
					{
						// It has 'Kids', continue the traversal downwards recursively.
						this.FindLeafPath(kidArray, key, path);
						return; // The path continuation is handled by the recursive call.
					}
				}
				// If currentChild is still null, continue searching in the next loop iteration if available.
				i++;
			}
		}

		// Updates the 'Limits' on the nodes along the path (from FindLeafPath).
		// Iterates the path from the top down, widening each node's limits where needed.
		private void UpdateLimits(List<PdfCosDictionary> path, string key)
		{
			for (int i = 0; i < path.Count; i++)
			{
				// Get the node's 'Limits' array.
				PdfCosArray limits = path[i][PdfNames.Limits] as PdfCosArray;

				// Get the node's current min/max keys.
				string min = (limits[0] as PdfCosString).Value;
				string max = (limits[1] as PdfCosString).Value;

				// Check if the inserted key extends the lower limit of this node.
				if (string.CompareOrdinal(key, min) < 0)
				{
					// Our key sorts before the current minimum limit of this node.
					limits[0] = new PdfCosString(key);
					limits.EditXmlFile = true;
				}

				// Check if the inserted key extends the upper limit of this node.
				if (string.CompareOrdinal(key, max) > 0)
				{
					// Our key was greater than the current max limit of this node.
					limits[1] = new PdfCosString(key); // Update the maximum limit.
					limits.EditXmlFile = true;
				}
			}
		}

		// Finds the path of nodes whose 'Limits' range contains the key.
		private List<PdfCosDictionary> FindContainingPath(PdfCosArray kids, string key)
		{
			List<PdfCosDictionary> result = new List<PdfCosDictionary>();
			this.FindContainingPath(kids, key, result);
			return result;
		}

		// Recursively descends into the child whose range contains the key.
		// Adds null to the path when no child at a level contains the key.
		private void FindContainingPath(PdfCosArray kids, string key, List<PdfCosDictionary> path)
		{
			bool foundInSubTree = false; // Flag if a child containing the key is found
			int i = 0;
			// Iterate through the children (each either a branch or leaf)
			while (i < kids.Length)
			{
				// Retrieve the child node
				PdfCosDictionary someChild = kids[i] as PdfCosDictionary;
				// Retrieve 'Limits' for comparison from child
				PdfCosArray limits = someChild[PdfNames.Limits] as PdfCosArray;
				// Retrieve the minimum & maximum keys from child
				string childMin = (limits[0] as PdfCosString).Value;
				string childMax = (limits[1] as PdfCosString).Value;

				// Check whether the key lies within this child's range
				if (string.CompareOrdinal(key, childMin) >= 0) {
					// A key that falls in a gap between two children's ranges matches no child, so
					// null is appended for it.
					if (string.CompareOrdinal(key, childMax) <= 0)
					{
						// Found the child whose range contains the key
						path.Add(someChild); // Add this node to the path list

						// If this child is an intermediate node ('Kids'), the path goes deeper
						PdfCosArray childKids = someChild[PdfNames.Kids] as PdfCosArray;
						if (childKids != null) {
							// Recursive call to search within this child
							FindContainingPath(childKids, key, path);
						}
						foundInSubTree = true; // Mark as found
						break; // Exit the child loop
					}
				}
				i++;
			}

			// If the loop finished without finding a child containing the key
			if (!foundInSubTree)
			{
				// Add null to indicate the key is not found below this level
				path.Add(null);
			}
		}

		// Gathers all key-value pairs from the tree structure into the root's 'Names' array.
		internal void ConnectDatabase()
		{
			// Create a new 'Names' array that will hold all the flattened key-value pairs.
			PdfCosArray names = new PdfCosArray();
			// Start the recursive gathering process from the root.
			this.CollectPairs(names, this.resourcePackage);
			// Store the flattened pairs in the root dictionary's 'Names' array.
			resourcePackage[PdfNames.Names] = names;
		}

		// Recursive helper to gather the pairs of leaf nodes.
		private void CollectPairs(PdfCosArray pairs, PdfCosDictionary node)
		{
			// A root holding both Names and Kids contributes both sets of pairs.
			PdfCosArray names = node[PdfNames.Names] as PdfCosArray;
			if (names != null)
			{
				// This node is a leaf node holding a 'Names' array.
				int pairCount = (names.Length / 2); // Number of pairs
				for (int i = 0; i < pairCount; i++)
				{
					// Keys and values are arranged sequentially in one 'Names' array.
					PdfCosString key = (names[2 * i] as PdfCosString);
					PdfCosDictionary value = (names[2 * i + 1] as PdfCosDictionary);
					// Only pairs whose value is a dictionary are collected. Other values are
					// dropped from the flattened array.
					if (key != null && value != null)
					{
						// Add the key and value pair directly to the gathered list.
						pairs.Add(key);
						pairs.Add(value);
					}
				}
			}

			// Check if there are nested intermediate nodes.
			PdfCosArray children = node[PdfNames.Kids] as PdfCosArray;
			if (children != null)
			{
				// If it has 'Kids', recursively call this method for each child dictionary.
				for (int i = 0; i < children.Length; i++)
				{
					PdfCosDictionary child = children[i] as PdfCosDictionary;
					// Recursive call to process the child node (either another branch or a leaf).
					this.CollectPairs(pairs, child);
				}
			}
		}

		/// <summary>
		/// Requires the root to hold Names, for example after ConnectDatabase.
		/// </summary>
		internal bool UncheckTreeNode()
		{
			return (this.resourcePackage[PdfNames.Names] as PdfCosArray).Length > 0;
		}

		/// <summary>
		/// A bubble sort over whole pairs. Swaps happen only on a strictly greater key, so equal
		/// keys keep their relative order. Requires the root to hold Names.
		/// </summary>
		internal void DisposeAddin()
		{
			PdfCosArray keyValues = this.resourcePackage[PdfNames.Names] as PdfCosArray;
			bool sorted = false;

			while (!sorted)
			{
				sorted = true;

				// Start checking from the second pair (index 2) because we compare with the element 2 slots before (index 0).
				for (int i = 2; i < keyValues.Length; i += 2)
				{
					// Get the key of the previous pair (2 slots before)
					string prevKey = (keyValues[i - 2] as PdfCosString).Value;

					// Get the key of the current element
					string currentKey = (keyValues[i] as PdfCosString).Value;

					// Check if the previous key is greater than the current key
					if (string.CompareOrdinal(prevKey, currentKey) > 0)
					{
						// --- Perform the swap for the pair '[k, v]' ---

						// Swap Keys
						var tempK = keyValues[i - 2];
						keyValues[i - 2] = keyValues[i];
						keyValues[i] = tempK;

						// Swap Values (v), which are one slot after the keys
						var tempV = keyValues[i - 1];
						keyValues[i - 1] = keyValues[i + 1];
						keyValues[i + 1] = tempV;

						sorted = false;
					}
				}
			}
		}

		/// <summary>
		/// Requires root Names already sorted and maxChildren &gt; 0. Worked example: 5 pairs with
		/// maxChildren 2 give leaves of 2, 2 and 1 pairs. Those 3 leaves give branches of 2 and 1
		/// kids, and those 2 branches give a single root.
		/// </summary>
		internal void SortAspect(int maxChildren)
		{
			// Get the 'Names' array holding the sorted key-value pairs.
			PdfCosArray names = this.resourcePackage[PdfNames.Names] as PdfCosArray;
			// Calculate the total number of key-value pairs.
			int totalPairs = names.Length / 2;
			// Prepare the list for the nodes of the current level.
			List<PdfCosDictionaryContainer> lowChildren = new List<PdfCosDictionaryContainer>();
			// Create the 'Names' array for the first child node to fill.
			PdfCosArray child_names = new PdfCosArray();
			PdfCosDictionaryContainer child = new PdfCosDictionaryContainer(new PdfCosObject[] { PdfNames.Names, child_names });

			// Iterate through all key-value pairs (assumed sorted).
			for (int i = 0; i < totalPairs; i++)
			{
				// Check if this child is full (reached max leaf capacity)
				if (i != 0 && (i % maxChildren) == 0)
				{
					// Finalize the current child node: store its key range 'Limits' (first key to last key).
					child[PdfNames.Limits] = new PdfCosArray(new PdfCosObject[] { child_names[0], child_names[child_names.Length - 2] });
					lowChildren.Add(child); // Add the completed child node to the list.
					child = null; // Release reference to the completed child node.

					// If there are more pairs remaining...
					if (i < totalPairs) {
						child_names = new PdfCosArray(); // Create a new 'Names' array for the next child node.
						child = new PdfCosDictionaryContainer(new PdfCosObject[] { PdfNames.Names, child_names });
					}
				}

				// Append the current key-value pair to the current child node's 'Names' array.
				child_names.Add(names[2 * i]);
				child_names.Add(names[2 * i + 1]);
			}

			// Add the last child node to the list if it was partially filled.
			if (child != null)
			{
				// When there are other leaves, this one needs its key range too.
				if (lowChildren.Count > 0)
				{
					child[PdfNames.Limits] = new PdfCosArray(new PdfCosObject[] { child_names[0], child_names[child_names.Length - 2] });
				}

				lowChildren.Add(child);
			}

			// Now, organize children into branch nodes (parents to the nodes created above).
			// A new list is needed as traversal proceeds upwards in the resulting tree.
			List<PdfCosDictionaryContainer> upChildren_New = new List<PdfCosDictionaryContainer>();

			// Continue building higher levels until only ONE node remains (the root).
			while (lowChildren.Count > 1)
			{
				// Prepare the 'Kids' array for the next level branch node.
				PdfCosArray kids = new PdfCosArray();
				// Create the dictionary for this branch node.
				child = new PdfCosDictionaryContainer(new PdfCosObject[] { PdfNames.Kids, kids });

				// Iterate through the nodes created in the previous lower level.
				for (int i = 0; i < lowChildren.Count; i++)
				{
					// Check if the current branch node is full (reached maximum capacity).
					if (i != 0 && (i % Math.Max(maxChildren, 2)) == 0)
					{
						// Finalize the current branch node by setting its 'Limits' based on its children's key ranges.
						PdfCosString min = ((((PdfCosDictionary)kids[0])[PdfNames.Limits] as PdfCosArray))[0] as PdfCosString;
						PdfCosString max = (((kids[kids.Length - 1]) as PdfCosDictionary)[PdfNames.Limits] as PdfCosArray)[1] as PdfCosString;
						child[PdfNames.Limits] = (new PdfCosArray(new PdfCosObject[] { min, max }));
						upChildren_New.Add(child); // Add the completed branch node to the next level list.
						child = null; // Release completed node reference.

						// Prepare a new branch node if more children remain to be linked.
						if (i < lowChildren.Count) {
							kids = new PdfCosArray(); // New 'Kids' array.
							child = new PdfCosDictionaryContainer(new PdfCosObject[] { PdfNames.Kids, kids });
						}
					}

					// Add the current node (from the lower level) as a child to this new branch node.
					kids.Add(lowChildren[i]);
				}

				// Add the last branch node on this level if it was partially filled.
				if (child != null)
				{
					PdfCosString min = (((kids[0] as PdfCosDictionary)[PdfNames.Limits] as PdfCosArray))[0] as PdfCosString;
					PdfCosString max = (((kids[kids.Length - 1] as PdfCosDictionary)[PdfNames.Limits] as PdfCosArray))[1] as PdfCosString;
					child[PdfNames.Limits] = new PdfCosArray(new PdfCosObject[] { min, max });
					upChildren_New.Add(child);
				}

				// Replace the old list with the new list for the next iteration (moving up one level).
				lowChildren = upChildren_New;
				// Create a new list to hold nodes for the level above.
				upChildren_New = new List<PdfCosDictionaryContainer>();
			}

			// Finally, the single remaining node becomes the root.
			this.resourcePackage = lowChildren[0];
		}
	}
}
