/*
 * Keeps an ordered list of PdfPage objects in step with the PDF page tree reached from the
 * catalog's /Pages dictionary. The constructor wraps each page the file's page tree already lists,
 * and the overridden Collection hooks mirror every insert, replace, remove and clear into the
 * /Kids arrays and /Count values of the tree nodes. Inserting a page also merges its form fields
 * and optional content groups into the document-wide form and properties, and removing one clears
 * outline destinations that point at it.
 */
using System;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Destinations;
using Mivoza.Pdf.Forms;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.OptionalContent;
using Mivoza.Pdf.Graphics.Text;

namespace Mivoza.Pdf
{
    /// <summary>
    /// Represents a collection of PdfFixedDocument document pages. Collection doesn't support duplicated pages.
    /// </summary>
    public partial class PdfPageCollection : System.Collections.ObjectModel.Collection<PdfPage>
    {
        private PdfFixedDocument document;
        /// <summary>
        /// Root page-tree node; new pages go directly under it while its /Kids is empty, and
        /// ClearItems empties it.
        /// </summary>
        private PdfCosDictionaryContainer pagesDictionary;

        /// <summary>
        /// bypassCheck is passed to PdfPage as 3 when set and 0 otherwise; the other two flags are
        /// forwarded unchanged.
        /// </summary>
        internal PdfPageCollection(PdfFixedDocument document, bool bypassCheck, bool bypassLock, bool useLastChanced)
        {
            this.document = document;
            this.pagesDictionary = document.File.Root[PdfNames.Pages] as PdfCosDictionaryContainer;

            // Falls back to 0 when /Count is missing; the value is replaced below whenever a page
            // tree exists.
            int count = this.pagesDictionary.FixProperty("/Count", 0);

            PdfCosArray kidsArray = this.pagesDictionary[PdfNames.Kids] as PdfCosArray;

            // A missing /Kids is created empty with /Count 0, so later inserts can rely on both
            // entries.
            if (kidsArray == null)
            {
                kidsArray = new PdfCosArray();
                this.pagesDictionary[PdfNames.Kids] = kidsArray;
                this.pagesDictionary[PdfNames.Count] = new PdfCosNumber(0);
            }

            if (document.File.PageTree != null)
            {
                count = document.File.PageTree.Pages.Count;
            }

            // With no page tree the loop does not run and the collection starts empty.
            for (int i = 0; document.File.PageTree != null && i < count; i++)
            {
                PdfCosDictionaryContainer pageDictionary = document.File.PageTree.Pages[i] as PdfCosDictionaryContainer;
                PdfPage page = new PdfPage(pageDictionary, bypassCheck ? 3 : 0, bypassLock, useLastChanced);
                page.Document = document;
                // Marks loaded pages as unmodified so that only later edits count as changes.
                page.ContentStreamContainer.IsModified = false;
                // Calls the base method directly because the override would reject these pages,
                // whose Document is already set, and would add them to the tree a second time.
                base.InsertItem(i, page);
            }                       
        }

