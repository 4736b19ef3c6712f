using System.Collections.ObjectModel;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Actions;

/// <summary>
/// Represents collection of <see cref="PdfAction"/> objects.
/// </summary>
public class PdfActionCollection : Collection<PdfAction>
{
    private PdfCosArray cosArray;

    /// <summary>
    /// Creates new instance of <see cref="PdfActionCollection"/> class.
    /// </summary>
    public PdfActionCollection()
    {
        cosArray = new PdfCosArray();
    }

    internal PdfActionCollection(PdfCosArray cosArray)
    {
        this.cosArray = cosArray;
        // Non-dictionary entries are skipped, and later items are appended after the items
        // already loaded.
        for (int i = 0; i < cosArray.Length; i++)
        {
            PdfCosDictionary cosAction = cosArray[i] as PdfCosDictionary;
            if (cosAction != null)
            {
                // An unrecognized action type yields null, which is kept as a null item.
                PdfAction action = PdfAction.CreateAction(cosAction);
                base.InsertItem(Count, action);
            }
        } // for (int i = 0; i < cosArray.Length; i++)
    }

    internal PdfCosArray SortCommand
    {
        get
        {
            return cosArray;
        }
    }

    /// <summary>
    /// Inserts item in collection at specified index.
    /// </summary>
    protected override void InsertItem(int index, PdfAction newAction)
    {
        base.InsertItem(index, newAction);
        // The dictionary is only added to the array if not already there, so loading or re-adding
        // one action does not duplicate it.
        if (cosArray.IndexOf(newAction.CosAction) == -1)
        {
            cosArray.Insert(index, newAction.CosAction);
        }
    }

    /// <summary>
    /// Replaces the item at specified index.
    /// </summary>
    /// <param name="index">The zero-based index of the item to replace.</param>
    /// <param name="action">The new value.</param>
    protected override void SetItem(int index, PdfAction action)
    {
        PdfAction oldAction = this[index];
        base.SetItem(index, action);
        int position = oldAction != null ? cosArray.IndexOf(oldAction.CosAction) : -1;
        if (position != -1)
        {
            cosArray[position] = action.CosAction;
        }
    }

    /// <summary>
    /// Removes the item at the specified index.
    /// </summary>
    /// <param name="index">Index of item to remove.</param>
    protected override void RemoveItem(int index)
    {
        // The item is read before removal so its dictionary can be taken out of the array
        // afterwards.
        PdfAction action = this[index];
        base.RemoveItem(index);
        if (action != null)
        {
            // Removes the first equal dictionary in the array, not necessarily the one at this
            // index.
            cosArray.Remove(action.CosAction);
        }
    }

    /// <summary>
    /// Removes all items from the System.Collections.ObjectModel.Collection`1.
    /// </summary>
    protected override void ClearItems()
    {
        base.ClearItems();
        cosArray.Clear();
    }
}
