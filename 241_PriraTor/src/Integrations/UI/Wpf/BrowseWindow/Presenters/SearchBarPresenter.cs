/*
 * Holds the search bar state. SearchCommand copies the typed term into the Search object and
 * publishes it. Context events add or replace entries in Search.SearchContexts, keyed by each
 * context's Context value. A scope event stores the new scope and rebuilds the hint text from its
 * collective description.
 */
using PriraTor.Integrations.UI.BrowseWindow;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using PriraTor.Integrations.UI.Wpf.BrowseWindow.ViewModels;
using PriraTor.UI.Wpf.Framework;
using System;

namespace PriraTor.Integrations.UI.Wpf.BrowseWindow.Presenters
{
	internal class SearchBarPresenter : Presenter
	{
		public SearchBarViewModel VM { get; }

		public SearchBarPresenter(PresenterEvents event_manager) : base(event_manager)
		{
			VM = new SearchBarViewModel
			{
				SearchCommand = new DelegateCommand(SearchCommand)
			};

			PresenterEvents.SearchBarAddContext.Subscribe(SearchBarAddContextHandler);
			PresenterEvents.SearchBarOverwriteContexts.Subscribe(SearchBarOverwriteContextsHandler);
			PresenterEvents.SearchBarSetScope.Subscribe(SearchBarSetScopeHandler);
		}

		public void SearchCommand()
		{
			VM.Search.SearchTerm = VM.SearchTerm;
			PresenterEvents.SearchBarSearchRequest.PublishAsync(VM.Search);
		}

		public void SearchBarAddContextHandler(ISearchContext new_parameter)
		{
			var key = new_parameter.Context;
			// The indexer assignment replaces any entry with the same key, so adding the same
			// context twice keeps only the later one.
			VM.Search.SearchContexts[key] = new_parameter;
		}

		public void SearchBarOverwriteContextsHandler(ISearchContext new_parameter)
		{
			// Clears the contexts first. A null parameter, or one with a null Context, leaves no
			// contexts at all.
			VM.Search.SearchContexts.Clear();
			if (new_parameter?.Context is not null)
			{
				var key = new_parameter.Context;
				VM.Search.SearchContexts[key] = new_parameter;
			}
		}

		public void SearchBarSetScopeHandler(IBrowseObjectDefinitions new_scope)
		{
			VM.Search.Scope = new_scope;

			var name = new_scope.GetCollectiveDescription();
			// The hint is built from the scope's collective description: a description D gives
			// "Search for a D".
			VM.SearchHint = $"Search for a {name}";
		}
	}
}
