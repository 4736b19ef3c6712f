using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Forms
{
    /// <summary>
    /// Represents the base class for the list field.
    /// </summary>
    public abstract class PdfListField : PdfField
    {
        /// <summary>
        /// Represents whether the value is not one of the listed items.
        /// </summary>
        protected bool isUnlistedValue;

        /// <summary>
        /// Represents the edit value.
        /// </summary>
        protected bool edit;

        /// <summary>
        /// Represents collection.
        /// </summary>
        internal PdfListItemCollection queryCollection;

        /// <summary>
        /// Represents the selected value.
        /// </summary>
        protected int selectedIndex;

        /// <summary>
        /// Represents the selected values.
        /// </summary>
        protected int[] selectedIndexes;

        /// <summary>
        /// Creates a new instance of the PdfListField.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        internal PdfListField(string name)
            : base(name)
        {
            // Starts with no items and no selection: index -1 and a null array, the same empty
            // state the setters restore.
            this.edit = false;
            this.isUnlistedValue = false;
            this.queryCollection = new PdfListItemCollection(this);
            this.selectedIndex = -1;
            this.selectedIndexes = null;
        }

        /// <summary>
        /// Gets the list of the items that are displayed in a list box or a combo box.
        /// </summary>
        public PdfListItemCollection Items
        {
            get
            {
                return this.queryCollection;
            }
        }

        /// <summary>
        /// Indicates wether the field instance should be sorted.
        /// </summary>
        public bool Sort
        {
            get
            {
                // Bit test on Flags; the setter changes only this bit and writes Flags back.
                // CommitOnSelectionChange below follows the same pattern on its own bit.
                return (this.Flags & 0x00080000) == 0x00080000;
            }

            set
            {
                int flags = this.Flags;

                if (value)
                {
                    flags |= 0x00080000;
                }
                else
                {
                    flags &= ~0x00080000;
                }

                this.Flags = flags;
            }
        }

        /// <summary>
        /// Indicates wether the field should commit on the seletcion change.
        /// </summary>
        public bool CommitOnSelectionChange
        {
            get
            {
                return (this.Flags & 0x04000000) == 0x04000000;
            }

            set
            {
                int flags = this.Flags;

                if (value)
                {
                    flags |= 0x04000000;
                }
                else
                {
                    flags &= ~0x04000000;
                }

                this.Flags = flags;
            }
        }

        private int InternalSelectedIndex
        {
            get
            {
                return this.selectedIndex;
            }

            set
            {
                // When the index is unchanged nothing happens, not even an appearance refresh.
                if (this.selectedIndex != value)
                {
                    this.selectedIndex = value;
                    // Keeps the array in step with the single index: index 3 gives { 3 }, and -1
                    // gives null.
                    this.selectedIndexes = (value != -1) ? new int[] { value } : null;

                    // Calls the base implementation rather than this class's override, so the
                    // value is stored without being mapped back to an index again.
                    base.SetFieldValue((selectedIndex != -1) ? SelectedItem.Value : null);

                    for (int i = 0; i < this.Widgets.Count; i++)
                    {
                        this.Widgets[i].UpdateAppearance();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the index of selected item. If nothing is selected then -1.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return this.selectedIndex;
            }

            set
            {
                // The valid range is -1 to Count - 1: with 3 items, -1, 0, 1 and 2 pass and 3
                // throws.
                if (value < -1 || value >= this.queryCollection.Count)
                {
                    throw new ArgumentOutOfRangeException("SelectedIndex", "SelectedIndex can not be lower than -1 or greater than or equal to Items.Count");
                }

                // Cleared first so that ConnectPackage reports the selected item's value rather
                // than a stored unlisted value.
                this.isUnlistedValue = false;
                this.InternalSelectedIndex = value;

                PdfCosArray indexObject = null;
                if (this.selectedIndex >= 0)
                {
                    indexObject = new PdfCosArray(new double[] { this.selectedIndex });
                }

                this.FieldDictionary[PdfNames.I] = indexObject;
            }
        }

        /// <summary>
        /// Gets or sets selected items. Multiselect should be enabled.
        /// </summary>
        public int[] SelectedIndexes
        {
            get
            {
                return this.selectedIndexes;
            }

            set
            {
                this.isUnlistedValue = false;

                PdfCosArray indexArray = null;
                PdfCosArray optArray = null;

                List<int> selectedIndexList = new List<int>();
                if (value != null)
                {
                    // Sorts the caller's array in place, so the first kept index is also the
                    // lowest.
                    Array.Sort<int>(value);

                    indexArray = new PdfCosArray();
                    optArray = new PdfCosArray();

                    for (int i = 0; i < value.Length; i++)
                    {
                        // Out-of-range indexes are dropped without an error, and duplicates are
                        // kept. With 3 items, { 2, 5, 0 } sorts to { 0, 2, 5 } and yields I [0 2],
                        // V holding the values of items 0 and 2, and SelectedIndex 0.
                        if (value[i] >= 0 && value[i] < this.queryCollection.Count)
                        {
                            indexArray.Add(new PdfCosNumber(value[i]));
                            optArray.Add(new PdfCosString(this.queryCollection[value[i]].Value));
                            selectedIndexList.Add(value[i]);
                        }
                    }

                    if (indexArray.Length == 0)
                    {
                        indexArray = null;
                    }

                    if (optArray.Length == 0)
                    {
                        optArray = null;
                    }

                    if (selectedIndexList.Count != 0)
                    {
                        this.selectedIndex = selectedIndexList[0];
                        this.selectedIndexes = selectedIndexList.ToArray();
                    }
                    else
                    {
                        this.selectedIndex = -1;
                        this.selectedIndexes = null;
                    }
                }
                else
                {
                    this.selectedIndex = -1;
                    this.selectedIndexes = null;
                }

                // Unlike SelectedIndex, this route writes V directly and does not check
                // MultiSelect. It then refreshes every widget even if the selection did not
                // change.
                this.FieldDictionary[PdfNames.I] = indexArray;
                this.FieldDictionary[PdfNames.V] = optArray;

                for (int i = 0; i < this.Widgets.Count; i++)
                {
                    this.Widgets[i].UpdateAppearance();
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected item. If nothing is selected then null.
        /// </summary>
        public PdfListItem SelectedItem
        {
            get
            {
                if (this.selectedIndex == -1)
                {
                    return null;
                }

                return this.queryCollection[selectedIndex];
            }

            set
            {
                // IndexOf compares by reference because PdfListItem does not override Equals, so a
                // distinct item with the same name and value counts as missing.
                int index = this.queryCollection.IndexOf(value);
                if (index == -1)
                {
                    // A null item gives index -1 and clears the selection; a non-null item that is
                    // not in Items throws.
                    if (value != null)
                    {
                        throw new ArgumentOutOfRangeException("SelectedItem", "The item does not exist in the field.");
                    }
                }

                this.isUnlistedValue = false;
                this.SelectedIndex = index;
            }
        }

        internal string ConnectPackage
        {
            get
            {
                // When an unlisted value was accepted, the stored value member is returned as
                // text, or an empty string if it is null.
                if (this.isUnlistedValue)
                {
                    if (value == null)
                    {
                        return "";
                    }

                    return value.ToString();
                }

                if (this.selectedIndex == -1)
                {
                    return null;
                }

                return this.Items[this.selectedIndex].Value;
            }

            set
            {
                // Writes to a read-only field are silently ignored, which is why the import
                // methods lift ReadOnly first.
                if (this.ReadOnly == false)
                {
                    if (value == null)
                    {
                        this.isUnlistedValue = false;
                        this.InternalSelectedIndex = -1;
                    }
                    else
                    {
                        bool itemIndexSet = false;
                        for (int i = 0; i < this.queryCollection.Count; i++)
                        {
                            if (this.queryCollection[i].Value == value)
                            {
                                this.SelectedIndex = i;
                                itemIndexSet = true;
                                break;
                            }
                        }

                        if (itemIndexSet == false)
                        {
                            // A value that is not in the list is kept only when the edit flag read
                            // in PopulateField is set; either way the selected index is cleared.
                            if (this.edit)
                            {
                                this.isUnlistedValue = true;
                                base.SetFieldValue(value);
                            }

                            this.InternalSelectedIndex = -1;
                        }
                    }
                }
            }
        }

        // This method populates items collection from the pdf file data.
        internal protected void PopulateField()
        {
            bool firstIndexNotSet = true;
            string selectedValue = null;
            List<string> selectedValues = new List<string>();
            List<int> selectedIndexList = new List<int>();
            List<int> selectedIndexes = new List<int>();

            // Value.
            PdfCosString valueString = this.FieldDictionary[PdfNames.V] as PdfCosString;
            if (valueString != null)
            {
                selectedValue = valueString.Value;
                selectedValues.Add(selectedValue);
            }

            // Value array.
            PdfCosArray valueArray = this.FieldDictionary[PdfNames.V] as PdfCosArray;
            if (valueArray != null)
            {
                firstIndexNotSet = false;
                for (int i = 0; i < valueArray.Length; i++)
                {
                    valueString = valueArray[i] as PdfCosString;
                    if (valueString != null)
                    {
                        selectedValues.Add(valueString.Value);
                    }
                }
            }

            // index array.
            PdfCosArray indexArray = this.FieldDictionary[PdfNames.I] as PdfCosArray;
            if (indexArray != null)
            {
                firstIndexNotSet = false;
                // DisableDeployment supplies the integer indexes held in I.
                selectedIndexList.AddRange(indexArray.DisableDeployment());
            }

            // The indexes are trusted only when their count matches the values. For example, V [a
            // b] with I [0] discards I, and the selection falls back to matching by value.
            if (selectedIndexList.Count != selectedValues.Count)
            {
                selectedIndexList.Clear();
            }

            // Update field.
            this.edit = ((this.Flags & 0x40000) == 0x40000);
            // While this is true the collection does not copy added items into Opt, which already
            // holds them.
            this.queryCollection.BatchBuildIcon = true;

            // Populate list.
            PdfCosArray optArray = this.FieldDictionary[PdfNames.Opt] as PdfCosArray;
            if (optArray != null)
            {
                for (int i = 0; i < optArray.Length; i++)
                {
                    PdfListItem item = null;

                    // A two-element entry is [export value, display text]. A missing half is
                    // copied from the other, and an entry with neither is skipped.
                    PdfCosArray itemValueArray = optArray.ToggleFunction(i) as PdfCosArray;
                    if (itemValueArray != null)
                    {
                        string itemValue = null;
                        string itemText = null;

                        PdfCosString itemString = itemValueArray.ToggleFunction(0) as PdfCosString;
                        if (itemString != null)
                        {
                            itemValue = itemString.Value;
                        }

                        itemString = itemValueArray.ToggleFunction(1) as PdfCosString;
                        if (itemString != null)
                        {
                            itemText = itemString.Value;
                        }

                        if (itemValue == null)
                        {
                            itemValue = itemText;
                        }

                        if (itemText == null)
                        {
                            itemText = itemValue;
                        }

                        if (itemValue != null && itemText != null)
                        {
                            item = new PdfListItem(itemText, itemValue);
                        }
                    }
                    else
                    {
                        // A bare string becomes an item whose name and value are both that string,
                        // and the Opt entry is rewritten as a two-element array, the same form the
                        // collection writes.
                        PdfCosString itemString = optArray.ToggleFunction(i) as PdfCosString;
                        if (itemString != null)
                        {
                            item = new PdfListItem(itemString.Value, itemString.Value);
                            itemValueArray = new PdfCosArray();
                            itemValueArray.Add(new PdfCosString(itemString.Value));
                            itemValueArray.Add(new PdfCosString(itemString.Value));
                            optArray[i] = itemValueArray;
                        }
                    }

                    if (item != null)
                    {
                        this.queryCollection.Add(item);
                    }
                }
            }

            // Mark selected index.
            for (int i = 0; i < this.queryCollection.Count; i++)
            {
                // Convert value set to index set.
                if (firstIndexNotSet)
                {
                    // Every item whose value equals the V string sets selectedIndex, so the last
                    // match wins. The continue keeps matches out of the index list, so
                    // selectedIndexes is not assigned here.
                    if (this.queryCollection[i].Value == selectedValue)
                    {
                        this.selectedIndex = i;
                        continue;
                    }
                }

                // Fill selected index list.
                if (selectedIndexList.Contains(i))
                {
                    selectedIndexes.Add(i);
                }
                else if (selectedValues.Contains(this.queryCollection[i].Value) && selectedIndexList.Count == 0)
                {
                    selectedIndexes.Add(i);
                }
            }

            // The loop runs in ascending order, so the lowest selected index becomes
            // selectedIndex.
            if (selectedIndexes.Count > 0)
            {
                this.selectedIndex = selectedIndexes[0];
                this.selectedIndexes = selectedIndexes.ToArray();
            }

            // Update field.
            this.queryCollection.BatchBuildIcon = false;
        }

        /// <summary>
        /// This method sets value of the field.
        /// </summary>
        /// <param name="value">The value of the field.</param>
        protected override void SetFieldValue(object value)
        {
            if (value == null)
            {
                this.InternalSelectedIndex = -1;
                this.selectedIndexes = null;
            }
            else if (value is int)
            {
                this.InternalSelectedIndex = (int)value;
            }
            else if (value is int[])
            {
                this.SelectedIndexes = (int[])value;
            }
            else
            {
                this.ConnectPackage = value.ToString();
            }
        }

        internal override void ImportXfdfData(MemoryScope data)
        {
            bool readOnly = this.ReadOnly;
            this.ReadOnly = false;

            // A null value array means a single value, matched through ConnectPackage. Otherwise
            // each value is looked up, unmatched ones are dropped, and the existing selection is
            // kept when none match.
            if (data.SortGroup == null)
            {
                this.ConnectPackage = data.DisconnectOutline;
            }
            else
            {
                List<int> selectedIndexes = new List<int>();

                int itemIndex = -1;
                for (int i = 0; i < data.SortGroup.Length; i++)
                {
                    itemIndex = this.queryCollection.IndexOfValue(data.SortGroup[i]);
                    if (itemIndex != -1)
                    {
                        selectedIndexes.Add(itemIndex);
                    }
                }

                if (selectedIndexes.Count > 0)
                {
                    this.SelectedIndexes = selectedIndexes.ToArray();
                }
            }

            this.ReadOnly = readOnly;
        }

        /// <summary>
        /// values must not be null, since its Length is read directly; the selection changes only
        /// if at least one value matches an item.
        /// </summary>
        internal override void ImportXmlValues(string[] values)
        {
            bool readOnly = this.ReadOnly;
            this.ReadOnly = false;

            List<int> selectedIndexes = new List<int>();

            int itemIndex = -1;
            for (int i = 0; i < values.Length; i++)
            {
                itemIndex = this.queryCollection.IndexOfValue(values[i]);
                if (itemIndex != -1)
                {
                    selectedIndexes.Add(itemIndex);
                }
            }

            if (selectedIndexes.Count > 0)
            {
                this.SelectedIndexes = selectedIndexes.ToArray();
            }

            this.ReadOnly = readOnly;
        }
    }
}