        protected override void InsertItem(int index, PdfPage newItem)
        {     
            if (newItem.Document != null)
            {
                throw new InvalidOperationException("Page already belongs to a document.");
            }

            PdfCosArray pageArray = this.pagesDictionary[PdfNames.Kids] as PdfCosArray;
            
            // A page whose COS dictionary is already in the root /Kids is skipped without an
            // error; only the root array is searched.
            if (pageArray.IndexOf(newItem.ContentStreamContainer) == -1)
            {               
                // The list is updated before the tree, so InsertIntoPageTree sees the new page at
                // index and its neighbours at index - 1 and index + 1.
                base.InsertItem(index, newItem);

                if (pageArray.Length == 0)
                {
                    pageArray.Insert(index, newItem.ContentStreamContainer);
                    newItem.ContentStreamContainer[PdfNames.Parent] = pagesDictionary;
                    pagesDictionary[PdfNames.Count] = new PdfCosNumber(pageArray.Length);
                }
                else
                {
                    InsertIntoPageTree(index, newItem.CosDictionary);
                }

                newItem.Document = document;

                // Looks up a same-named form field before registering the page's field; if one
                // exists, the page keeps that shared instance at the same position.
                for (int i = 0; i < newItem.Fields.Count; i ++)
                {
                    PdfField existingField = document.Form.Fields[newItem.Fields[i].Name];

                    document.Form.Fields.AddPageField(newItem.Fields[i]);

                    if (existingField != null)
                    {
                        newItem.Fields.DetachField(newItem.Fields[i]);
                        newItem.Fields.InsertField(i, existingField);
                    }
                }

                if (newItem.OptionalContentGroups.Count > 0)
                {
                    if(document.OptionalContentProperties == null)
                    {
                        document.OptionalContentProperties = new PdfOptionalContentProperties();
                    }

                    for (int i=0;i < newItem.OptionalContentGroups.Count;i++)
                    {
                        // Groups are matched by their COS object, so a group the document already
                        // holds is reused instead of added twice.
                        PdfOptionalContentGroup group = document.OptionalContentProperties.OptionalContentGroups.GetOptionalContentGroupForCosObject(newItem.OptionalContentGroups[i].CosObject);

                        if (group == null)
                        {
                            document.OptionalContentProperties.OptionalContentGroups.Add(newItem.OptionalContentGroups[i]);
                        }
                        else
                        {
                            // Updates are suspended only while the existing group replaces the
                            // page's own group.
                            newItem.OptionalContentGroups.SuspendUpdates = true;
                            newItem.OptionalContentGroups[i] = group;
                            newItem.OptionalContentGroups.SuspendUpdates = false;
                        }
                    }
                }
            }
        }

        protected override void SetItem(int index, PdfPage newItem)
        {
            if (newItem.Document != null)
            {
                throw new InvalidOperationException("Page already belongs to a document.");
            }

            PdfPage oldPage = this[index];
            base.SetItem(index, newItem);

            // The new page takes the old page's slot in the old parent's /Kids, so no /Count value
            // changes.
            PdfCosDictionary parent = oldPage.CosDictionary[PdfNames.Parent] as PdfCosDictionary;
            PdfCosArray pageArray = parent[PdfNames.Kids] as PdfCosArray;

            pageArray[pageArray.IndexOf(oldPage.CosDictionary)] = newItem.ContentStreamContainer;
            newItem.ContentStreamContainer[PdfNames.Parent] = parent;
            oldPage.Document = null;
            newItem.Document = document;
        }

        protected override void RemoveItem(int index)
        {
            // A page whose Graphics is null is treated as already saved and cannot be removed.
            if (this[index].Graphics == null)
            {
                throw new InvalidOperationException("Page cannot be removed because it has been saved.");
            }

            this[index].Fields.Clear();
            this[index].Document = null;

            // Keeps the page reference before the base call removes it, because the tree and
            // outline cleanup still need it.
            PdfPage page = this[index];

            base.RemoveItem(index);
            RemoveFromPageTree(page);
            DetachOutlineDestinations(document.Outline, page);
        }

        protected override void ClearItems()
        {
            base.ClearItems();

            // Only the root /Kids is emptied and its /Count reset; removed pages keep their
            // Document value.
            PdfCosArray kidsArray = pagesDictionary[PdfNames.Kids] as PdfCosArray;
            kidsArray.Clear();
            pagesDictionary[PdfNames.Count] = new PdfCosNumber(0);
        }

