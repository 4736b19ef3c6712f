/*
 * A document lookup dialog. The base window sends the typed text to OnSearchAsync, which searches
 * documents by Name through the REST client, limited to MaxSearchResults. Matches appear in Name
 * and Id columns.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.Models;
using PriraTor.iManageWork.RestApi.QueryParams;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Data;

namespace PriraTor.Connectors.iManageWork.UI
{
	internal class DocumentsSearchWindow : SearchWindowBase
	{
		public DocumentsSearchWindow(IContext context, IRestClient client, bool auto_search = false, int max_results = 0) : base(context, client, auto_search, max_results)
		{
			Title = "PriraTor - iManage Work Document Lookup";
		}

		protected override async Task<IEnumerable<object>> OnSearchAsync(string search_text, CancellationToken cancellation_token)
		{
			var apiResponse = await SearchDocumentsAsync(search_text).ConfigureAwait(false);
			return apiResponse.Data;
		}

		/// <summary>
		/// Virtual and returns the client's task directly without awaiting, so a subclass can
		/// substitute another search.
		/// </summary>
		protected virtual Task<ApiResponse<IList<Document>>> SearchDocumentsAsync(string search_text)
		{
			var queryparams = new DocumentsQueryParams() { Name = search_text, Limit = MaxSearchResults };
			return Client.SearchDocumentsAsync(queryparams);
		}

		protected override void SetupColumnBindings(ObservableCollection<DataGridColumn> columns)
		{
			// Bindings use nameof, so renaming a Document property updates the binding path too.
			// The two columns share the width equally.
			columns.Add(new DataGridTextColumn { Header = "Name", Binding = new Binding(nameof(Document.Name)), Width = new DataGridLength(1, DataGridLengthUnitType.Star), MinWidth = 100 });
			columns.Add(new DataGridTextColumn { Header = "Id", Binding = new Binding(nameof(Document.Id)), Width = new DataGridLength(1, DataGridLengthUnitType.Star), MinWidth = 60 });
		}
	}
}
