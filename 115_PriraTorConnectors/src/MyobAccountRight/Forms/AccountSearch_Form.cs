/*
 * Lists MYOB AccountRight general ledger accounts in the shared search grid, showing each
 * account's level by indenting its display ID and bolding header accounts, which cannot be
 * selected.
 */
using PriraTor.Connectors.MyobAccountRight.Requests;
using MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger;
using System.Windows.Forms;

namespace PriraTor.Connectors.MyobAccountRight.Forms
{
    internal partial class AccountSearch_Form : BaseSearch_Form
    {
        private const string NAME_FIELD = "Name";
        private const string DISPLAY_ID_FIELD = "DisplayID";
        private const string TAX_CODE_FIELD = "TaxCode.Code";
        private const string DESCRIPTION_FIELD = "Description";
        public AccountSearch_Form()
        {
            InitializeComponent();
        }

        public override string[] DisplayMembers => new string[]
        {
            DISPLAY_ID_FIELD,
            NAME_FIELD,
            TAX_CODE_FIELD,
            DESCRIPTION_FIELD
        };

        protected override void ItemAddedToGrid(object item, DataGridViewRow row)
        {
            var account = item as Account;
            if (account.Level > 1)
            {
                // Each level past the first adds four spaces, so a level 3 account gets 8 spaces,
                // while level 1 IDs stay unpadded.
                string indent = new string(' ', (account.Level - 1) * 4);

                row.Cells[DISPLAY_ID_FIELD].Value = indent + account.DisplayID;
            }

            if (account.IsHeader)
            {
                foreach (DataGridViewCell c in row.Cells)
                {
                    // The bold font is built from the row's inherited font, so it keeps the grid's
                    // face and size.
                    c.Style.Font = new System.Drawing.Font(row.InheritedStyle.Font, System.Drawing.FontStyle.Bold);
                }
            }
        }

        protected override bool CanSelectItem(object item)
        {
            // A null item or a header account returns false.
            return item != null && !(item as Account).IsHeader;
        }
    }
}