        /// <summary>
        /// Compares references linearly and returns -1 when no page wraps the given dictionary.
        /// </summary>
        internal int GetPageIndex(PdfCosDictionary cosPage)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].ContentStreamContainer == cosPage)
                {
                    return i;
                }
            }
            return -1;
        }

        public PdfPage Add()
        {
            PdfPage page = new PdfPage();
            // base.Add goes through the InsertItem override, so the new page is also linked into
            // the page tree.
            base.Add(page);

            return page;
        }

        /// <summary>
        /// Places the page next to a neighbour that is already in the tree: after page index - 1
        /// when index &gt; 0, otherwise ahead of page 1. For example, at index 3 the page goes just
        /// after page 2's entry in that page's parent /Kids. Every ancestor's /Count is then raised
        /// by one.
        /// </summary>
        private void InsertIntoPageTree(int index, PdfCosDictionary pageCosDictionary)
        {
            PdfPage refPage = null;
            int increment = 1;

            if (index > 0)
            {
                refPage = this[index - 1];
                increment = 1;
            }
            else
            {
                refPage = this[index + 1];
                increment = -1;
            }

            PdfCosDictionary parent = refPage.CosDictionary[PdfNames.Parent] as PdfCosDictionary;
            if (parent != null)
            {
                PdfCosArray parentKids = parent[PdfNames.Kids] as PdfCosArray;
                if (parentKids != null)
                {
                    int refIndex = parentKids.IndexOf(refPage.CosDictionary);

                    // When the neighbour is first in its parent's /Kids, the new page is inserted
                    // at position 0, ahead of it.
                    if (refIndex == 0 && increment == -1)
                    {
                        increment = 0;
                    }

                    parentKids.Insert(refIndex + increment, pageCosDictionary);
                    pageCosDictionary[PdfNames.Parent] = parent;
                }

                while (parent != null)
                {
                    PdfCosNumber parentCount = parent[PdfNames.Count] as PdfCosNumber;

                    if (parentCount != null)
                    {
                        parent[PdfNames.Count] = new PdfCosNumber(parentCount.Value + 1);
                    }

                    parent = parent[PdfNames.Parent] as PdfCosDictionary;
                }
            }  
        }
        /// <summary>
        /// Walks from the page's parent up to the root and lowers /Count at each level. A node
        /// whose count reaches 0 is remembered and removed from its own parent's /Kids on the next
        /// pass. Example: if the page's parent has /Count 1, that parent drops to 0 and loses the
        /// page, and the next pass lowers the grandparent and detaches the now-empty parent.
        /// </summary>
        private void RemoveFromPageTree(PdfPage page)
        {
            PdfCosDictionary disconnected = null;
            // This local hides the field of the same name and holds the node being unlinked at the
            // current level.
            PdfCosDictionary pagesDictionary = page.CosDictionary;
            PdfCosDictionary parent = pagesDictionary[PdfNames.Parent] as PdfCosDictionary;
            while (parent != null)
            {
                disconnected = null;
                PdfCosNumber parentCount = parent[PdfNames.Count] as PdfCosNumber;
                if (parentCount != null)
                {
                    var check = parentCount.Value - 1;
                    parent[PdfNames.Count] = new PdfCosNumber(check);
                    disconnected = check == 0 ? parent : null;
                }

                PdfCosArray parentKids = parent[PdfNames.Kids] as PdfCosArray;
                if (parentKids != null && pagesDictionary != null)
                {
                    parentKids.Remove(pagesDictionary);
                    pagesDictionary[PdfNames.Parent] = null;
                }

                // Becomes null unless this level emptied out, so higher /Kids arrays are left
                // untouched.
                pagesDictionary = disconnected;
                parent = parent[PdfNames.Parent] as PdfCosDictionary;
            }
        }

        /// <summary>
        /// Checks only the items of the passed collection, and a GoTo action's destination is used
        /// in place of the item's own destination.
        /// </summary>
        private void DetachOutlineDestinations(PdfOutlineItemCollection outlineItems, PdfPage page)
        {
            for (int i = 0; i < outlineItems.Count; i++)
            {
                PdfPageDirectDestination destination = null;
                PdfGoToAction action = outlineItems[i].Action as PdfGoToAction;
                if (action != null)
                {
                    destination = action.Destination as PdfPageDirectDestination;
                }
                else
                {
                    destination = outlineItems[i].Destination as PdfPageDirectDestination;
                }

                if (destination != null)
                {
                    // Matches by reference and sets Page to null, so the outline item no longer
                    // points at the removed page.
                    if (destination.Page == page)
                    {
                        destination.Page = null;
                    }
                }
            }
        }
    }
}
