/*
 * Form that holds one Distributions model with the session, vendor code and net total passed in,
 * and opens the purchase-order distribution dialog on that model's PurchaseOrders list.
 * Distributions is exposed with a setter, so the model object can be read or replaced from
 * outside.
 */
using ValsaRo.Library;
using ValsaRo.Library.Models;
using System;
using System.Windows.Forms;

namespace ValsaRo.Forms.Distributions
{
    public partial class DistributionsForm : Form
    {
        #region Private Fields

        private Library.Models.Distributions _distributions;
        private string _vendorCode;
        private BcSession _session;
        private decimal _netTotal;
        #endregion Private Fields

        #region Public Properties

        public Library.Models.Distributions Distributions { get => _distributions; set => _distributions = value; }
        public string VendorCode { get => _vendorCode; }

        #endregion Public Properties

        #region Public Constructors

        public DistributionsForm(BcSession session, decimal net_total, string vendor_code, Library.Models.Distributions distributions = null)
        {
            InitializeComponent();
            _session = session;
            _vendorCode = vendor_code;
            _netTotal = net_total;
            // When no model is passed, an empty Distributions is created, so _distributions is
            // never null after construction.
            if(distributions != null)
            {
                _distributions = distributions;
            }
            else
            {
                _distributions = new Library.Models.Distributions();
            }            
        }
        #endregion Public Constructors

        #region Private Methods

        private void btnPurchOrders_Click(object sender, EventArgs e)
        {
            // The list is handed over by reference, and the dialog binds its grid to it, so rows
            // edited there are written straight into _distributions.PurchaseOrders. The using
            // block disposes the dialog once ShowDialog returns.
            using (PurchaseOrderDistributionForm purchase_order_distribution_form = new PurchaseOrderDistributionForm(_session,_distributions.PurchaseOrders,_vendorCode))
            {
                purchase_order_distribution_form.ShowDialog();
            }
        }
        private void btnExpenses_Click(object sender, EventArgs e)
        {

        }
        private void btnJobs_Click(object sender, EventArgs e)
        {

        }

        #endregion Private Methods
    }
}
