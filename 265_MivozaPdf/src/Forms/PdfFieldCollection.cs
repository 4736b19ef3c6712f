/*
 * Keeps a list of form fields in one of two roles: page-level when Page is set, or document-level,
 * owned by the form, when Page is null. Adding to a page list puts each widget into the page
 * annotations and merges fields that share a name. A new name is also registered in the document
 * list through AddDocumentField. Removing from a page detaches that page's widgets from the field
 * and drops the field from the document list once no widgets remain. Removing from the document
 * list takes the widgets out of page annotations and the field out of the form hierarchy. Page
 * must be set before the public Add or Insert are used.
 */
using System;
using System.Collections.ObjectModel;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Forms
{
    /// <summary>
    ///  Represents collection of form fields in an Adobe PDF Form.
    /// </summary>
    public partial class PdfFieldCollection : Collection<PdfField>
    {
        private PdfForm form;
        private bool ignorePageRotation;
        private PdfPage page;

        /// <summary>
        /// Makes sure the form dictionary holds a Fields array, putting an empty one in place when
        /// the entry is missing or not an array; a null form skips this.
        /// </summary>
        internal PdfFieldCollection(PdfForm form)
        {
            this.form = form;

            //Create fields array if form exists
            if (form != null)
            {
                var fieldsArray = form.CosDictionary[PdfNames.Fields] as PdfCosArray;
                if (fieldsArray == null)
                {
                    fieldsArray = new PdfCosArray();
                    form.CosDictionary[PdfNames.Fields] = fieldsArray;
                }
            }
        }

        internal bool IgnorePageRotation
        {
            get { return ignorePageRotation; }
            set { ignorePageRotation = value; }
        }

        internal PdfPage Page
        {
            get { return page; }
            set { page = value; }
        }

        /// <summary>
        /// Calls base.InsertItem directly to bypass the page-only override below. The field is
        /// always merged into the form by name, but it is appended here only when no listed field
        /// has that name, so duplicate names keep one entry.
        /// </summary>
        internal void AddDocumentField(PdfField field)
        {
            if (page != null)
            {
                throw new InvalidOperationException("This method can be called only for document Fields.");
            }

            field.Form = this.form;
            this.form.AddOrMergeField(field, field.Name);

            if (this[field.Name] == null)
            {
                base.InsertItem(Count, field);
            }
        }

        protected override void InsertItem(int index, PdfField newItem)
        {
            if (page == null)
            {
                throw new ArgumentException("A form field can be added only to the Fields collection of a PdfPage.");
            }

            // Every widget joins the page annotations before any merging, so merged widgets still
            // appear on this page.
            for (int i = 0; i < newItem.Widgets.Count; i++)
            {
                // A widget with rotation 0 takes the page rotation, unless IgnorePageRotation is set;
                // a widget with its own nonzero rotation keeps it.
                if (newItem.Widgets[i].Rotation == 0)
                {
                    if (!ignorePageRotation)
                    {
                        newItem.Widgets[i].Rotation = page.Rotation;
                    }
                }

                page.Annotations.Add(newItem.Widgets[i]);
            }

            bool flag = false;
            // If this page already lists a field with the same name, the new widgets move to it.
            // Setting flag then keeps newItem itself out of both the page and document lists.
            if (this[newItem.Name] != null)
            {
                newItem.SplitWidgetDictionary();
                this[newItem.Name].SplitWidgetDictionary();
                for (int i = 0; i < newItem.Widgets.Count; i++)
                {
                    newItem.Widgets[i].Field = null;
                    this[newItem.Name].Widgets.Add(newItem.Widgets[i]);
                }
                flag = true;
            }

            // Otherwise the document list decides the outcome. A same-named document field takes
            // the widgets and is inserted here in place of newItem; with no match, newItem is
            // registered as a new document field.
            if ((page.Document != null) && !flag)
            {
                PdfField newField = page.Document.Form.Fields[newItem.Name];
                if (newField != null)
                {
                    newItem.SplitWidgetDictionary();
                    newField.SplitWidgetDictionary();
                    for (int k = 0; k < newItem.Widgets.Count; k++)
                    {
                        newItem.Widgets[k].Field = null;
                        newField.Widgets.Add(newItem.Widgets[k]);
                    }
                    newItem = newField;
                }
                else
                {
                    page.Document.Form.Fields.AddDocumentField(newItem);
                }
            }

            if (!flag)
            {
                // Keeps the same instance from being listed twice on this page.
                if (IndexOf(newItem) == -1)
                {
                    base.InsertItem(index, newItem);
                }
            }
        }

        protected override void RemoveItem(int index)
        {
            PdfField item = base[index];
            if (page != null)
            {
                // Loops backward because removing a widget shrinks the list. Only widgets whose
                // Page is this page are detached from the field.
                for (int i = item.Widgets.Count - 1; i >= 0; i--)
                {
                    if (item.Widgets[i].Page == page)
                    {
                        bool removed = item.Widgets.Remove(item.Widgets[i]);
                    }
                }

                if (item.Widgets.Count == 0)
                {
                    // Removing from the document list runs RemoveItem again with Page null, which
                    // also calls RemoveFromHierarchy on the form.
                    if (page.Document != null)
                    {
                        bool removed = page.Document.Form.Fields.Remove(item);
                    }
                }
            }
            else
            {
                for (int i = item.Widgets.Count - 1; i >= 0; i--)
                {
                    if (item.Widgets[i].Page != null)
                    {
                        bool removed = item.Widgets[i].Page.Annotations.Remove(item.Widgets[i]);
                    }
                }

                // Runs only in the document-level role, where form is set.
                form.RemoveFromHierarchy(item);
            }

            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            // A page list removes entries one by one from the end so each removal runs RemoveItem.
            // A document list clears every page list first, which may already drop fields from
            // this list, and base.ClearItems then empties the rest.
            int countC = Count;

            if (page != null)
            {
                for (int i = countC - 1; i >= 0; i--)
                {
                    RemoveAt(i);
                }
            }
            else
            {
                for (int i = 0; i < form.Document.Pages.Count; i++)
                {
                    if (form.Document.Pages[i].Fields != null)
                    {
                        form.Document.Pages[i].Fields.Clear();
                    }
                }
            }

            base.ClearItems();
        }

        /// <summary>
        /// Removes the entry without touching widgets, annotations or the form; a field that is not
        /// listed is ignored.
        /// </summary>
        internal void RemoveEntry(PdfField field)
        {
            int position = IndexOf(field);

            if (position != -1)
            {
                base.RemoveItem(position);
            }
        }

        /// <summary>
        /// Appends without any page logic, skips fields already listed, and links the field to the
        /// form only when one exists.
        /// </summary>
        internal void AddUnique(PdfField field)
        {
            if (IndexOf(field) == -1)
            {
                base.InsertItem(Count, field);
                if (this.form != null)
                {
                    field.Form = this.form;
                }
            }
        }

        /// <summary>
        /// Like AddUnique but at a given index and without setting the field's Form.
        /// </summary>
        internal void InsertUnique(int index, PdfField field)
        {
            if (IndexOf(field) == -1)
            {
                base.InsertItem(index, field);
            }
        }

        /// <summary>
        /// Returns the first widget across all fields whose AnnotationDictionary equals the dictionary,
        /// or null when none does.
        /// </summary>
        internal PdfFieldWidget FindWidget(PdfCosDictionary dictionary)
        {
            for (int i = 0; i < Count; i++)
            {
                PdfFieldWidgetCollection wc = base[i].Widgets;
                for (int j = 0; j < wc.Count; j++)
                {
                    if (wc[j].AnnotationDictionary == dictionary)
                    {
                        return wc[j];
                    }
                }
            }

            return null;
        }

        public PdfField this[string name]
        {
            get
            {
                // Linear scan by name; returns the first match, or null when no field has that
                // name.
                for (int i = 0; i < Count; i++)
                {
                    if (base[i].Name == name)
                    {
                        return base[i];
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Goes through Remove(field), so RemoveItem's widget and form cleanup applies; an unknown
        /// name does nothing.
        /// </summary>
        public void Remove(string name)
        {
            PdfField field = this[name];
            if (field != null)
            {
                Remove(field);
            }
        }
    }
}
