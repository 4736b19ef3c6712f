/*
 * A folder lookup dialog that can be scoped to a root folder. The base window sends the typed text
 * to OnSearchAsync, which searches folders by Name through the REST client, limited to
 * MaxSearchResults. The stored root folder is passed with each query. Matches appear in Name and
 * Id columns.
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
	internal class FoldersSearchWindow : SearchWindowBase
	{
		/// <summary>
		/// Set once by the constructor, where it defaults to an empty string, and passed unchanged
		/// to every folder search.
		/// </summary>
		private string _rootFolder { get; set; }

		public FoldersSearchWindow(IContext context, IRestClient client, bool auto_search = false, int max_results = 0, string root_folder = "") : base(context, client, auto_search, max_results)
		{
			Title = "PriraTor - iManage Work Folder Lookup";
			_rootFolder = root_folder;
		}

		protected override async Task<IEnumerable<object>> OnSearchAsync(string search_text, CancellationToken cancellation_token)
		{
			var apiResponse = await SearchFoldersAsync(search_text).ConfigureAwait(false);
			return apiResponse.Data;
		}

		protected virtual Task<ApiResponse<IList<Folder>>> SearchFoldersAsync(string search_text)
		{
			var queryparams = new FoldersQueryParams() { Name = search_text, Limit = MaxSearchResults };
			// The root folder is passed alongside the query parameters rather than inside them.
			return Client.SearchFoldersAsync(queryparams, _rootFolder);
		}

		protected override void SetupColumnBindings(ObservableCollection<DataGridColumn> columns)
		{
			// Both columns have star weight 1, so they share the grid width equally.
			columns.Add(new DataGridTextColumn { Header = "Name", Binding = new Binding(nameof(Folder.Name)), Width = new DataGridLength(1, DataGridLengthUnitType.Star), MinWidth = 100 });
			columns.Add(new DataGridTextColumn { Header = "Id", Binding = new Binding(nameof(Folder.Id)), Width = new DataGridLength(1, DataGridLengthUnitType.Star), MinWidth = 60 });
		}
	}
}
