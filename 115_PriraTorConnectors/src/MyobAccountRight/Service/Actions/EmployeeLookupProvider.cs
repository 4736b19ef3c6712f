/*
 * Supplies Employee contact records to the shared lookup flow in LookupProviderBase, which builds
 * the query and formats each result.
 */
using MYOB.AccountRight.SDK.Contracts.Version2.Contact;

namespace PriraTor.Connectors.MyobAccountRight.Service.Actions
{
    internal class EmployeeLookupProvider : LookupProviderBase<Employee>
    {
        public EmployeeLookupProvider(Connector connector) : base(connector)
        {
        }

        /// <summary>
        /// Forwards the prepared OData text and the paging flag unchanged to the client's employee
        /// call.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<Employee> LookupItems(Library.ApiClient connection, OData.ODataQueryBuilder odata_builder, bool fetch_all_pages)
        {
            return connection.GetEmployees(odata_builder.Text, fetch_all_pages: fetch_all_pages);
        }
    }
}
