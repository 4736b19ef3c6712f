/*
 * Reads a GSUB table from a font stream and applies its substitution lookups to single glyph IDs
 * or to glyph arrays. RegisterPage reads the five header words. It follows the third, fourth and
 * fifth as offsets from the table start to the NodeSet, the DialogLayout of feature records and
 * the MethodAttribute of lookups. Between the last two reads it fills one lookup-index list for
 * each feature tag the PathStack asks for. Each apply method walks one list and passes its input
 * through the listed lookups in ascending index order, so each lookup's output becomes the next
 * one's input.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;


namespace Mivoza.Pdf.NetStandard
{
    internal class SolutionSet : OtfTable
    {
        /// <summary>
        /// First two of the five header words, read in order before the three offsets.
        /// </summary>
        private ushort captionHandle;
        private ushort lastColor;
        /// <summary>
        /// Offset from the table start to the NodeSet. With the two fields below it follows GSUB
        /// header order: script list, feature list, lookup list.
        /// </summary>
        private ushort managerSet;
        /// <summary>
        /// Offset from the table start to the feature records. These records must be read before
        /// any lookup-index list is built.
        /// </summary>
        private ushort captionAvailable;
        /// <summary>
        /// Offset from the table start to the lookup list, which is read last.
        /// </summary>
        private ushort cancelAvailable;
        private NodeSet uriCache;
        private DialogLayout reasonDisposed;
        private MethodAttribute managerEnabled;
        /// <summary>
        /// Eight lookup-index lists, one per feature tag. Each holds distinct indices in ascending
        /// order. A list stays empty unless its PathStack flag was set, and an empty list makes its
        /// apply method return its input unchanged.
        /// </summary>
        private List<int> nameHeader;
        private List<int> captionID;
        private List<int> namesCount;
        private List<int> valuesDisposed;
        private List<int> outputList;
        private List<int> logID;
        private List<int> session;
        private List<int> optionsDisposed;
        /// <summary>
        /// Every list starts empty, so QuoteRegistry can append to it and the apply methods can
        /// loop over it even when no feature was requested.
        /// </summary>
        internal SolutionSet()
        {
            this.tag = OtfTableTag.Gsub;
            this.nameHeader = new List<int>();
            this.captionID = new List<int>();
            this.namesCount = new List<int>();
            this.valuesDisposed = new List<int>();
            this.outputList = new List<int>();
            this.logID = new List<int>();
            this.session = new List<int>();
            this.optionsDisposed = new List<int>();
        }

        internal ushort IncreaseTreeNode
        {
            get
            {
                return this.captionHandle;
            }

            set
            {
                this.captionHandle = value;
            }
        }

        internal ushort EnableTemplate
        {
            get
            {
                return this.lastColor;
            }

            set
            {
                this.lastColor = value;
            }
        }

        internal ushort CloneDialog
        {
            get
            {
                return this.managerSet;
            }

            set
            {
                this.managerSet = value;
            }
        }

        internal ushort RegisterFunction
        {
            get
            {
                return this.captionAvailable;
            }

            set
            {
                this.captionAvailable = value;
            }
        }

        internal ushort ConnectForm
        {
            get
            {
                return this.cancelAvailable;
            }

            set
            {
                this.cancelAvailable = value;
            }
        }

        internal NodeSet EnableAssistant
        {
            get
            {
                return this.uriCache;
            }

            set
            {
                this.uriCache = value;
            }
        }

        /// <summary>
        /// Feature records that QuoteRegistry and DisposeControl search by tag. Replacing them
        /// after RegisterPage does not rebuild the index lists.
        /// </summary>
        internal DialogLayout AttachEmulator
        {
            get
            {
                return this.reasonDisposed;
            }

            set
            {
                this.reasonDisposed = value;
            }
        }

        /// <summary>
        /// Lookups addressed by the values in the index lists. Every apply method skips an index at
        /// or past Lookups.Length.
        /// </summary>
        internal MethodAttribute GenerateNetwork
        {
            get
            {
                return this.managerEnabled;
            }

            set
            {
                this.managerEnabled = value;
            }
        }

        /// <summary>
        /// The stream parameter shares its name with the field captionHandle; it is the font
        /// stream, positioned at the table start. lastColor is the declared table length, and 0
        /// skips the bounds check. Example: start 1000, length 400 and stream length 1300 give
        /// IsValid false.
        /// </summary>
        internal static SolutionSet RegisterPage(Stream captionHandle, uint lastColor, PathStack filterSet)
        {
            long start = captionHandle.Position;
            SolutionSet table = new SolutionSet();
            if (lastColor > 0)
            {
                table.IsValid = start + lastColor <= captionHandle.Length;
            }

            // isValid is passed by reference, so all five reads report into the one flag.
            table.captionHandle = OtfTable.AttachDeployment(captionHandle, ref table.isValid);
            table.lastColor = OtfTable.AttachDeployment(captionHandle, ref table.isValid);
            table.managerSet = OtfTable.AttachDeployment(captionHandle, ref table.isValid);
            table.captionAvailable = OtfTable.AttachDeployment(captionHandle, ref table.isValid);
            table.cancelAvailable = OtfTable.AttachDeployment(captionHandle, ref table.isValid);
            // Offsets are relative to start, so each sub-table is reached by an absolute seek. For
            // example, start 1000 and offset 10 seek to 1010.
            captionHandle.Seek(start + table.managerSet, SeekOrigin.Begin);
            table.uriCache = NodeSet.RegisterPage(captionHandle, 0);
            captionHandle.Seek(start + table.captionAvailable, SeekOrigin.Begin);
            table.reasonDisposed = DialogLayout.RegisterPage(captionHandle, 0, filterSet);
            // Each flag maps one feature tag to one list. This mapping must match the list that
            // each apply method below reads.
            if (filterSet.ConnectGroup)
            {
                table.QuoteRegistry(table.nameHeader, BookmarkSite.lastWrapper);
            }

            if (filterSet.AttachXmlFile)
            {
                table.QuoteRegistry(table.captionID, BookmarkSite.namesSet);
            }

            if (filterSet.IncreaseControl)
            {
                table.QuoteRegistry(table.namesCount, BookmarkSite.sessionMap);
            }

            if (filterSet.CloneDevice)
            {
                table.QuoteRegistry(table.valuesDisposed, BookmarkSite.versionID);
            }

            if (filterSet.QuoteOutline)
            {
                table.QuoteRegistry(table.outputList, BookmarkSite.lastFilter);
            }

            if (filterSet.DisableEmulator)
            {
                table.QuoteRegistry(table.logID, BookmarkSite.childMessage);
            }

            if (filterSet.AttachContext)
            {
                table.QuoteRegistry(table.session, BookmarkSite.currentValues);
            }

            if (filterSet.TestContext)
            {
                table.QuoteRegistry(table.optionsDisposed, BookmarkSite.rootVariable);
            }

            // The lookup list is read after the index lists are filled, and it receives this
            // table.
            captionHandle.Seek(start + table.cancelAvailable, SeekOrigin.Begin);
            table.managerEnabled = MethodAttribute.RegisterPage(captionHandle, 0, table, null);
            return table;
        }

        /// <summary>
        /// Appends every feature record whose tag equals lastColor to the caller's list. Records
        /// keep their order and duplicates are not removed; nothing is added when no record
        /// matches.
        /// </summary>
        internal void DisposeControl(List<AspectStream> captionHandle, BookmarkSite lastColor)
        {
            for (int i = 0; i < this.reasonDisposed.ToggleTextFile.Count; i++)
            {
                if (this.reasonDisposed.ToggleTextFile[i].FeatureTag == lastColor)
                {
                    captionHandle.Add(this.reasonDisposed.ToggleTextFile[i]);
                }
            }
        }

        /// <summary>
        /// Collects the lookup indices of every matching feature into a set, which drops
        /// duplicates, then appends them and sorts the whole list. Example: features with [3,1] and
        /// [1,5] give [1,3,5]. Because the method appends, a second call on the same list would add
        /// every index again.
        /// </summary>
        internal void QuoteRegistry(List<int> captionHandle, BookmarkSite lastColor)
        {
            HashSet<int> indices = new HashSet<int>();
            for (int i = 0; i < this.reasonDisposed.ToggleTextFile.Count; i++)
            {
                if (this.reasonDisposed.ToggleTextFile[i].FeatureTag == lastColor)
                {
                    for (int j = 0; j < this.reasonDisposed.ToggleTextFile[i].Feature.LookupListIndices.Length; j++)
                    {
                        indices.Add(this.reasonDisposed.ToggleTextFile[i].Feature.LookupListIndices[j]);
                    }
                }
            }

            captionHandle.AddRange(indices);
            captionHandle.Sort();
        }

        /// <summary>
        /// Chains one glyph ID through the lookups in nameHeader. Example: glyph 10 and list [2,7];
        /// if lookup 2 maps 10 to 12 and lookup 7 maps 12 to 15, the result is 15. Indices below 0
        /// or at least Lookups.Length are skipped.
        /// </summary>
        internal int ClearAssistant(int captionHandle)
        {
            int result = captionHandle;
            for (int i = 0; i < this.nameHeader.Count; i++)
            {
                int index = this.nameHeader[i];
                if (index < 0)
                {
                    continue;
                }

                if (index >= this.managerEnabled.Lookups.Length)
                {
                    continue;
                }

                result = (this.managerEnabled.Lookups[index] as SelectionCollection).QuotePlugin(result);
            }

            return result;
        }

        /// <summary>
        /// Same chain as ClearAssistant over captionID. The next four methods repeat it for
        /// namesCount, valuesDisposed, outputList and logID.
        /// </summary>
        internal int GenerateComponent(int captionHandle)
        {
            int result = captionHandle;
            for (int i = 0; i < this.captionID.Count; i++)
            {
                int index = this.captionID[i];
                if (index < 0)
                {
                    continue;
                }

                if (index >= this.managerEnabled.Lookups.Length)
                {
                    continue;
                }

                result = (this.managerEnabled.Lookups[index] as SelectionCollection).QuotePlugin(result);
            }

            return result;
        }

        internal int SaveSymbol(int captionHandle)
        {
            int result = captionHandle;
            for (int i = 0; i < this.namesCount.Count; i++)
            {
                int index = this.namesCount[i];
                if (index < 0)
                {
                    continue;
                }

                if (index >= this.managerEnabled.Lookups.Length)
                {
                    continue;
                }

                result = (this.managerEnabled.Lookups[index] as SelectionCollection).QuotePlugin(result);
            }

            return result;
        }

        internal int InsertDirectory(int captionHandle)
        {
            int result = captionHandle;
            for (int i = 0; i < this.valuesDisposed.Count; i++)
            {
                int index = this.valuesDisposed[i];
                if (index < 0)
                {
                    continue;
                }

                if (index >= this.managerEnabled.Lookups.Length)
                {
                    continue;
                }

                result = (this.managerEnabled.Lookups[index] as SelectionCollection).QuotePlugin(result);
            }

            return result;
        }

        internal int PublishAction(int captionHandle)
        {
            int result = captionHandle;
            for (int i = 0; i < this.outputList.Count; i++)
            {
                int index = this.outputList[i];
                if (index < 0)
                {
                    continue;
                }

                if (index >= this.managerEnabled.Lookups.Length)
                {
                    continue;
                }

                result = (this.managerEnabled.Lookups[index] as SelectionCollection).QuotePlugin(result);
            }

            return result;
        }

        internal int UncheckSelection(int captionHandle)
        {
            int result = captionHandle;
            for (int i = 0; i < this.logID.Count; i++)
            {
                int index = this.logID[i];
                if (index < 0)
                {
                    continue;
                }

                if (index >= this.managerEnabled.Lookups.Length)
                {
                    continue;
                }

                result = (this.managerEnabled.Lookups[index] as SelectionCollection).QuotePlugin(result);
            }

            return result;
        }

        /// <summary>
        /// Array form of the chain over session. Each lookup's SearchConnection result replaces the
        /// previous reference. When no index is usable, the caller's own array is returned.
        /// </summary>
        internal ushort[] CleanResource(ushort[] captionHandle)
        {
            ushort[] result = captionHandle;
            for (int i = 0; i < this.session.Count; i++)
            {
                int index = this.session[i];
                if (index < 0)
                {
                    continue;
                }

                if (index >= this.managerEnabled.Lookups.Length)
                {
                    continue;
                }

                result = (this.managerEnabled.Lookups[index] as SelectionCollection).SearchConnection(result);
            }

            return result;
        }

        /// <summary>
        /// Same array chain over optionsDisposed, the list filled under the TestContext flag.
        /// </summary>
        internal ushort[] ReplaceMethod(ushort[] captionHandle)
        {
            ushort[] result = captionHandle;
            for (int i = 0; i < this.optionsDisposed.Count; i++)
            {
                int index = this.optionsDisposed[i];
                if (index < 0)
                {
                    continue;
                }

                if (index >= this.managerEnabled.Lookups.Length)
                {
                    continue;
                }

                result = (this.managerEnabled.Lookups[index] as SelectionCollection).SearchConnection(result);
            }

            return result;
        }
    }
}
