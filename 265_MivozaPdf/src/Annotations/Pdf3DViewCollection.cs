/*
 * Keeps a Collection<Pdf3DView> in step with a PDF COS array, so that inserting, replacing,
 * removing or clearing views also edits the array. Each view is matched to its array element
 * through the dictionary returned by DeployDatabase.
 */
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Annotations
{
    public class Pdf3DViewCollection : Collection<Pdf3DView>
    {
        private PdfCosArray cosArray;

        internal Pdf3DViewCollection(PdfCosArray cosArray)
        {
            this.cosArray = cosArray;
            for (int i = 0; i < cosArray.Length; i++)
            {
                // Array elements that are not dictionaries are passed over.
                PdfCosDictionary pdfCosDictionary = cosArray[i] as PdfCosDictionary;
                if (pdfCosDictionary != null)
                {
                    Pdf3DView item = new Pdf3DView(pdfCosDictionary);
                    base.Add(item);
                }
            }
        }

        protected override void InsertItem(int index, Pdf3DView newItem)
        {
            // A view whose dictionary is already in the array is skipped silently, not added
            // twice. The same index is used for both lists, which relies on them staying aligned
            // one to one.
            if (cosArray.IndexOf(newItem.DeployDatabase) == -1)
            {
                base.InsertItem(index, newItem);
                cosArray.Insert(index, newItem.DeployDatabase);
            }
        }

        protected override void SetItem(int index, Pdf3DView newItem)
        {
            base.SetItem(index, newItem);
            cosArray[index] = newItem.DeployDatabase;
        }

        protected override void RemoveItem(int index)
        {
            // The dictionary is captured before the base removal, because afterwards base[index]
            // refers to the next item. The array entry is then removed by value, not by index.
            PdfCosDictionary removedDictionary = base[index].DeployDatabase;
            base.RemoveItem(index);
            cosArray.Remove(removedDictionary);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            cosArray.Clear();
        }
    }
}
