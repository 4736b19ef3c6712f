using System.Collections.ObjectModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Annotations;

/// <summary>
/// Represents collection of rich media assets.
/// </summary>
public class PdfRichMediaAssetCollection : Collection<PdfRichMediaAsset>
{
    /// <summary>
    /// The wrapped dictionary holds a Names array of alternating name string and asset dictionary,
    /// so each asset sits at a name slot and the value slot after it.
    /// </summary>
    private PdfCosDictionary cosDictionary;

    /// <summary>
    /// Creates new instance of <see cref="PdfRichMediaAssetCollection"/> class.
    /// </summary>
    internal PdfRichMediaAssetCollection()
    {
        cosDictionary = new PdfCosDictionaryContainer();
        cosDictionary[PdfNames.Names] = new PdfCosArray();
    }

    internal PdfRichMediaAssetCollection(PdfCosDictionary cosDictionary)
    {
        this.cosDictionary = cosDictionary;

        // A missing or non-array Names entry is replaced by an empty array, so the override
        // methods can cast it without a null check.
        PdfCosArray cosArray = cosDictionary[PdfNames.Names] as PdfCosArray;
        if (cosArray == null)
        {
            cosArray = new PdfCosArray();
            cosDictionary[PdfNames.Names] = cosArray;
        }
        int insertIndex = 0;
        // Pairs are read whole; with an odd length the trailing entry is ignored, e.g. length 5
        // gives two assets.
        for (int i = 0; i < cosArray.Length / 2; i++)
        {
            PdfCosString assetName = cosArray[2 * i] as PdfCosString;
            if (assetName != null)
            {
                PdfCosDictionary cosAsset = cosArray[2 * i + 1] as PdfCosDictionary;
                // Pairs whose name is not a string or whose value is not a dictionary are skipped,
                // so the collection can hold fewer items than the array has pairs.
                if (cosAsset != null)
                {
                    PdfRichMediaAsset asset = new PdfRichMediaAsset(assetName.Value, cosAsset);
                    // The base insert is called directly so loading does not write the pair back
                    // into the array it was read from.
                    base.InsertItem(insertIndex++, asset);
                }
            }
        } // for (int i = 0; i < cosArray.Length / 2; i++)
    }

    internal PdfCosDictionary CosDictionary
    {
        get
        {
            return cosDictionary;
        }
    }

    /// <summary>
    /// Inserts an element into the <see cref="PdfRichMediaAssetCollection"/> at the specified index.
    /// </summary>
    /// <param name="index">The zero-based index at which item should be inserted.</param>
    /// <param name="newItem">Item to be inserted.</param>
    protected override void InsertItem(int index, PdfRichMediaAsset newItem)
    {
        PdfCosArray cosArray = cosDictionary[PdfNames.Names] as PdfCosArray;
        // An asset whose dictionary is already in the array is silently not inserted, so each
        // asset dictionary appears at most once.
        if (cosArray.IndexOf(newItem.SortCommand.BatchBuildIcon) == -1)
        {
            cosArray.Insert(2 * index, new PdfCosString(newItem.AssetName));
            cosArray.Insert(2 * index + 1, newItem.SortCommand.BatchBuildIcon);

            base.InsertItem(index, newItem);
        }
    }

    /// <summary>
    /// Replaces item in specified index.
    /// </summary>
    /// <param name="index">The zero-based index of the item to replace.</param>
    /// <param name="newItem">The new value.</param>
    protected override void SetItem(int index, PdfRichMediaAsset newItem)
    {
        PdfCosArray cosArray = cosDictionary[PdfNames.Names] as PdfCosArray;
        // A replacement whose dictionary is already present anywhere, including at this index,
        // leaves both the array and the collection unchanged.
        if (cosArray.IndexOf(newItem.SortCommand.BatchBuildIcon) == -1)
        {
            int valueIndex = cosArray.IndexOf(this[index].SortCommand.BatchBuildIcon);
            cosArray[valueIndex - 1] = new PdfCosString(newItem.AssetName);
            cosArray[valueIndex] = newItem.SortCommand.BatchBuildIcon;

            base.SetItem(index, newItem);
        }
    }

    /// <summary>
    /// Removes the item at the specified index.
    /// </summary>
    /// <param name="index">Index of item to remove.</param>
    protected override void RemoveItem(int index)
    {
        PdfRichMediaAsset oldItem = this[index];
        base.RemoveItem(index);

        PdfCosArray cosArray = cosDictionary[PdfNames.Names] as PdfCosArray;
        // The value slot is removed before the name slot so the index valueIndex - 1 still points
        // at the name afterwards.
        int valueIndex = cosArray.IndexOf(oldItem.SortCommand.BatchBuildIcon);
        cosArray.RemoveAt(valueIndex);
        cosArray.RemoveAt(valueIndex - 1);
    }

    /// <summary>
    /// Removes all items from the <see cref="PdfRichMediaAssetCollection"/>.
    /// </summary>
    protected override void ClearItems()
    {
        PdfCosArray cosArray = cosDictionary[PdfNames.Names] as PdfCosArray;
        cosArray.Clear();

        base.ClearItems();
    }
}
