namespace PriraTor.Placeholders
{
    using System;
    using System.Collections.Generic;

    public class PlaceholderDefinition
    {
        public PlaceholderDefinition(string id, string description, PlaceholderScopes scopes, List<string> idAliases = null,
            List<string> descriptionAliases = null)
        {
            // Parameter names as Core's callers name them (added for the build).
            var scope = scopes;
            var id_aliases = idAliases;
            var description_aliases = descriptionAliases;
            // Id and description are required; the alias lists may be null and are stored as
            // given, without copying.
            Id = id ?? throw new ArgumentNullException(nameof(id));
            Description = description ?? throw new ArgumentNullException(nameof(description));
            // Text is built from the id, so "DATE" gives "<<DATE>>".
            Text = "<<" + id + ">>";
            Scope = scope;
            IdAliases = id_aliases;
            DescriptionAliases = description_aliases;
        }

        /// <summary>
        /// A definition without a scope is available in every scope.
        /// </summary>
        public PlaceholderDefinition(string id, string description)
            : this(id, description, PlaceholderScopes.All)
        {
        }

        // The other forms Core's placeholder handlers use (added for the build): a name with its display
        // name, scope, menu category and aliases; and the job handler's scopes with alias arrays.
        // (category_path is typed object so that positional calls passing null for both lists keep
        // choosing the first constructor; callers pass a string or null.)
        public PlaceholderDefinition(string name, string display_name, PlaceholderScopes scope, object category_path, List<string> aliases)
            : this(name, display_name, scope, aliases)
        {
            CategoryPath = category_path as string;
        }

        public PlaceholderDefinition(string id, string description, PlaceholderScopes operates_in, IEnumerable<string> id_aliases, IEnumerable<string> description_aliases)
            : this(id, description, operates_in, id_aliases == null ? null : new List<string>(id_aliases), description_aliases == null ? null : new List<string>(description_aliases))
        {
        }

        public string CategoryPath { get; }

        public string Id { get; }
        public string Text { get; }
        public string Description { get; }

        /// <summary>
        /// Scopes for placeholders
        /// </summary>
        public PlaceholderScopes Scope { get; }

        public List<string> IdAliases { get; }
        public List<string> DescriptionAliases { get; }
    }
}
