/*
 * A fluent builder in which each Condition call creates a suggestion builder, fills it through the
 * callback and keeps it, and Build turns the kept builders into a ManagerSuggester.
 */
namespace PriraTor.WebApps.Common.Application.ProcessManagers;

public class ManagerSuggesterBuilder<TManager> where TManager : class, IManager
{
    private readonly List<ManagerSuggestionBuilder<TManager>> _suggestions = new List<ManagerSuggestionBuilder<TManager>>();


    public ManagerSuggesterBuilder<TManager> Condition(Func<TManager, bool> condition, Action<ManagerSuggestionBuilder<TManager>> suggestion)
    {
        var b = new ManagerSuggestionBuilder<TManager>(condition);
        suggestion(b);
        _suggestions.Add(b);

        return this;

    }

    public ManagerSuggester<TManager> Build()
    {

        // Select is deferred, so every Suggestions call runs Build on the builders again, and
        // conditions added after Build still take part.
        return new ManagerSuggester<TManager>(_suggestions.Select(s => s.Build()));
    }


}
