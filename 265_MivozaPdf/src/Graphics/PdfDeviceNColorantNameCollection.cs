/*
 * Keeps a list of DeviceN colorant names as plain strings in step with an underlying COS array of
 * name objects. The constructor loads the list once from that array, and each later insert,
 * replace, remove or clear changes the list first and then the COS array at the same index.
 */
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents an ordered collection of colorant names for the components of a DeviceN color space as strings.
    /// </summary>
    public class PdfDeviceNColorantNameCollection : Collection<string>
    {
        PdfCosArray m_cosObject;
        internal PdfDeviceNColorantNameCollection(PdfCosArray cosObject)
        {
            this.m_cosObject = cosObject;
            int j = 0;
            for (int i = 0; i < cosObject.Length; i++)
            {
                // Elements that are not names are skipped, so j counts only the names actually
                // loaded.
                var cosname = cosObject.ToggleFunction(i) as PdfCosName;
                if (cosname != null)
                {
                    var colorantName = EditorInfo.UnescapeName(cosname.Value.Substring(1));
                    // Calls the base method directly because the override would also insert into
                    // the COS array, duplicating each name that was just read from it.
                    base.InsertItem(j, colorantName);
                    j++;
                }
            }
        }

        /// <summary>
        /// <see cref="System.Collections.ObjectModel.Collection<T>.InsertItem(int,T)"/>
        /// </summary>
        protected override void InsertItem(int index, string newItem)
        {
            base.InsertItem(index, newItem);
            // The stored name is escaped and prefixed with a slash, the reverse of the
            // Substring(1) and unescape done while loading.
            m_cosObject.Insert(index, new PdfCosName("/" + EditorInfo.EscapeName(newItem)));
        }

        /// <summary>
        /// <see cref="System.Collections.ObjectModel.Collection<T>.SetItem(int,T)"/>
        /// </summary>
        protected override void SetItem(int index, string newItem)
        {
            base.SetItem(index, newItem);
            m_cosObject[index] = new PdfCosName("/" + EditorInfo.EscapeName(newItem));
        }

        /// <summary>
        /// <see cref="System.Collections.ObjectModel.Collection<T>.RemoveItem(int)"/>
        /// </summary>
        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            m_cosObject.RemoveAt(index);
        }

        /// <summary>
        /// <see cref="System.Collections.ObjectModel.Collection<T>.ClearItems()"/>
        /// </summary>
        protected override void ClearItems()
        {
            base.ClearItems();
            m_cosObject.Clear();
        }
    }
}
