/*
 * Lets the user pick an AccountRight company file from a searchable grid. ShowDialog stores the
 * session and context in fields, runs one unfiltered search to fill the first rows, and then gives
 * SearchCompanyFiles to the base dialog as its search callback. Each search asks the session for
 * its company files and filters that list in memory with the sanitised OData text. If a search
 * fails, the error is logged, shown in a message box, and null is returned in place of rows.
 */
using LinqToQuerystring;

using Microsoft.Extensions.Logging;

using MYOB.AccountRight.SDK;
using MYOB.AccountRight.SDK.Contracts;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using PriraTor.Connectors.MyobAccountRight.Library;
using PriraTor.Connectors.MyobAccountRight.Library.Extensions;
using PriraTor.Connectors.MyobAccountRight.OData;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.MyobAccountRight.Forms {
    internal partial class CompanyFileSearch_Form : BaseSearch_Form {
        /// <summary>
        /// Set by ShowDialog before any search runs; SearchCompanyFiles reads both fields on every
        /// call.
        /// </summary>
        private IContext _context;
        private ApiSession _session;

        public CompanyFileSearch_Form() {
            InitializeComponent();
        }

        public DialogResult ShowDialog<DataType>(IContext context, IntPtr owner_handle, ApiSession session,
                 out CompanyFile selection)
                 where DataType : class, new()
        {
            _session = session;
            _context = context;

            // The query text starts unset, so this becomes an empty filter and the dialog opens
            // with every company file.
            IEnumerable<object> initial = SearchCompanyFiles(new ODataQueryBuilder(), false);

            // Later searches from the dialog come back through SearchCompanyFiles with the user's
            // query.
            return base.ShowDialog<CompanyFile>(context, null, owner_handle, "Select Company File", SearchCompanyFiles, false, false, initial, out selection);
        }

        public override string[] DisplayMembers
        {
            get
            {
                // Property names of CompanyFile, in display order.
                return new string[] { "Name", "ProductVersion", "Id", "LibraryPath", "Uri" };
            }
        }
        protected override void ItemAddedToGrid(object item, DataGridViewRow row)
        {
            base.ItemAddedToGrid(item, row);
        }

        private IEnumerable<object> SearchCompanyFiles(ODataQueryBuilder odata_query, bool force_refresh ) {
            try {
                // A null query text becomes an empty string before it is sanitised.
                var filter = ApiClient.SanitiseODataQuery(odata_query.Text ?? string.Empty);
                var company_files = _session.GetCompanyFiles();
                _context.Logger.LogInformation($"Applying OData filter '{filter}' to company files");
                // The filter runs on the list already in memory, not as part of the request to the
                // API.
                return company_files.AsQueryable().LinqToQuerystring(filter);
            } catch (ApiCommunicationException api_error) {
                api_error.Log(_context.Logger, LogLevel.Warning);
                MessageBox.Show(api_error.FormatUserErrorMessage(), "API Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            } catch (Exception error) {
                _context.Logger.LogWarning(error, error.ToString());
                MessageBox.Show(error.Message, "Search Company Files", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }
    }
}
