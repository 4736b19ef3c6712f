using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Allows to work with NameTree structure.
    /// </summary>
    internal class PageOptions
    {
        private PdfCosDictionary captionHandle;

        /// <summary>
        /// Constructs new instance and initializes new root for it.
        /// </summary>
        internal PageOptions()
        {
            // The new root has no Names. It has Kids holding one leaf with an empty Names array
            // and Limits, so the insert path always finds a leaf to descend into.
            captionHandle = new PdfCosDictionaryContainer();
            PdfCosDictionaryContainer rootLimits = new PdfCosDictionaryContainer();
            rootLimits[PdfNames.Names] = new PdfCosArray();
            rootLimits[PdfNames.Limits] = new PdfCosArray(new PdfCosObject[] { new PdfCosString(""), new PdfCosString("") });
            PdfCosArray captionIdentifier = new PdfCosArray();
            captionIdentifier.Add(rootLimits);
            captionHandle[PdfNames.Kids] = captionIdentifier;
        }

        /// <summary>
        /// Constructs new instance with specified root.
        /// </summary>
        /// <param name="captionHandle">Root.</param>
        internal PageOptions(PdfCosDictionary captionHandle)
        {
            this.captionHandle = captionHandle;
        }

        /// <summary>
        /// Gets root of instance.
        /// </summary>
        internal PdfCosDictionary Root
        {
            get
            {
                return captionHandle;
            }
        }

        /// <summary>
        /// Store name-value pair (name -> value). If name already exists, then old value replaced with new.
        /// </summary>
        /// <param name="captionHandle">Name for which to store value.</param>
        /// <param name="lastColor">Value.</param>
        internal void ListStore(string captionHandle, PdfCosObject lastColor)
        {
            // A root that has its own Names array is handled as a flat sorted list, and Kids are
            // then ignored. Otherwise every operation walks down through Kids.
            if (this.captionHandle[PdfNames.Names] != null)
            {
                DisconnectDeployment((PdfCosArray)this.captionHandle[PdfNames.Names], captionHandle, lastColor);
            }
            else
            {
                PdfCosArray filterHandler = (PdfCosArray)this.captionHandle[PdfNames.Kids];

                //find chain with leaf node where to put
                List<PdfCosDictionary> caseHandle = RemoveFunction(filterHandler, captionHandle);

                //update boundaries
                ClearQueue(caseHandle, captionHandle);

                //find last node in the chain and put name there
                //get it's names array
                PdfCosDictionary clickService = caseHandle[caseHandle.Count - 1];
                // A node reached through the Kids walk may have no Names array yet. It gets one
                // here before the insert.
                PdfCosArray requestIdentifier = (PdfCosArray)clickService[PdfNames.Names];
                //if not exists - create and put to leaf
                if (requestIdentifier == null)
                {
                    requestIdentifier = new PdfCosArray();
                    clickService[PdfNames.Names] = requestIdentifier;
                }

                //put name value pair to names with sorting
                DisconnectDeployment(requestIdentifier, captionHandle, lastColor);
            }
        }

        /// <summary>
        /// Deletes certain name-value pair from name tree.
        /// </summary>
        /// <param name="captionHandle">Name what pair to delete.</param>
        internal void Remove(string captionHandle)
        {
            if (this.captionHandle[PdfNames.Names] != null)
            {
                CloneAssistant((PdfCosArray)this.captionHandle[PdfNames.Names], captionHandle);
            }
            else
            {
                PdfCosArray filterHandler = (PdfCosArray)this.captionHandle[PdfNames.Kids];

                //find chain with leaf node holding the name
                List<PdfCosDictionary> caseHandle = ConnectGroup(filterHandler, captionHandle);
                // The chain ends in null when the name is outside every range. Then nothing is
                // removed.
                if (caseHandle != null)
                {
                    PdfCosDictionary clickService = caseHandle[caseHandle.Count - 1];
                    if (clickService != null)
                    {
                        PdfCosArray requestIdentifier = (PdfCosArray)clickService[PdfNames.Names];
                        CloneAssistant(requestIdentifier, captionHandle);
                    }
                }
            }
        }

        /// <summary>
        /// Returns value from name tree by given name or Null if not found.
        /// </summary>
        /// <param name="captionHandle">Name.</param>
        /// <returns>Value or Null.</returns>
        internal PdfCosObject Lookup(string captionHandle)
        {
            PdfCosObject checkRoute = null;

            if (this.captionHandle[PdfNames.Names] != null)
            {
                checkRoute = IncreaseQueue((PdfCosArray)this.captionHandle[PdfNames.Names], captionHandle);
            }
            else
            {
                PdfCosArray filterHandler = (PdfCosArray)this.captionHandle[PdfNames.Kids];

                //find chain with leaf node holding the name
                List<PdfCosDictionary> caseHandle = ConnectGroup(filterHandler, captionHandle);
                if (caseHandle != null)
                {
                    PdfCosDictionary clickService = caseHandle[caseHandle.Count - 1];
                    if (clickService != null)
                    {
                        PdfCosArray requestIdentifier = (PdfCosArray)clickService[PdfNames.Names];
                        checkRoute = IncreaseQueue(requestIdentifier, captionHandle);
                    }
                }
            }

            return checkRoute;
        }

        /// <summary>
        /// Merges name tree into current instance.
        /// </summary>
        /// <param name="captionHandle">Other name tree.</param>
        internal void Merge(PageOptions captionHandle)
        {
            // Only the other root's own Names array is merged, and its Kids are not read. The
            // pairs are appended without re-sorting, so SortNames is needed before the index is
            // relied on again.
            PdfCosArray filterHandler = (PdfCosArray)this.captionHandle[PdfNames.Names];
            PdfCosArray cancelFunction = (PdfCosArray)captionHandle.Root[PdfNames.Names];

            if (cancelFunction != null)
            {
                if (filterHandler == null)
                {
                    // The other tree's array object is taken over directly rather than copied.
                    this.captionHandle[PdfNames.Names] = cancelFunction;
                }
                else
                {
                    //add values to current cos array
                    filterHandler.AddRange(cancelFunction);
                }
            }
        }

        //put name value pair to names with sorting
        private void DisconnectDeployment(PdfCosArray captionHandle, string lastColor, PdfCosObject filterSet)
        {
            int cancelBitfield = 0;

            // Keys stay in ordinal order. The pair goes before the first key that compares
            // greater, or at the end if there is none. An equal key keeps its place and only its
            // value is replaced.
            for (cancelBitfield = 0; cancelBitfield < captionHandle.Length; cancelBitfield += 2)
            {
                //find next value bigger than our searching value
                int infoEvent = string.CompareOrdinal(((PdfCosString)captionHandle[cancelBitfield]).Value, lastColor);
                if (infoEvent == 0)
                {
                    captionHandle[cancelBitfield + 1] = filterSet;
                    return;
                }
                if (infoEvent > 0)
                {
                    break;
                }
            }

            // The key is inserted first, then its value at the next index, which keeps keys at
            // even indexes and values at odd ones.
            captionHandle.Insert(cancelBitfield, new PdfCosString(lastColor));
            captionHandle.Insert(cancelBitfield + 1, filterSet);
        }

        private void CloneAssistant(PdfCosArray captionHandle, string lastColor)
        {
            int cancelBitfield = 0;

            //find the entry equal to our searching value
            while (cancelBitfield < captionHandle.Length)
            {
                // The scan steps over keys only, two slots at a time, and stops at the first exact
                // ordinal match. The value at the odd index is removed before its key so that the
                // key's index is still valid.
                int infoEvent = string.CompareOrdinal(((PdfCosString)captionHandle[cancelBitfield]).Value, lastColor);
                if (infoEvent == 0)
                {
                    captionHandle.RemoveAt(cancelBitfield + 1);
                    captionHandle.RemoveAt(cancelBitfield);
                    break;
                }
                else
                {
                    cancelBitfield += 2;
                }
            }
        }

        private PdfCosObject IncreaseQueue(PdfCosArray captionHandle, string lastColor)
        {
            PdfCosObject checkRoute = null;
            int cancelBitfield = 0;

            while (cancelBitfield < captionHandle.Length)
            {
                // The first pair whose key is exactly equal wins. A missing name gives null.
                int infoEvent = string.CompareOrdinal(((PdfCosString)captionHandle[cancelBitfield]).Value, lastColor);
                if (infoEvent == 0)
                {
                    checkRoute = captionHandle[cancelBitfield + 1];
                    break;
                }
                else
                {
                    cancelBitfield += 2;
                }
            }

            return checkRoute;
        }

        private List<PdfCosDictionary> RemoveFunction(PdfCosArray captionHandle, string lastColor)
        {
            List<PdfCosDictionary> filterSet = new List<PdfCosDictionary>();
            RemoveFunction(captionHandle, lastColor, filterSet);

            return filterSet;
        }

        //find chain to put name to
        private void RemoveFunction(PdfCosArray captionHandle, string lastColor, List<PdfCosDictionary> filterSet)
        {
            PdfCosDictionary cancelPosition = null;

            int cancelBitfield = 0;
            while (cancelBitfield < captionHandle.Length)
            {
                cancelPosition = null;

                // The first kid whose upper limit is not below the name is chosen. If none
                // qualifies, the last kid is chosen, so a name larger than every limit still finds
                // a place. The walk goes down until it reaches a node without Kids.
                PdfCosDictionary checkIdentifier = (PdfCosDictionary)captionHandle[cancelBitfield];
                PdfCosArray cloneHandler = (PdfCosArray)checkIdentifier[PdfNames.Limits];
                string valCaseMaximum = ((PdfCosString)cloneHandler[1]).Value;

                //if our value is inside boundaries then we found our place
                if (string.CompareOrdinal(lastColor, valCaseMaximum) <= 0)
                {
                    cancelPosition = checkIdentifier;
                }
                //if our value bigger than any other then this chain where to put our value
                else if (cancelBitfield == (captionHandle.Length - 1))
                {
                    cancelPosition = checkIdentifier;
                }

                //if chain found
                if (cancelPosition != null)
                {
                    filterSet.Add(cancelPosition);
                    PdfCosArray latFunction = (PdfCosArray)cancelPosition[PdfNames.Kids];
                    if (latFunction == null)
                    {
                        break;
                    }
                    else
                    {
                        // The chain is complete once the recursive call returns, so the loop at
                        // this level must not go on.
                        RemoveFunction(latFunction, lastColor, filterSet);
                        return;
                    }
                }
                else
                {
                    cancelBitfield++;
                }
            }
        }

        /// <summary>
        /// Every node on the chain widens its Limits to include the new name. Both a lower and an
        /// upper limit can change for the same node.
        /// </summary>
        private void ClearQueue(List<PdfCosDictionary> captionHandle, string lastColor)
        {
            int cancelBitfield = 0;

            //update chain members boundaries. Check if our value inside condition
            while (cancelBitfield < captionHandle.Count)
            {
                PdfCosDictionary checkIdentifier = (PdfCosDictionary)captionHandle[cancelBitfield];
                PdfCosArray cloneHandler = (PdfCosArray)checkIdentifier[PdfNames.Limits];
                string valCaseMinimum = ((PdfCosString)cloneHandler[0]).Value;
                string valCaseMaximum = ((PdfCosString)cloneHandler[1]).Value;

                //smallest is less than min
                if (string.CompareOrdinal(lastColor, valCaseMinimum) < 0)
                {
                    //if name less than boundary min then change name to boundary value
                    cloneHandler[0] = new PdfCosString(lastColor);
                    // This is set only when a limit actually changes.
                    cloneHandler.FreeFunction = true;
                }

                //biggest bigger than max
                if (string.CompareOrdinal(lastColor, valCaseMaximum) > 0)
                {
                    cloneHandler[1] = new PdfCosString(lastColor);
                    cloneHandler.FreeFunction = true;
                }

                cancelBitfield++;
            }
        }

        private List<PdfCosDictionary> ConnectGroup(PdfCosArray captionHandle, string lastColor)
        {
            List<PdfCosDictionary> filterSet = new List<PdfCosDictionary>();
            ConnectGroup(captionHandle, lastColor, filterSet);

            return filterSet;
        }

        //find chain by given name
        private void ConnectGroup(PdfCosArray captionHandle, string lastColor, List<PdfCosDictionary> filterSet)
        {
            bool clearConfiguration = false;

            int cancelBitfield = 0;
            while (cancelBitfield < captionHandle.Length)
            {
                PdfCosDictionary checkIdentifier = (PdfCosDictionary)captionHandle[cancelBitfield];
                PdfCosArray cloneHandler = (PdfCosArray)checkIdentifier[PdfNames.Limits];
                string valCaseMinimum = ((PdfCosString)cloneHandler[0]).Value;
                string valCaseMaximum = ((PdfCosString)cloneHandler[1]).Value;

                // A kid matches only if the name lies within both of its limits. Outside every
                // range, the lookup ends without descending.
                if (string.CompareOrdinal(lastColor, valCaseMinimum) >= 0)
                {
                    if (string.CompareOrdinal(lastColor, valCaseMaximum) <= 0)
                    {
                        filterSet.Add(checkIdentifier);
                        PdfCosArray latFunction = (PdfCosArray)checkIdentifier[PdfNames.Kids];
                        if (latFunction != null)
                        {
                            ConnectGroup(latFunction, lastColor, filterSet);
                        }
                        clearConfiguration = true;
                        break;
                    }
                }

                cancelBitfield++;
            }

            if (clearConfiguration == false)
            {
                // A null is added when no kid at some level covers the name. Callers check whether
                // the last element is null to tell that the name is absent.
                filterSet.Add(null);
            }
        }

        /// <summary>
        /// Set all kids to Names array.
        /// </summary>
        internal void AttachXmlFile()
        {
            PdfCosArray namesArray = new PdfCosArray();

            IncreaseControl(namesArray, captionHandle);

            // The collected pairs are in tree order, not re-sorted. Any Kids on the root stay in
            // place beside the new Names array.
            captionHandle[PdfNames.Names] = namesArray;
        }

        /// <summary>
        /// The walk is depth-first: a node's own pairs come first, then each kid in order. A pair
        /// is collected only when its key is a string and its value is a dictionary, and other
        /// pairs are skipped.
        /// </summary>
        private void IncreaseControl(PdfCosArray captionHandle, PdfCosDictionary lastColor)
        {
            PdfCosArray checkRoute = (PdfCosArray)lastColor[PdfNames.Names];
            if (checkRoute != null)
            {
                //names array length, cause key and value for each entry
                int cadArgument = checkRoute.Length / 2;

                for (int cancelBitfield = 0; cancelBitfield < cadArgument; cancelBitfield++)
                {
                    PdfCosString lackBitmap = checkRoute[2 * cancelBitfield] as PdfCosString;
                    PdfCosDictionary paintDevice = checkRoute[2 * cancelBitfield + 1] as PdfCosDictionary;

                    if (lackBitmap != null && paintDevice != null)
                    {
                        captionHandle.Add(lackBitmap);
                        captionHandle.Add(paintDevice);
                    }
                }
            }

            PdfCosArray filterHandler = (PdfCosArray)lastColor[PdfNames.Kids];
            if (filterHandler != null)
            {
                for (int cancelBitfield = 0; cancelBitfield < filterHandler.Length; cancelBitfield++)
                {
                    PdfCosDictionary checkIdentifier = (PdfCosDictionary)filterHandler[cancelBitfield];
                    IncreaseControl(captionHandle, checkIdentifier);
                }
            }
        }

        /// <summary>
        /// Check if tree has any entries in it.
        /// </summary>
        /// <returns>True if has names - else false.</returns>
        internal bool HasEntries()
        {
            //check if search tree has names in it
            PdfCosArray namesArray = (PdfCosArray)captionHandle[PdfNames.Names];
            // This expects the root to have a Names array, for example after AttachXmlFile. An
            // empty array means no entries.
            return namesArray.Length > 0;
        }

        /// <summary>
        /// This sorts the flat Names array by key in ordinal order. Each pass compares neighbouring
        /// keys and swaps whole pairs, and passes repeat until one makes no swap. For keys b, a the
        /// pass swaps them together with their values, and the next pass finds no swap.
        /// </summary>
        internal void SortNames()
        {
            PdfCosArray namesArray = (PdfCosArray)captionHandle[PdfNames.Names];

            bool clearConfiguration = false;
            while (!clearConfiguration)
            {
                clearConfiguration = true;

                for (int cancelBitfield = 2; cancelBitfield < namesArray.Length; cancelBitfield += 2)
                {
                    // Index cancelBitfield is the later key, and cancelBitfield + 1 is its value.
                    // This assumes an even Length.
                    if (string.CompareOrdinal(((PdfCosString)namesArray[cancelBitfield - 2]).Value, ((PdfCosString)namesArray[cancelBitfield]).Value) > 0)
                    {
                        PdfCosObject checkRoute = namesArray[cancelBitfield - 2];
                        namesArray[cancelBitfield - 2] = namesArray[cancelBitfield];
                        namesArray[cancelBitfield] = checkRoute;

                        checkRoute = namesArray[cancelBitfield - 1];
                        namesArray[cancelBitfield - 1] = namesArray[cancelBitfield + 1];
                        namesArray[cancelBitfield + 1] = checkRoute;

                        clearConfiguration = false;
                    }
                }
            }
        }

        /// <summary>
        /// Update tree structure to new.
        /// </summary>
        internal void DisableEmulator(int captionHandle)
        {
            PdfCosArray namesArray = (PdfCosArray)this.captionHandle[PdfNames.Names];
            int backupBitmap = namesArray.Length / 2;

            //build new leaves if needed
            List<PdfCosDictionaryContainer> cancelObject = new List<PdfCosDictionaryContainer>();
            List<PdfCosDictionaryContainer> lastCamera = new List<PdfCosDictionaryContainer>();

            PdfCosArray cachedCamera = new PdfCosArray();
            PdfCosDictionaryContainer latFunction = new PdfCosDictionaryContainer(new PdfCosObject[] { PdfNames.Names, cachedCamera });
            int cancelBitfield = 0;
            for (cancelBitfield = 0; cancelBitfield < backupBitmap; cancelBitfield++)
            {
                // A new leaf starts every captionHandle entries, so captionHandle must be
                // positive, since zero makes the modulo throw. For 7 entries and a size of 3 this
                // gives leaves of 3, 3 and 1 entries, and the last leaf is added after the loop.
                if ((cancelBitfield != 0) && (cancelBitfield % captionHandle == 0))
                {
                    // Each full leaf's Limits are its first key and its last key; the last key
                    // sits at Length - 2 because every key is followed by its value.
                    latFunction[PdfNames.Limits] = new PdfCosArray(new PdfCosObject[] { cachedCamera[0], cachedCamera[cachedCamera.Length - 2] });
                    cancelObject.Add(latFunction);
                    latFunction = null;
                    //if rest count is lest than new node chain count then no new nodes needed
                    if ((backupBitmap - cancelBitfield) > 0)
                    {
                        cachedCamera = new PdfCosArray();
                        latFunction = new PdfCosDictionaryContainer(new PdfCosObject[] { PdfNames.Names, cachedCamera });
                    }
                }

                cachedCamera.Add(namesArray[2 * cancelBitfield]);
                cachedCamera.Add(namesArray[2 * cancelBitfield + 1]);
            }
            // The last, possibly partial leaf is added here. With no entries at all, this single
            // leaf has an empty Names array and no Limits, and it becomes the root.
            if (latFunction != null)
            {
                if (cancelObject.Count > 0)
                {
                    latFunction[PdfNames.Limits] = new PdfCosArray(new PdfCosObject[] { cachedCamera[0], cachedCamera[cachedCamera.Length - 2] });
                }
                cancelObject.Add(latFunction);
            }

            // Parent levels are built only while a level has more than one node. Each parent takes
            // up to captionHandle kids. In the 7-entry example, the 3 leaves fit into one parent,
            // which becomes the root.
            if (cancelObject.Count > 1)
            {
                do
                {
                    //build upper level parents because rest of node count > 1
                    PdfCosArray updateRoute = new PdfCosArray();
                    latFunction = new PdfCosDictionaryContainer(new PdfCosObject[] { PdfNames.Kids, updateRoute });

                    //for each chain add it and check are limits needed to set
                    //set needed only for first and last chain members
                    for (int connectPreferences = 0; connectPreferences < cancelObject.Count; connectPreferences++)
                    {
                        if ((connectPreferences != 0) && (connectPreferences % System.Math.Max(captionHandle, 2) == 0))
                        {
                            // A parent's Limits take the lower limit of its first kid and the
                            // upper limit of its last kid. These are the same string objects, not
                            // copies.
                            PdfCosString valFragment = (PdfCosString)((PdfCosArray)((PdfCosDictionary)updateRoute[0])[PdfNames.Limits])[0];
                            PdfCosString valClientHandler = (PdfCosString)((PdfCosArray)((PdfCosDictionary)updateRoute[updateRoute.Length - 1])[PdfNames.Limits])[1];

                            latFunction[PdfNames.Limits] = new PdfCosArray(new PdfCosObject[] { valFragment, valClientHandler });
                            lastCamera.Add(latFunction);
                            latFunction = null;
                            //if rest count is lest than new node chain count then no new nodes needed
                            if ((cancelObject.Count - connectPreferences) > 0)
                            {
                                updateRoute = new PdfCosArray();
                                latFunction = new PdfCosDictionaryContainer(new PdfCosObject[] { PdfNames.Kids, updateRoute });
                            }
                        }

                        updateRoute.Add(cancelObject[connectPreferences]);
                    }

                    if (latFunction != null)
                    {
                        //get last and first boundary name values
                        PdfCosString valFragment = (PdfCosString)((PdfCosArray)((PdfCosDictionary)updateRoute[0])[PdfNames.Limits])[0];
                        PdfCosString valClientHandler = (PdfCosString)((PdfCosArray)((PdfCosDictionary)updateRoute[updateRoute.Length - 1])[PdfNames.Limits])[1];
                        latFunction[PdfNames.Limits] = new PdfCosArray(new PdfCosObject[] { valFragment, valClientHandler });
                        lastCamera.Add(latFunction);
                    }

                    cancelObject = lastCamera;
                    lastCamera = new List<PdfCosDictionaryContainer>();
                }
                while (cancelObject.Count > 1);
            }

            //update struct
            this.captionHandle = cancelObject[0];

        }
    }
}
