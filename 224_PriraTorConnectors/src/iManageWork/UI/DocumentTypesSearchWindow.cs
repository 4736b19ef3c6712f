/*
 * A document type lookup dialog. The base window passes the typed text to OnSearchAsync, which
 * queries the REST client for document types whose description matches, limited to
 * MaxSearchResults. The results appear in Description and Id columns.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.Models;
using PriraTor.iManageWork.RestApi.QueryParams;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Data;

namespace PriraTor.Connectors.iManageWork.UI
{
	internal class DocumentTypesSearchWindow : SearchWindowBase
	{
		// The form the upload action calls (autoSearch:).
		public DocumentTypesSearchWindow(IContext context, IRestClient client, bool autoSearch) : this(context, client, auto_search: autoSearch)
		{
		}

		/// <summary>
		/// max_results is passed straight to the base class, which exposes it as MaxSearchResults;
		/// the query below uses it as the Limit.
		/// </summary>
		public DocumentTypesSearchWindow(IContext context, IRestClient client, bool auto_search = false, int max_results = 0) : base(context, client, auto_search, max_results)
		{
			Title = "PriraTor - iManage Work Document Types";
		}

		protected override async Task<IEnumerable<object>> OnSearchAsync(string search_text, CancellationToken cancellation_token)
		{
			var apiResponse = await SearchDocumentTypesAsync(search_text).ConfigureAwait(false);
			// The IReadOnlyList of DocumentType is returned as IEnumerable of object through
			// interface covariance, since DocumentType is a reference type.
			return apiResponse.Data;
		}

		/// <summary>
		/// Virtual, so a subclass can replace the REST call.
		/// </summary>
		protected virtual async Task<ApiResponse<IReadOnlyList<DocumentType>>> SearchDocumentTypesAsync(string description)
		{
			var documentTypesQueryParams = new DocumentTypesQueryParams() { Description = description, Limit = MaxSearchResults };
			return await Client.GetDocumentTypesAsync(documentTypesQueryParams);
		}

		protected override void SetupColumnBindings(ObservableCollection<DataGridColumn> columns)
		{
			// Both columns have star weight 1, so they split the grid width equally, and MinWidth
			// stops either from shrinking below readable size.
			columns.Add(new DataGridTextColumn { Header = "Description", Binding = new Binding(nameof(DocumentType.Description)), Width = new DataGridLength(1, DataGridLengthUnitType.Star), MinWidth = 100 });
			columns.Add(new DataGridTextColumn { Header = "Id", Binding = new Binding(nameof(DocumentType.Id)), Width = new DataGridLength(1, DataGridLengthUnitType.Star), MinWidth = 60 });
		}
	}
}
