using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using System;
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Forms
{
	/// <summary>
	/// Represents a collection of field widgets.
	/// </summary>
	public class PdfFieldWidgetCollection : Collection<PdfFieldWidget>
	{
		#region Private fields

		private PdfField parent;

		#endregion Private fields

		#region Constructors

		internal PdfFieldWidgetCollection(PdfField parent)
		{
			this.parent = parent;
		}
		
		#endregion Constructors

		#region Protected methods

		/// <summary>
		/// Inserts an element into this field widgetbase collection at the specified position.
		/// </summary>
		/// <param name="newItem">The field widgetbase to insert.</param>
		/// <param name="index">The zero-based index at which item should be inserted.</param>
		protected override void InsertItem(int index, PdfFieldWidget newItem)
		{
			// A widget may belong to only one field, and only once, so one already tied to any
			// field is refused.
			if(newItem.Field != null)
			{
				if(newItem.Field == this.parent)
				{
					throw new ArgumentException("The field widget cannot be added twice to the same field");
				}
				else
				{
					throw new ArgumentException("The field widget already belongs to another field. First remove the widget from the first field and then add it to this field.");
				}
			}

			// Each widget subtype may join only a field of the matching type.
			if(this.parent.Type != PdfFieldType.Signature && newItem is PdfSignatureWidget)
			{
				throw new ArgumentException("A PdfSignatureWidget can be added only to a PdfSignatureField.");
			}
			else if(this.parent.Type != PdfFieldType.TextBox && newItem is PdfTextBoxWidget)
			{
				throw new ArgumentException("A PdfTextBoxWidget can be added only to a PdfTextBoxField.");
			}
			else if(this.parent.Type != PdfFieldType.PushButton && newItem is PdfPushButtonWidget)
			{
				throw new ArgumentException("A PdfPushButtonWidget can be added only to a PdfPushButtonField.");
			}
			else if(this.parent.Type != PdfFieldType.ComboBox && newItem is PdfComboBoxWidget)
			{
				throw new ArgumentException("A PdfDropDownListWidget can be added only to a PdfDropDownListField.");
			}
			else if(this.parent.Type != PdfFieldType.CheckBox && newItem is PdfCheckBoxWidget)
			{
				throw new ArgumentException("A PdfCheckBoxWidget can be added only to a PdfCheckBoxField.");
			}
			else if(newItem is PdfRadioButtonWidget)
			{
				if(this.parent.Type != PdfFieldType.RadioButton)
				{
					throw new ArgumentException("A PdfRadioButtonItem can be added only to a PdfRadioButtonListField.");
				}
				else // add to fields' kids collection if it was not added before 
				{
					// A radio widget is linked into an existing Kids array here; its Parent entry
					// is set only when it is newly added.
					PdfCosArray kidsArray = this.parent.dictionary[PdfNames.Kids] as PdfCosArray;
					if(kidsArray != null)
					{
						if(kidsArray.IndexOf(newItem.dictionary) == -1)
						{
							// field widget is not added to array, add it now and set its parent
							kidsArray.Add(newItem.dictionary);
							newItem.dictionary[PdfNames.Parent] = this.parent.dictionary;
						}
					}
				}
			}

			// A widget already in the collection is skipped, so inserting it twice does nothing.
			if(this.IndexOf(newItem) == -1)
			{
				// add to kids widgets array
				if(newItem.dictionary != this.parent.dictionary)
				{
					this.parent.CreateKidArray();
					PdfCosArray kidsArray = this.parent.dictionary[PdfNames.Kids] as PdfCosArray;

					if(kidsArray.IndexOf(newItem.dictionary) == -1)
					{
						// field widget is not added to array, add it now and set its parent
						kidsArray.Add(newItem.dictionary);
						newItem.dictionary[PdfNames.Parent] = this.parent.dictionary;
					}
				}

				base.InsertItem(index, newItem);

				// set widget field
				newItem.Field = this.parent;

				// Reading the normal appearance here makes the widget build its appearance as soon
				// as it joins the field.
				_ = newItem.NormalAppearance;
			}
		}

		/// <summary>
		/// Replaces the element at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the element to replace.</param>
		/// <param name="newItem">The new field widgetbase.</param>
		protected override void SetItem(int index, PdfFieldWidget newItem)
		{
			PdfFieldWidget oldItem = this.Items[index];

			// clear widget from parent field
			oldItem.Field = null;

			// remove the old widget from the parent field widgets array
			this.parent.CreateKidArray();
			PdfCosArray kidsArray = this.parent.dictionary[PdfNames.Kids] as PdfCosArray;
			kidsArray.Remove(oldItem.dictionary);
			oldItem.dictionary[PdfNames.Parent] = null;

			// The new item is not checked against another field or its type here, unlike
			// insertion.
			base.SetItem(index, newItem);

			// add the new widget to the parent field widgets array
			if(newItem.dictionary != this.parent.dictionary)
			{
				if(kidsArray.IndexOf(newItem.dictionary) == -1)
				{
					kidsArray.Add(newItem.dictionary);
				}
				newItem.dictionary[PdfNames.Parent] = this.parent.dictionary;
			}

			newItem.Field = this.parent;
		}
		
		/// <summary>
		/// Removes the element at the specified index of the collection.
		/// </summary>
		/// <param name="index">The zero-based index of the element to remove.</param>
		protected override void RemoveItem(int index)
		{
			PdfFieldWidget pdfFieldWidget = this.Items[index];

			// The Kids array is ensured first so the removal below has an array to act on.
			pdfFieldWidget.Field.CreateKidArray();
			pdfFieldWidget.Field = null;

			// remove from parent field widgets array
			(this.parent.dictionary[PdfNames.Kids] as PdfCosArray).Remove(pdfFieldWidget.dictionary);
			pdfFieldWidget.dictionary[PdfNames.Parent] = null;

			if(pdfFieldWidget.Page != null)
			{
				// A removed widget also leaves its page's annotations, so it no longer shows on
				// the page.
				pdfFieldWidget.Page.Annotations.Remove(pdfFieldWidget);
			}

			base.RemoveItem(index);
		}

		/// <summary>
		/// Removes all elements from the field widget collection.
		/// </summary>
		protected override void ClearItems()
		{
			while(this.Count > 0)
			{
				this.RemoveItem(this.Count - 1);
			}

			base.ClearItems();
		}

		#endregion Protected methods
	}
}
