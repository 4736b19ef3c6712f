/*
 * Shows an index's fields read-only in a name/value grid. ShowDialog titles the window with the
 * index URL, rebuilds the grid columns, binds them to the index's Fields, and then opens the form
 * modally over the owner.
 */
using System.Windows.Forms;

namespace PriraTor.Connectors.VelviNix.Ecm.UI.Forms;

internal partial class IndexProperties_Form : BaseForm
{
    internal IndexProperties_Form(Sdk.Client.IContext context, Library.IEcmClient client)
        : base(context.Logger, client)
    {
        InitializeComponent();
    }

    public DialogResult ShowDialog(Library.Models.IndexInfo index_info, IWin32Window owner)
    {
        this.Text = $"Index Properties: {index_info.Url}";

        FillPropertiesGrid(index_info);

        return base.ShowDialog(owner);
    }

    private void FillPropertiesGrid(Library.Models.IndexInfo index_info)
    {
        var id_column = new DataGridViewTextBoxColumn()
        {
            Name = "Id_Column",
            HeaderText = "Name",
            DataPropertyName = "ShortName",
            MinimumWidth = 10,
            FillWeight = 40
        };

        var value_column = new DataGridViewTextBoxColumn()
        {
            Name = "Value_Column",
            HeaderText = "Value",
            DataPropertyName = "Value",
            MinimumWidth = 10,
            FillWeight = 60
        };

        // Existing columns are cleared first so that calling ShowDialog again does not stack
        // duplicate columns.
        this.Properties_DataGridView.Columns.Clear();
        this.Properties_DataGridView.Columns.Add(id_column);
        this.Properties_DataGridView.Columns.Add(value_column);
        // Auto-generation is off, so only ShortName and Value are bound. In Fill mode the fill
        // weights of 40 and 60 split the width 40:60.
        this.Properties_DataGridView.AutoGenerateColumns = false;
        this.Properties_DataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        this.Properties_DataGridView.DataSource = index_info.Fields;
    }
}
