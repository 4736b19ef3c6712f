/*
 * Lists a view's searchable fields and runs query strings against views, wrapping each result in
 * EcmClientResult.
 */
using System.Collections.Generic;
using PriraTor.Connectors.VelviNix.Ecm.Library.Models;

namespace PriraTor.Connectors.VelviNix.Ecm.Library.CMIS;

interface IViewProvider
{
    EcmClientResult<IEnumerable<ViewFieldInfo>> GetSearchableFields(string index_name);
    EcmClientResult<IList<IndexInfo>> SearchView(string query_string);
}
