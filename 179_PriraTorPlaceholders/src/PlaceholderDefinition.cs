namespace PriraTor.Placeholders
{
    using System;
    using System.Collections.Generic;

    public class PlaceholderDefinition
    {
        public PlaceholderDefinition(string id, string description, PlaceholderScopes scope, List<string> id_aliases = null,
            List<string> description_aliases = null)
        {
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
