/*
 * Parses a table with a five-value header whose last three values are offsets from the table
 * start. Read seeks to each offset to read the part stored there. From the lookup data it builds
 * up to eight sorted index lists. Each apply method then passes a value or array through every
 * listed entry of previousPropStore.ListStream in ascending order, feeding each output into the
 * next entry. Read must finish before any apply method is used, because those methods depend on
 * the object Read assigns last.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// Substitution table that also precomputes, per feature, which lookups apply. The flags on the
    /// ViewLoader passed to Read decide which of the eight index lists get filled; lists left
    /// unfilled stay empty, so the matching apply method returns its input unchanged.
    /// </summary>
    internal class ConditionOptions : OtfTable
    {
        private ushort addressPosition;

        private ushort activeWrapper;

        /// <summary>
        /// Offset from the table start to the part read into pathHeader.
        /// </summary>
        private ushort containerEnabled;

        /// <summary>
        /// Offset from the table start to the part read into urlEnabled.
        /// </summary>
        private ushort queryEnabled;

        /// <summary>
        /// Offset from the table start to the part read into previousPropStore.
        /// </summary>
        private ushort colorCollection;

        private Solution pathHeader;

        /// <summary>
        /// Source for both ChangeBookmark and FormatDomain, whose ViewToolbar entries are filtered
        /// by LoadStub.
        /// </summary>
        private NetworkSerializer urlEnabled;

        /// <summary>
        /// Its ListStream is indexed by the stored lists, and every element an apply method reaches
        /// is cast to AssistantService.
        /// </summary>
        private TextFileService previousPropStore;

        /// <summary>
        /// Indices for SubstitutionFeature1, used by ReduceDeployment. The other seven lists follow
        /// the same pairing in order, ending with messageList for feature 8 and DisposeSolution.
        /// </summary>
        private List<int> reasonHandle;

        private List<int> windowAvailable;

        private List<int> firstUri;

        private List<int> cancelInitialized;

        private List<int> reasonCache;

        private List<int> firstLock;

        private List<int> sessionHandle;

        private List<int> messageList;

        internal ConditionOptions()
        {
            tag = 0x47535542;
            // All eight lists start empty rather than null, so the apply methods can loop over
            // them even when Read fills none.
            reasonHandle = new List<int>();
            windowAvailable = new List<int>();
            firstUri = new List<int>();
            cancelInitialized = new List<int>();
            reasonCache = new List<int>();
            firstLock = new List<int>();
            sessionHandle = new List<int>();
            messageList = new List<int>();
        }

        internal ushort CopyMenu
        {
            get
            {
                return addressPosition;
            }

            set
            {
                addressPosition = value;
            }
        }

        internal ushort ExtractToolbar
        {
            get
            {
                return activeWrapper;
            }

            set
            {
                activeWrapper = value;
            }
        }

        internal ushort ChangeResource
        {
            get
            {
                return containerEnabled;
            }

            set
            {
                containerEnabled = value;
            }
        }

        internal ushort DisableMethod
        {
            get
            {
                return queryEnabled;
            }

            set
            {
                queryEnabled = value;
            }
        }

        internal ushort BatchBuildPage
        {
            get
            {
                return colorCollection;
            }

            set
            {
                colorCollection = value;
            }
        }

        internal Solution ChangeMenu
        {
            get
            {
                return pathHeader;
            }

            set
            {
                pathHeader = value;
            }
        }

        internal NetworkSerializer DeployWindow
        {
            get
            {
                return urlEnabled;
            }

            set
            {
                urlEnabled = value;
            }
        }

        internal TextFileService RebuildDomain
        {
            get
            {
                return previousPropStore;
            }

            set
            {
                previousPropStore = value;
            }
        }

        /// <summary>
        /// The stream must be at the table start, because offsetBeforeRead is the base for all
        /// three seeks. The seeks are absolute, so where each nested read leaves the stream does
        /// not matter.
        /// </summary>
        internal static ConditionOptions Read(Stream addressPosition, uint activeWrapper, ViewLoader activeSyncObject)
        {
            long offsetBeforeRead = addressPosition.Position;
            ConditionOptions result = new ConditionOptions();
            if (activeWrapper > 0)
            {
                result.IsValid = offsetBeforeRead + activeWrapper <= addressPosition.Length;
            }
            result.addressPosition = ReadUInt16(addressPosition, ref result.isValid);
            result.activeWrapper = ReadUInt16(addressPosition, ref result.isValid);
            result.containerEnabled = ReadUInt16(addressPosition, ref result.isValid);
            result.queryEnabled = ReadUInt16(addressPosition, ref result.isValid);
            result.colorCollection = ReadUInt16(addressPosition, ref result.isValid);
            // Example: a table at position 4000 with containerEnabled 10 seeks to 4010 before
            // reading pathHeader.
            long scriptListOffset = offsetBeforeRead + result.containerEnabled;
            long scriptListOffsetAfterSeek = addressPosition.Seek(scriptListOffset, SeekOrigin.Begin);
            result.pathHeader = Solution.SelectNode(addressPosition, 0);
            long lookupListOffset = offsetBeforeRead + result.queryEnabled;
            long lookupListOffsetAfterSeek = addressPosition.Seek(lookupListOffset, SeekOrigin.Begin);
            result.urlEnabled = NetworkSerializer.Read(addressPosition, 0, activeSyncObject);
            // These run after urlEnabled is read and before previousPropStore is assigned, since
            // ChangeBookmark uses only urlEnabled.
            if (activeSyncObject.SubstitutionFeature1)
            {
                result.ChangeBookmark(result.reasonHandle, PageEditor.queryHandle);
            }
            if (activeSyncObject.SubstitutionFeature2)
            {
                result.ChangeBookmark(result.windowAvailable, PageEditor.captionEnabled);
            }
            if (activeSyncObject.SubstitutionFeature3)
            {
                result.ChangeBookmark(result.firstUri, PageEditor.filterToken);
            }
            if (activeSyncObject.SubstitutionFeature4)
            {
                result.ChangeBookmark(result.cancelInitialized, PageEditor.valuesPosition);
            }
            if (activeSyncObject.SubstitutionFeature5)
            {
                result.ChangeBookmark(result.reasonCache, PageEditor.queryCount);
            }
            if (activeSyncObject.SubstitutionFeature6)
            {
                result.ChangeBookmark(result.firstLock, PageEditor.lastName);
            }
            if (activeSyncObject.SubstitutionFeature7)
            {
                result.ChangeBookmark(result.sessionHandle, PageEditor.lastWrapper);
            }
            if (activeSyncObject.SubstitutionFeature8)
            {
                result.ChangeBookmark(result.messageList, PageEditor.keywordsList);
            }
            long featureListOffset = offsetBeforeRead + result.colorCollection;
            long featureListOffsetAfterSeek = addressPosition.Seek(featureListOffset, SeekOrigin.Begin);
            // This table is passed as the third argument; ToolboxQueue passes itself as the fourth
            // argument instead.
            result.previousPropStore = TextFileService.Read(addressPosition, 0, result, null);
            return result;
        }

        /// <summary>
        /// Appends the matching entries themselves to the caller's list, in ViewToolbar order and
        /// without removing duplicates. ChangeBookmark uses the same LoadStub test with == but
        /// collects indices instead.
        /// </summary>
        internal void FormatDomain(List<ConditionEventArgs> addressPosition, PageEditor activeWrapper)
        {
            for (int i = 0; i < urlEnabled.ViewToolbar.Count; i++)
            {
                if (urlEnabled.ViewToolbar[i].LoadStub == activeWrapper)
                {
                    addressPosition.Add(urlEnabled.ViewToolbar[i]);
                }
            }
        }

        /// <summary>
        /// Collects the IncreaseWindow values of every ViewToolbar entry whose LoadStub equals
        /// activeWrapper under ==. The HashSet removes duplicates only within one call. Example:
        /// matching entries holding {3, 1} and {1, 5} give [1, 3, 5].
        /// </summary>
        internal void ChangeBookmark(List<int> addressPosition, PageEditor activeWrapper)
        {
            HashSet<int> hashSet = new HashSet<int>();
            for (int i = 0; i < urlEnabled.ViewToolbar.Count; i++)
            {
                if (urlEnabled.ViewToolbar[i].LoadStub == activeWrapper)
                {
                    for (int j = 0; j < urlEnabled.ViewToolbar[i].FindQueue.IncreaseWindow.Length; j++)
                    {
                        bool added = hashSet.Add(urlEnabled.ViewToolbar[i].FindQueue.IncreaseWindow[j]);
                    }
                }
            }
            addressPosition.AddRange(hashSet);
            // Sorts the whole target list, which fixes the ascending order in which the apply
            // methods run the entries.
            addressPosition.Sort();
        }

        /// <summary>
        /// Feeds the value through each index in reasonHandle. With reasonHandle [2, 7], entry 7
        /// receives the value returned by entry 2. Indices that are negative or not below
        /// ListStream.Length are skipped.
        /// </summary>
        internal int ReduceDeployment(int addressPosition)
        {
            int result = addressPosition;
            for (int i = 0; i < reasonHandle.Count; i++)
            {
                int index = reasonHandle[i];
                if (index >= 0)
                {
                    if (index < previousPropStore.ListStream.Length)
                    {
                        result = (previousPropStore.ListStream[index] as AssistantService).DisableReference(result);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same pattern as ReduceDeployment, over windowAvailable.
        /// </summary>
        internal int ExitMemory(int addressPosition)
        {
            int result = addressPosition;
            for (int i = 0; i < windowAvailable.Count; i++)
            {
                int index = windowAvailable[i];
                if (index >= 0)
                {
                    if (index < previousPropStore.ListStream.Length)
                    {
                        result = (previousPropStore.ListStream[index] as AssistantService).DisableReference(result);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same pattern as ReduceDeployment, over firstUri.
        /// </summary>
        internal int PublishStub(int addressPosition)
        {
            int result = addressPosition;
            for (int i = 0; i < firstUri.Count; i++)
            {
                int index = firstUri[i];
                if (index >= 0)
                {
                    if (index < previousPropStore.ListStream.Length)
                    {
                        result = (previousPropStore.ListStream[index] as AssistantService).DisableReference(result);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same pattern as ReduceDeployment, over cancelInitialized.
        /// </summary>
        internal int SaveComponent(int addressPosition)
        {
            int result = addressPosition;
            for (int i = 0; i < cancelInitialized.Count; i++)
            {
                int index = cancelInitialized[i];
                if (index >= 0)
                {
                    if (index < previousPropStore.ListStream.Length)
                    {
                        result = (previousPropStore.ListStream[index] as AssistantService).DisableReference(result);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same pattern as ReduceDeployment, over reasonCache.
        /// </summary>
        internal int FindCommand(int addressPosition)
        {
            int result = addressPosition;
            for (int i = 0; i < reasonCache.Count; i++)
            {
                int index = reasonCache[i];
                if (index >= 0)
                {
                    if (index < previousPropStore.ListStream.Length)
                    {
                        result = (previousPropStore.ListStream[index] as AssistantService).DisableReference(result);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same pattern as ReduceDeployment, over firstLock.
        /// </summary>
        internal int AllocateView(int addressPosition)
        {
            int result = addressPosition;
            for (int i = 0; i < firstLock.Count; i++)
            {
                int index = firstLock[i];
                if (index >= 0)
                {
                    if (index < previousPropStore.ListStream.Length)
                    {
                        result = (previousPropStore.ListStream[index] as AssistantService).DisableReference(result);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Array form of the same pattern, over sessionHandle, calling ConnectPane. Each call
        /// receives the array returned by the previous one, so the result is the last call's return
        /// value.
        /// </summary>
        internal ushort[] HideReference(ushort[] addressPosition)
        {
            ushort[] result = addressPosition;
            for (int i = 0; i < sessionHandle.Count; i++)
            {
                int index = sessionHandle[i];
                if (index >= 0 && index < previousPropStore.ListStream.Length)
                {
                    result = (previousPropStore.ListStream[index] as AssistantService).ConnectPane(result);
                }
            }
            return result;
        }

        /// <summary>
        /// Array form over messageList, bounds-checked in two steps with the same effect as
        /// HideReference.
        /// </summary>
        internal ushort[] DisposeSolution(ushort[] addressPosition)
        {
            ushort[] result = addressPosition;
            for (int i = 0; i < messageList.Count; i++)
            {
                int index = messageList[i];
                if (index >= 0)
                {
                    if (index < previousPropStore.ListStream.Length)
                    {
                        result = (previousPropStore.ListStream[index] as AssistantService).ConnectPane(result);
                    }
                }
            }
            return result;
        }
    }
}
