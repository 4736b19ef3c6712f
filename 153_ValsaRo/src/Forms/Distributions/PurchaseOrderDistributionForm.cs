/*
 * Edits a list of PurchaseOrderDistribution rows that the caller owns, shown in a grid through a
 * BindingSource, and checks each cell edit against the session. When a PO number is entered, it is
 * searched for and a message is shown if no exact match exists. Once the row has both a PO number
 * and a unit cost, the session validates the PO for this vendor and amount. On failure, the edit
 * is cancelled and the row's error text is set.
 */
using ValsaRo.Library;
using ValsaRo.Library.Enums;
using ValsaRo.Library.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ValsaRo.Forms.Distributions
{
    public partial class PurchaseOrderDistributionForm : Form
    {
        #region Private Fields

        private BcSession _session;
        private List<PurchaseOrderDistribution> _poDistributions;
        private string _vendorCode;
        /// <summary>
        /// Sits between the list and the grid. Its DataSource is set once, in the constructor.
        /// </summary>
        private readonly BindingSource _gridBindingSource = new BindingSource();

        #endregion Private Fields

        #region Public Constructors

        public PurchaseOrderDistributionForm(BcSession session, List<PurchaseOrderDistribution> po_distributions, string vendor_code)
        {
            InitializeComponent();
            _session = session;
            // Stored by reference and not copied, so grid edits change the caller's list.
            _poDistributions = po_distributions;
            _vendorCode = vendor_code;

            _gridBindingSource.DataSource = _poDistributions;

            dgvPurchaseOrders.DataSource = _gridBindingSource;
        }

        #endregion Public Constructors

        #region Private Methods

        private void dgvPurchaseOrders_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            string err_msg = "";


            // The grid's blank new-row placeholder is skipped, so moving through it never runs
            // searches or cancels an edit.
            if(dgvPurchaseOrders.Rows[e.RowIndex].IsNewRow) { return; }

            // The cast compares grid column indices with enum values, so the enum's numbers must
            // match the grid's column order.
            if (e.ColumnIndex == (int)Columns.PONumber)
            {
                string po_number = e.FormattedValue.ToString();
                if (!string.IsNullOrEmpty(po_number))
                {
                    // An Equals search takes the first hit. A missing or different PO only shows a
                    // message and does not set e.Cancel.
                    PurchaseOrder po = _session.Search(new PurchaseOrder { PoNumber = po_number }, SearchMode.Equals).FirstOrDefault();
                    if(po == null || po.PoNumber != po_number)
                    {
                        MessageBox.Show("Invalid PO Number. Please Correct");
                    };
                }
            }

            if (e.ColumnIndex == (int)Columns.TP)
            {
                string po_number = e.FormattedValue.ToString();
                if (!string.IsNullOrEmpty(po_number))
                {
                    var purchase_orders = _session.Search(new PurchaseOrder { PoNumber = po_number }, SearchMode.Equals);
                    PurchaseOrder po = purchase_orders.FirstOrDefault();
                    if (po == null || po.PoNumber != po_number)
                    {
                        MessageBox.Show("");
                    };
                }
            }


            //validate against current line only

            string po_num = dgvPurchaseOrders.Rows[e.RowIndex].Cells[(int)Columns.PONumber].EditedFormattedValue.ToString();
            // EditedFormattedValue returns the text being typed in the cell that is being edited,
            // and the committed value for the other cells.
            string net_amount_str = dgvPurchaseOrders.Rows[e.RowIndex].Cells[(int)Columns.UnitCost].EditedFormattedValue.ToString();

            // If either value is blank, the method returns without the session check, so a partly
            // filled row is accepted.
            if(string.IsNullOrEmpty(po_num) || string.IsNullOrEmpty(net_amount_str))
            {
                return;
            }
            
            // If parsing fails, net_amount stays 0. For example, "abc" is validated as an amount
            // of 0.
            decimal.TryParse(net_amount_str, out decimal net_amount);

            PurchaseOrderValidation poValidation = new PurchaseOrderValidation { PoNumber = po_num, VendorCode = _vendorCode, NetAmount = net_amount};

            // err_msg goes in empty and by ref, and whatever the session leaves in it becomes the
            // row's error text.
            bool is_valid = _session.ValidatePurchaseOrder(poValidation, ref err_msg);


            if (!is_valid)
            {
                // Setting Cancel keeps the cell in edit mode with focus until the value passes.
                e.Cancel = true;
                dgvPurchaseOrders.Rows[e.RowIndex].ErrorText = err_msg;
            }
        }
        #endregion Private Methods
    }
}
