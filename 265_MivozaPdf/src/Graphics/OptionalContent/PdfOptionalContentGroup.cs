/*
 * Wraps optional content groups around their COS dictionaries and keeps two kinds of group
 * collections. A group reads and writes its name and its Usage sub-dictionaries (View, Print,
 * Export) directly in its dictionary, while its default state and lock flag live only in fields.
 * PdfOptionalContentGroupList mirrors its items into a COS array at matching positions, so changes
 * made through the list appear in the array it owns or was given, and lookups from a COS object
 * back to a group depend on that alignment. PdfOptionalContentGroupCollection accepts items only
 * while its flag is set, refuses every removal, and can also index groups by a string key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics.OptionalContent
{
    /// <summary>
    /// Represents optional content group.
    /// </summary>
    public partial class PdfOptionalContentGroup
    {
        #region Members

        /// <summary>
        /// The COS dictionary this group wraps. Every Usage-based property edits it in place, so
        /// the changes reach any array that holds this same dictionary, such as the OCGs array.
        /// </summary>
        PdfCosDictionary _cosOCGDictionary;
        /// <summary>
        /// Set only by the public constructor and the Id setter, so a group wrapped from an
        /// existing dictionary starts with null here.
        /// </summary>
        string _id;
        /// <summary>
        /// Never written into the dictionary by this class. Loaded groups start at None until the
        /// properties loader matches them against the ON and OFF arrays.
        /// </summary>
        PdfOptionalContentGroupDefaultState _defaultState;
        /// <summary>
        /// Like the default state, the lock flag is not stored in the dictionary; the loader sets
        /// it to true for groups it finds in a Locked array.
        /// </summary>
        bool _locked;

        #endregion


        #region Construction

        /// <summary>
        /// Initializes instance of <see cref="PdfOptionalContentGroup" />.
        /// </summary>
        public PdfOptionalContentGroup()
        {
            // Builds a unique identifier from a new GUID in its 32-hex-digit "N" form, with a
            // leading slash like a PDF name.
            _id = "/OCG_" + Guid.NewGuid().ToString("N");
            _cosOCGDictionary = new PdfCosDictionaryContainer();
            // Only Type is written, and no Name entry is set, so a name has to be assigned
            // separately.
            _cosOCGDictionary[PdfNames.Type] = PdfNames.OCG;
            // A new group starts On and unlocked, unlike a wrapped group, which starts at None.
            _defaultState = PdfOptionalContentGroupDefaultState.On;
            _locked = false;
        }

        /// <summary>
        /// Initializes instance of <see cref="PdfOptionalContentGroup" />.
        /// </summary>
        internal PdfOptionalContentGroup(PdfCosDictionary dictionary)
        {
            // The existing dictionary is wrapped rather than rebuilt, so later property changes
            // edit the loaded document's object.
            _cosOCGDictionary = dictionary;
            // None marks a state that is not yet known; PdfOptionalContentProperties replaces it
            // for groups listed in the ON or OFF arrays. _id stays null and _locked stays false.
            _defaultState = PdfOptionalContentGroupDefaultState.None;
        }

        #endregion


        #region Properties

        /// <summary>
        /// Gets internal cos dictionary object.
        /// </summary>
        internal PdfCosDictionary CosDictionary
        {
            get { return _cosOCGDictionary; }
            // Swapping the dictionary leaves unchanged any COS array that still holds the old one.
            set { _cosOCGDictionary = value; }
        }
        /// <summary>
        /// Gets cos reference id.
        /// </summary>
        internal string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Gets or sets name of the group.
        /// </summary>
        public string Name
        {
            get { return _cosOCGDictionary.DeployRegistry("/Name", null); }
            set
            {
                // Empty strings are rejected as well as null, both with ArgumentNullException, so
                // a name written here is never empty.
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException("Name");
                }

                // The name is stored as a COS string and replaces any earlier Name entry.
                _cosOCGDictionary[PdfNames.Name] = new PdfCosString(value);
            }
        }

        /// <summary>
        /// Gets or sets default state of the group.
        /// </summary>
        public PdfOptionalContentGroupDefaultState DefaultState
        {
            get { return _defaultState; }
            set { _defaultState = value; }
        }

        /// <summary>
        /// Is group locked.
        /// </summary>
        public bool Locked
        {
            get { return _locked; }
            set { _locked = value; }
        }

        /// <summary>
        /// Gets or sets visibility state of the group.
        /// This state applied when visible flag set.
        /// </summary>
        public PdfOptionalContentGroupVisibilityState VisibilityState
        {
            get
            {
                // VisibleWhenOn is returned whenever Usage, View or ViewState is missing, or
                // ViewState holds anything other than the two recognized values. The getter never
                // yields NotSpecified.
                PdfOptionalContentGroupVisibilityState retVal = PdfOptionalContentGroupVisibilityState.VisibleWhenOn;

                PdfCosDictionary cosUsageDictionary = _cosOCGDictionary[PdfNames.Usage] as PdfCosDictionary;
                if (cosUsageDictionary != null)
                {
                    PdfCosDictionary cosViewDictionary = cosUsageDictionary[PdfNames.View] as PdfCosDictionary;
                    if (cosViewDictionary != null)
                    {
                        // The comparisons expect the value with its leading slash: "/ON" gives
                        // AlwaysVisible and "/OFF" gives NeverVisible.
                        string state = cosViewDictionary.DeployRegistry("/ViewState", "");
                        if (state == "/ON")
                        {
                            retVal = PdfOptionalContentGroupVisibilityState.AlwaysVisible;
                        }
                        else if (state == "/OFF")
                        {
                            retVal = PdfOptionalContentGroupVisibilityState.NeverVisible;
                        }
                    }
                }

                return retVal;
            }
            set
            {
                // Comparing with the current getter value skips redundant writes. Because the
                // getter never returns NotSpecified, assigning NotSpecified always passes this
                // check. Example: for a group without Usage, setting NeverVisible reads
                // VisibleWhenOn here, so Usage and View are created and ViewState becomes OFF;
                // after that the getter returns NeverVisible.
                if (value != VisibilityState)
                {
                    PdfCosDictionary cosUsageDictionary = _cosOCGDictionary[PdfNames.Usage] as PdfCosDictionary;
                    if (cosUsageDictionary == null)
                    {
                        // A Usage dictionary is created only for the two explicit states. Clearing
                        // to VisibleWhenOn or NotSpecified on a group without Usage writes
                        // nothing.
                        if (value == PdfOptionalContentGroupVisibilityState.AlwaysVisible ||
                            value == PdfOptionalContentGroupVisibilityState.NeverVisible)
                        {
                            cosUsageDictionary = new PdfCosDictionary();
                            _cosOCGDictionary[PdfNames.Usage] = cosUsageDictionary;
                        }
                    }

                    if (value == PdfOptionalContentGroupVisibilityState.NotSpecified ||
                        value == PdfOptionalContentGroupVisibilityState.VisibleWhenOn)
                    {
                        if (cosUsageDictionary != null)
                        {
                            // Clearing assigns null to View but leaves the Usage dictionary in
                            // place, even when it holds no other entries.
                            cosUsageDictionary[PdfNames.View] = (PdfCosDictionary)null;
                        }
                    }
                    else
                    {
                        // Only AlwaysVisible or NeverVisible reach here, so
                        // cosUsageDictionary is set.
                        PdfCosDictionary cosViewDictionary = cosUsageDictionary[PdfNames.View] as PdfCosDictionary;
                        // An existing View dictionary is reused, so its other entries are kept and
                        // only ViewState is overwritten.
                        if (cosViewDictionary == null)
                        {
                            cosViewDictionary = new PdfCosDictionary();
                            cosUsageDictionary[PdfNames.View] = cosViewDictionary;
                        }

                        cosViewDictionary[PdfNames.ViewState] = (PdfCosObject)(value == PdfOptionalContentGroupVisibilityState.AlwaysVisible ? PdfNames.ON : PdfNames.OFF);
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets print state of the group.
        /// This state applied when print flag set.
        /// </summary>
        public PdfOptionalContentGroupPrintState PrintState
        {
            get
            {
                // Follows the same scheme as VisibilityState, using Usage, Print and PrintState.
                // PrintWhenVisible covers every missing or unrecognized value, and NotSpecified is
                // never returned.
                PdfOptionalContentGroupPrintState retVal = PdfOptionalContentGroupPrintState.PrintWhenVisible;
                PdfCosDictionary cosUsageDictionary = _cosOCGDictionary[PdfNames.Usage] as PdfCosDictionary;
                if (cosUsageDictionary != null)
                {
                    PdfCosDictionary cosPrintDictionary = cosUsageDictionary[PdfNames.Print] as PdfCosDictionary;
                    if (cosPrintDictionary != null)
                    {
                        string state = cosPrintDictionary.DeployRegistry("/PrintState", "");
                        if (state == "/ON")
                        {
                            retVal = PdfOptionalContentGroupPrintState.AlwaysPrint;
                        }
                        else if (state == "/OFF")
                        {
                            retVal = PdfOptionalContentGroupPrintState.NeverPrint;
                        }
                    }
                }

                return retVal;
            }
            set
            {
                // Mirrors the VisibilityState setter: only AlwaysPrint and NeverPrint create Usage
                // and Print, while the other two states assign null to Print and keep Usage.
                if (value != PrintState)
                {
                    PdfCosDictionary cosUsageDictionary = _cosOCGDictionary[PdfNames.Usage] as PdfCosDictionary;
                    if (cosUsageDictionary == null)
                    {
                        if (value == PdfOptionalContentGroupPrintState.AlwaysPrint ||
                            value == PdfOptionalContentGroupPrintState.NeverPrint)
                        {
                            cosUsageDictionary = new PdfCosDictionary();
                            _cosOCGDictionary[PdfNames.Usage] = cosUsageDictionary;
                        }
                    }

                    if (value == PdfOptionalContentGroupPrintState.NotSpecified ||
                        value == PdfOptionalContentGroupPrintState.PrintWhenVisible)
                    {
                        if (cosUsageDictionary != null)
                        {
                            cosUsageDictionary[PdfNames.Print] = (PdfCosDictionary)null;
                        }
                    }
                    else
                    {
                        // This branch is reached only for AlwaysPrint or NeverPrint, and for those
                        // Usage was found or created above, so it is not null here.
                        PdfCosDictionary cosPrintDictionary = cosUsageDictionary[PdfNames.Print] as PdfCosDictionary;
                        if (cosPrintDictionary == null)
                        {
                            cosPrintDictionary = new PdfCosDictionary();
                            cosUsageDictionary[PdfNames.Print] = cosPrintDictionary;
                        }

                        cosPrintDictionary[PdfNames.PrintState] = (PdfCosObject)(value == PdfOptionalContentGroupPrintState.AlwaysPrint ? PdfNames.ON : PdfNames.OFF);
                    }
                }                
            }
        }
        /// <summary>
        /// Gets or sets export state of the group.
        /// This state applied when export flag set.
        /// </summary>
        public PdfOptionalContentGroupExportState ExportState
        {
            get
            {
                // Follows the same scheme with Usage, Export and ExportState. ExportWhenVisible is
                // the fallback, and NotSpecified is never returned.
                PdfOptionalContentGroupExportState retVal = PdfOptionalContentGroupExportState.ExportWhenVisible;

                PdfCosDictionary cosUsageDictionary = _cosOCGDictionary[PdfNames.Usage] as PdfCosDictionary;
                if (cosUsageDictionary != null)
                {
                    PdfCosDictionary cosExportDictionary = cosUsageDictionary[PdfNames.Export] as PdfCosDictionary;
                    if (cosExportDictionary != null)
                    {
                        string state = cosExportDictionary.DeployRegistry("/ExportState", "");
                        if (state == "/ON")
                        {
                            retVal = PdfOptionalContentGroupExportState.AlwaysExport;
                        }
                        else if (state == "/OFF")
                        {
                            retVal = PdfOptionalContentGroupExportState.NeverExport;
                        }
                    }
                }

                return retVal;
            }
            set
            {
                // Only AlwaysExport and NeverExport create Usage and Export. The other two states
                // assign null to Export when Usage exists.
                if (value != ExportState)
                {
                    PdfCosDictionary cosUsageDictionary = _cosOCGDictionary[PdfNames.Usage] as PdfCosDictionary;
                    if (cosUsageDictionary == null)
                    {
                        if (value == PdfOptionalContentGroupExportState.AlwaysExport ||
                            value == PdfOptionalContentGroupExportState.NeverExport)
                        {
                            cosUsageDictionary = new PdfCosDictionary();
                            _cosOCGDictionary[PdfNames.Usage] = cosUsageDictionary;
                        }
                    }

                    if (value == PdfOptionalContentGroupExportState.NotSpecified ||
                        value == PdfOptionalContentGroupExportState.ExportWhenVisible)
                    {
                        if (cosUsageDictionary != null)
                        {
                            cosUsageDictionary[PdfNames.Export] = (PdfCosDictionary)null;
                        }
                    }
                    else
                    {
                        // Usage is non-null here for the same reason as in the print and
                        // visibility setters.
                        PdfCosDictionary cosExportDictionary = cosUsageDictionary[PdfNames.Export] as PdfCosDictionary;
                        if (cosExportDictionary == null)
                        {
                            cosExportDictionary = new PdfCosDictionary();
                            cosUsageDictionary[PdfNames.Export] = cosExportDictionary;
                        }

                        cosExportDictionary[PdfNames.ExportState] = (PdfCosObject)(value == PdfOptionalContentGroupExportState.AlwaysExport ? PdfNames.ON : PdfNames.OFF);
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Represents collection of <see cref="PdfOptionalContentGroup" />.
    /// </summary>
    public partial class PdfOptionalContentGroupCollection : System.Collections.ObjectModel.Collection<PdfOptionalContentGroup>
    {
        #region Members

        /// <summary>
        /// Controls InsertItem and SetItem and is toggled through BatchBuildIcon. Removal is
        /// refused whatever its value.
        /// </summary>
        bool _allowModification;
        /// <summary>
        /// Filled only by AddIndexed, so groups added with a plain Add or Insert have no key.
        /// </summary>
        Dictionary<string, PdfOptionalContentGroup> _groupsIndex;
        #endregion

        #region Construction

        internal PdfOptionalContentGroupCollection()
        {
            _allowModification = false;
            _groupsIndex = new Dictionary<string, PdfOptionalContentGroup>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Must be set to true before AddIndexed or any Add, otherwise InsertItem throws
        /// InvalidOperationException.
        /// </summary>
        internal bool BatchBuildIcon
        {
            get { return _allowModification; }
            set { _allowModification = value; }
        }

        #endregion

        #region Indexers

        internal PdfOptionalContentGroup this[string key]
        {
            get
            {
                PdfOptionalContentGroup retVal = null;
                // TryGetValue leaves retVal null for an unknown key, so a missing key returns null
                // rather than throwing. A null key still throws from Dictionary.
                _groupsIndex.TryGetValue(key, out retVal);

                return retVal;
            }
        }

        #endregion

        #region Functions

        internal void AddIndexed(string key, PdfOptionalContentGroup value)
        {
            // Add goes through InsertItem first, so when the flag is off it throws before the key
            // is recorded. A repeated key overwrites its index entry, while the list keeps both
            // groups.
            Add(value);
            _groupsIndex[key] = value;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Inserts item at given index.
        /// </summary>
        protected override void InsertItem(int index, PdfOptionalContentGroup item)
        {
            if (!_allowModification)
            {
                throw new InvalidOperationException("Optional content groups cannot be inserted in the collection.");
            }

            base.InsertItem(index, item);
        }
        /// <summary>
        /// Sets item at given index.
        /// </summary>
        protected override void SetItem(int index, PdfOptionalContentGroup item)
        {
            if (!_allowModification)
            {
                throw new InvalidOperationException("Optional content groups cannot be inserted in the collection.");
            }

            base.SetItem(index, item);
        }
        /// <summary>
        /// Removes all items from the collection.
        /// </summary>
        protected override void ClearItems()
        {
            // Clear and RemoveAt always throw, so a group stays in this collection once it has
            // been added.
            throw new InvalidOperationException("Optional content groups cannot be removed.");
        }
        /// <summary>
        /// Removes item at given index.
        /// </summary>
        protected override void RemoveItem(int index)
        {
            throw new InvalidOperationException("Optional content groups cannot be removed.");
        }

        #endregion
    }

    /// <summary>
    /// Internal Pdf optional content list.
    /// </summary>
    internal class PdfOptionalContentGroupList : System.Collections.ObjectModel.Collection<PdfOptionalContentGroup>
    {
        #region Members

        /// <summary>
        /// The COS array this list mirrors. SetItem, RemoveItem and
        /// GetOptionalContentGroupForCosObject all use the same index on the list and on this
        /// array, so positions are meant to match.
        /// </summary>
        PdfCosArray _cosOCGArray;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes instance of <see cref="PdfOptionalContentGroupList" />.
        /// </summary>       
        internal PdfOptionalContentGroupList()
        {
            _cosOCGArray = new PdfCosArray();
        }

        /// <summary>
        /// Initializes instance of <see cref="PdfOptionalContentGroupList" />.
        /// </summary>
        /// <param name="cosOCPropertiesDictionary">The cos oc properties dictionary.</param>
        internal PdfOptionalContentGroupList(PdfCosDictionary cosOCPropertiesDictionary)
        {
            // Reuses the document's OCGs array, or creates one and stores it back, so the passed
            // dictionary changes when the entry is missing.
            _cosOCGArray = cosOCPropertiesDictionary[PdfNames.OCGs] as PdfCosArray;
            if (_cosOCGArray == null)
            {
                _cosOCGArray = new PdfCosArray();
                cosOCPropertiesDictionary[PdfNames.OCGs] = _cosOCGArray;
            }

            for (int i = 0; i < _cosOCGArray.Length; i++)
            {
                // Entries that are not dictionaries are skipped and get no group in the list.
                PdfCosDictionary cosOCG = _cosOCGArray[i] as PdfCosDictionary;
                if (cosOCG != null)
                {
                    PdfOptionalContentGroup ocg = new PdfOptionalContentGroup(cosOCG);
                    // base.InsertItem bypasses the override, so the array the entries came from is
                    // not touched while loading.
                    base.InsertItem(Count, ocg);
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets cos array of optional content groups.
        /// </summary>
        internal PdfCosArray CosOCGArray
        {
            get { return _cosOCGArray; }
            // Setting a new array does not move list items into it. PdfOptionalContentProperties
            // assigns the loaded ON, OFF and Locked arrays here while those lists are still empty.
            set { _cosOCGArray = value; }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Inserts item at given index.
        /// </summary>
        protected override void InsertItem(int index, PdfOptionalContentGroup newItem)
        {
            // A group already in the list is not added again, but the array check below still
            // runs.
            if (IndexOf(newItem) == -1)
            {
                base.InsertItem(index, newItem);
            }

            // The dictionary goes into the array only if it is absent, so adding a group whose
            // dictionary is already in a loaded array changes only the list. Example: with an
            // empty list and array, Add(g) inserts at index 0 in both; if the array holds 2
            // entries and index is 5, the dictionary is appended instead.
            if (_cosOCGArray.IndexOf(newItem.CosDictionary) == -1)
            {
                if (index > _cosOCGArray.Length)
                {
                    _cosOCGArray.Add(newItem.CosDictionary);
                }
                else
                {
                    _cosOCGArray.Insert(index, newItem.CosDictionary);
                }
            }
        }
        /// <summary>
        /// Sets item at given index.
        /// </summary>
        protected override void SetItem(int index, PdfOptionalContentGroup newItem)
        {
            // The replacement overwrites the array slot with the same index.
            base.SetItem(index, newItem);
            _cosOCGArray[index] = newItem.CosDictionary;
        }
        /// <summary>
        /// Removes item at given index.
        /// </summary>
        protected override void RemoveItem(int index)
        {
            // Removal uses the same index on both sides, which keeps them aligned only if they
            // were aligned before.
            base.RemoveItem(index);
            _cosOCGArray.RemoveAt(index);
        }
        /// <summary>
        /// Removes all items from the collection.
        /// </summary>
        protected override void ClearItems()
        {
            // Clearing also empties the shared array, including inside any dictionary that holds
            // it.
            base.ClearItems();
            _cosOCGArray.Clear();
        }

        #endregion

        #region Functions

        /// <summary>
        /// Finds the COS object's position in the array and returns the list item at that same
        /// position. Returns null when the object is not in the array.
        /// </summary>
        internal PdfOptionalContentGroup GetOptionalContentGroupForCosObject(PdfCosObject cosOCG)
        {
            PdfOptionalContentGroup retVal = null;
            int index = _cosOCGArray.IndexOf(cosOCG);
            if (index != -1)
            {
                retVal = base[index];
            }

            return retVal;
        }
        #endregion
    }
}
