/*
 * Lets the user line up imported ODBC fields against the barcode fields, one row per barcode
 * field. The constructor stores the field lists and the template, and ShowDialog hands
 * LoadListsToForm to ShowOIDialog so the two lists are filled. The Up and Down buttons reorder the
 * right-hand list. Save writes that order back into the template's OdbcImportFieldOrder as
 * comma-separated indices into the import list, with -1 for blank rows. The scroll handlers keep
 * both lists on the same top row so each row stays beside its partner.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Configuration.Models;
using Microsoft.Extensions.Logging;
using PriraTor.Core.Common;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Barcodes.UI.WinForms;

/// <summary>
/// Form to allow the mapping of ODBC index fields to barcode fields
/// </summary>
internal partial class OdbcMapping_Form : FenveTia
{
  // Private members
  private readonly string[] _barcodeFieldList;
  private readonly string[] _importFieldList;
  private readonly BarcodePrintTemplateConfiguration _barcodePrintTemplate;

  /// <summary>
  /// Constructor
  /// </summary>
  public OdbcMapping_Form(AppContext app_context, string[] barcode_field_list, string[] import_field_list, BarcodePrintTemplateConfiguration barcode_print_template, ILogger logger)
    : base(app_context, logger)
  {
    // Builds the controls before the fields are set. The lists themselves are not filled until
    // ShowDialog runs LoadListsToForm.
    this.InitializeComponent();

    this._barcodeFieldList = barcode_field_list;
    this._importFieldList = import_field_list;
    this._barcodePrintTemplate = barcode_print_template;
  }

  private void Cancel_Button_Click(object sender, EventArgs e)
  {
    this.Close();
  }

  private void MoveDown_Button_Click(object sender, EventArgs e)
  {
    MoveField(true);
  }

  private void MoveUp_Button_Click(object sender, EventArgs e)
  {
    MoveField(false);
  }

  private void Save_Button_Click(object sender, EventArgs e)
  {
    // The order goes into the template before the form closes. Cancel closes without touching the
    // template.
    SaveImportOrder();
    this.Close();
  }

  /// <summary>
  /// Rows at odd indices are shaded and the rest cleared. A move can shift every row's parity, so
  /// the whole list is recoloured each time.
  /// </summary>
  private void AlternateBackgroundColours(ListView list_view)
  {
    for (int i = 0; i < list_view.Items.Count; i++)
    {
      if ((i % 2) != 0)
      {
        list_view.Items[i].BackColor = Color.LightGray;
      }
      else
      {
        list_view.Items[i].BackColor = Color.Transparent;
      }
    }
  }

  /// <summary>
  /// Returns the first exact match, so duplicate names always resolve to the lower index, and
  /// returns -1 when there is no match.
  /// </summary>
  private int GetMatchingIndex(string value)
  {
    for (int i = 0; i < this._importFieldList.Length; i++)
    {
      if (this._importFieldList[i] == value)
        return i;
    }
    return -1;
  }

  private bool LoadListsToForm()
  {
    this.BarcodeFields_ListView.Columns.Add("Barcode Fields");
    this.ImportedItems_ListView.Columns.Add("Imported Items");

    for (int i = 0; i < this._barcodeFieldList.Length; i++)
    {
      this.BarcodeFields_ListView.Items.Add(new ListViewItem(this._barcodeFieldList[i].ToString()));
    }


    if (!string.IsNullOrEmpty(this._barcodePrintTemplate?.OdbcImportFieldOrder))
    {
      // Each stored entry is an index into the import list and is trimmed before comparing. With
      // import list Name, Code, Qty and stored order "2, 0,-1", the rows become Qty, Name and a
      // blank row.
      string[] imported_field_ordering = this._barcodePrintTemplate.OdbcImportFieldOrder.Split(',');
      for (int i = 0; i < this._importFieldList.Length; i++)
      {
        for (int j = 0; j < imported_field_ordering.Length; j++)
        {
          if (i.ToString() == imported_field_ordering[j].Trim())
          {
            imported_field_ordering[j] = this._importFieldList[i];
          }
          if (imported_field_ordering[j] == "-1")
          {
            imported_field_ordering[j] = "                                             ";
          }
        }
      }
      for (int i = 0; i < imported_field_ordering.Length; i++)
      {
        // The trailing spaces are removed again by TrimEnd in SaveImportOrder, so they do not
        // affect matching on save.
        this.ImportedItems_ListView.Items.Add(new ListViewItem(imported_field_ordering[i].ToString() + "                                    "));
      }
    }
    else
    {
      // Field List
      var max_length = Math.Max(this._importFieldList.Length, this._barcodeFieldList.Length);
      // With no stored order, the import fields are shown in their own order. Blank rows are added
      // so this list is at least as long as the barcode list.
      for (int i = 0; i < max_length; i++)
      {
        if (i < this._importFieldList.Length)
        {
          this.ImportedItems_ListView.Items.Add(new ListViewItem(this._importFieldList[i].ToString() + "                                    "));
        }
        else
        {
          this.ImportedItems_ListView.Items.Add(new ListViewItem("                                             "));
        }
      }
    }

    this.AlternateBackgroundColours(this.BarcodeFields_ListView);
    this.AlternateBackgroundColours(this.ImportedItems_ListView);

    this.BarcodeFields_ListView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
    this.ImportedItems_ListView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);

    return true;
  }

  private void MoveField(bool down)
  {
    if (this.ImportedItems_ListView.SelectedItems.Count > 0)
    {
      var select = this.ImportedItems_ListView.SelectedItems[0];
      var index = select.Index;
      if (down)
      {
        index++;
      }
      else
      {
        index--;
      }
      // Moves happen only when the new index stays inside the list. With 5 rows and row 4
      // selected, Down gives 5, which is not below 5, so nothing moves.
      if (((index < this.ImportedItems_ListView.Items.Count) & down) || ((index >= 0) & !down))
      {
        // After the removal, inserting at the new index puts the item just past its old neighbour
        // in either direction. Re-selecting it lets repeated clicks keep moving the same row.
        this.ImportedItems_ListView.Items.Remove(select);
        this.ImportedItems_ListView.Items.Insert(index, select);
        this.ImportedItems_ListView.Items[index].Selected = true;
      }
      this.AlternateBackgroundColours(this.ImportedItems_ListView);
      this.ImportedItems_ListView.Focus();
    }
  }

  private void SaveImportOrder()
  {
    string field_order = string.Empty;
    for (int i = 0; i < ImportedItems_ListView.Items.Count; i++)
    {
      // Trailing padding is trimmed before matching. A known field saves its import index, a blank
      // row saves -1, and any other text raises a message.
      if (!string.IsNullOrEmpty(ImportedItems_ListView.Items[i].Text.TrimEnd()) && this.GetMatchingIndex(ImportedItems_ListView.Items[i].Text.TrimEnd()) != -1)
      {
        field_order = field_order + this.GetMatchingIndex(ImportedItems_ListView.Items[i].Text.TrimEnd()).ToString() + ",";
      }
      else if (string.IsNullOrEmpty(ImportedItems_ListView.Items[i].Text.TrimEnd()))
      {
        field_order += "-1,";
      }
      else
      {
        // A row that is neither blank nor a known field gets a message. It is stored as a blank
        // row, so every later entry keeps its position.
        System.Windows.Forms.MessageBox.Show($"An invalid list item was encountered at index {i}: {ImportedItems_ListView.Items[i].Text.TrimEnd()}");
        field_order += "-1,";
      }
    }
    // Drops the last separator, so Qty, Name and a blank row save as "2,0,-1". An empty list saves
    // as an empty string.
    if (field_order.EndsWith(","))
    {
      field_order = field_order.Substring(0, field_order.Length - 1);
    }
    this._barcodePrintTemplate.OdbcImportFieldOrder = field_order;
  }

  /// <summary>
  /// User interface show dialog function.
  ///
  /// Note: It's important to use this function instead of <see cref="Form.ShowDialog(IWin32Window)"/>.
  /// This ensures everything works properly.
  /// Specifically, it ensures that the user interface will be shown at the right time.
  /// </summary>
  /// <param name="owner">The other form that "owns" this form. Must not be null.</param>
  /// <returns>The result of the dialog</returns>
  public new DialogResult ShowDialog(IWin32Window owner)
  {
    this.Text = $"{ApplicationInstance.ApplicationInfo.ApplicationName} - ODBC Mapping";
    // This method hides Form.ShowDialog rather than overriding it, so a call made through a Form
    // reference runs Form.ShowDialog instead of this one.
    return ShowOIDialog(owner, this.LoadListsToForm, null);
  }

  private void ImportedItems_ListView_ScrollEvent(object sender, EventArgs e)
  {
    // The two lists scroll together so each imported row stays beside its barcode field. The
    // other list only follows while it has an item at the top index.
    if (this.ImportedItems_ListView.TopItem.Index < this.BarcodeFields_ListView.Items.Count)
      this.BarcodeFields_ListView.TopItem = this.BarcodeFields_ListView.Items[this.ImportedItems_ListView.TopItem.Index];
  }

  private void BarcodeFields_ListView_ScrollEvent(object sender, EventArgs e)
  {
    if (this.BarcodeFields_ListView.TopItem.Index < this.ImportedItems_ListView.Items.Count)
      this.ImportedItems_ListView.TopItem = this.ImportedItems_ListView.Items[this.BarcodeFields_ListView.TopItem.Index];
  }

  private void BarcodeFields_ListView_Resize(object sender, EventArgs e)
  {
    // The single column is refitted to its text whenever the list is resized.
    this.BarcodeFields_ListView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
  }

  private void ImportedItems_ListView_Resize(object sender, EventArgs e)
  {
    this.ImportedItems_ListView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
  }
}
