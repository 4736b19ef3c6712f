/*
 * Keeps a choice field's item list and its Opt array in step: each insert, replace and remove on
 * the collection is copied into the owner's Opt entries as [value, name] pairs at the same index,
 * unless the populating switch is on. PopulateField turns the switch on while it builds items from
 * an Opt array that already holds them. IndexOfValue finds items by their value rather than by
 * reference.
 */
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Forms
{
    /// <summary>
    /// Represents the collection of the items.
    /// </summary>
    public class PdfListItemCollection : Collection<PdfListItem>
    {
        private bool isPopulating;
        private PdfListField ownerField;

        internal PdfListItemCollection(PdfListField field)
        {
            this.ownerField = field;
        }

        internal bool BatchBuildIcon
        {
            get
            {
                return this.isPopulating;
            }

            set
            {
                this.isPopulating = value;
            }
        }

        protected override void InsertItem(int index, PdfListItem newItem)
        {
            if (this.isPopulating == false)
            {
                // Requires the owner's Opt array to exist; the list box constructors create one
                // when it is missing.
                PdfCosArray optArray = this.ownerField.FieldDictionary[PdfNames.Opt] as PdfCosArray;
                PdfCosArray itemValueArray = new PdfCosArray();
                itemValueArray.Add(new PdfCosString(newItem.Value));
                itemValueArray.Add(new PdfCosString(newItem.Name));
                optArray.Insert(index, itemValueArray);
            }

            base.InsertItem(index, newItem);
        }

        protected override void SetItem(int index, PdfListItem newItem)
        {
            if (this.isPopulating == false)
            {
                PdfCosArray optArray = this.ownerField.FieldDictionary[PdfNames.Opt] as PdfCosArray;
                PdfCosArray itemValueArray = new PdfCosArray();
                itemValueArray.Add(new PdfCosString(newItem.Value));
                itemValueArray.Add(new PdfCosString(newItem.Name));
                optArray[index] = itemValueArray;
            }

            base.SetItem(index, newItem);
        }

        protected override void RemoveItem(int index)
        {
            if (this.isPopulating == false)
            {
                PdfCosArray optArray = this.ownerField.FieldDictionary[PdfNames.Opt] as PdfCosArray;
                optArray.RemoveAt(index);
            }

            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            // Opt is cleared even while populating, unlike the other overrides.
            PdfCosArray optArray = this.ownerField.FieldDictionary[PdfNames.Opt] as PdfCosArray;
            optArray.Clear();
            base.ClearItems();
        }

        internal int IndexOfValue(string value)
        {
            for (int i = 0; i < this.Count; i++)
            {
                // Uses ordinal string equality and returns the first matching index, or -1 if
                // there is none.
                if (this[i].Value == value)
                {
                    return i;
                }
            }

            return -1;
        }
    }
}
