/*
 * Holds a fixed set of placeholder definitions and finds them by id, by placeholder text or by
 * description, ignoring case. The static constructor gathers the definitions that each listed
 * handler publishes into the shared System instance, in the order of the AddRange calls. The
 * instance constructor then indexes them into three dictionaries, where aliases add extra keys for
 * the same definition. Lookups return null rather than throwing when a key is absent.
 */
using PriraTor.Core.Documents.Placeholders;
using PriraTor.Core.Jobs.Placeholders;
using PriraTor.Kfis.Placeholders;
using PriraTor.Placeholders;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Core.Placeholders
{
    public class PlaceholderDefinitions : IPlaceholderDefinitions
    {
        /// <summary>
        /// Built once by the static constructor; a duplicate key among the handlers' definitions
        /// makes that constructor throw, and the type then fails with TypeInitializationException
        /// on first use.
        /// </summary>
        public static PlaceholderDefinitions System { get; }

        static PlaceholderDefinitions()
        {
            var list = new List<PlaceholderDefinition>();

            // ----------------------------------------
            list.AddRange(ApplicationPlaceholderHandler.GetDefinitions());
            list.AddRange(ServerIdentityPlaceholderHandler.GetDefinitions());

            // ----------------------------------------
            list.AddRange(IntegrationDocumentReferencePlaceholderHandler.GetDefinitions());
            list.AddRange(UserSessionPlaceholderHandler.GetDefinitions());
            list.AddRange(JobPlaceholderHandler.GetDefinitions());

            // ----------------------------------------
            list.AddRange(BatchIdentifierPlaceholderHandler.GetDefinitions());
            list.AddRange(BatchPageCountPlaceholderHandler.GetDefinitions());

            // ----------------------------------------
            list.AddRange(DocumentIdentifierPlaceholderHandler.GetDefinitions());
            list.AddRange(DocumentOutputPageCountPlaceholderHandler.GetDefinitions());
            list.AddRange(DocumentRotatedPageCountPlaceholderHandler.GetDefinitions());
            list.AddRange(DocumentPageCountPlaceholderHandler.GetDefinitions());
            list.AddRange(DocumentProcessedDateTimePlaceholderHandler.GetDefinitions());

            list.AddRange(OutputDocumentPlaceholderHandler.GetDefinitions());
            list.AddRange(PageNumberPlaceholderHandler.GetDefinitions());
            list.AddRange(SourceDocumentPlaceholderHandler.GetDefinitions());

            list.AddRange(PromptedIndexBaseNamePlaceholderHandler.GetDefinitions());
            list.AddRange(KfiRecordCountPlaceholderHandler.GetDefinitions());
            list.AddRange(KfiIndexFilesPlaceholderHandler.GetDefinitions());

            // ----------------------------------------
            System = new PlaceholderDefinitions(list);
        }

        /// <summary>
        /// All three dictionaries compare keys ignoring case under the current culture, so S2 and
        /// s2 are the same key.
        /// </summary>
        private readonly Dictionary<string, PlaceholderDefinition> _placeholdersById = new Dictionary<string, PlaceholderDefinition>(StringComparer.CurrentCultureIgnoreCase);
        private readonly Dictionary<string, PlaceholderDefinition> _placeholdersByText = new Dictionary<string, PlaceholderDefinition>(StringComparer.CurrentCultureIgnoreCase);
        private readonly Dictionary<string, PlaceholderDefinition> _placeholdersByDescription = new Dictionary<string, PlaceholderDefinition>(StringComparer.CurrentCultureIgnoreCase);
        private readonly List<PlaceholderDefinition> _placeholders;

        // ----------------------------------------
        public PlaceholderDefinitions(IEnumerable<PlaceholderDefinition> placeholders)
        {
            _placeholders = new List<PlaceholderDefinition>(placeholders);

            _placeholdersById.Clear();
            // Dictionary.Add throws on a repeated key, so an id that equals another definition's
            // id or alias, even differing only in case, stops construction; a null id throws as
            // well.
            _placeholders.ForEach(p =>
            {
                _placeholdersById.Add(p.Id, p);

                p.IdAliases?.ForEach(a =>
                {
                    _placeholdersById.Add(a, p);
                });
            });

            _placeholders.ForEach(p =>
            {
                _placeholdersByText.Add(p.Text, p);

                p.IdAliases?.ForEach(a =>
                {
                    // Aliases are bare ids, so they are wrapped in double angle brackets to form
                    // text keys: the alias S8 becomes <<S8>> and finds the PC definition.
                    _placeholdersByText.Add("<<" + a + ">>", p);
                });
            });

            _placeholders.ForEach(p =>
            {
                // Descriptions and their aliases must also be unique across all definitions, or
                // the same Add exception is raised.
                _placeholdersByDescription.Add(p.Description, p);

                p.DescriptionAliases?.ForEach(a =>
                {
                    _placeholdersByDescription.Add(a, p);
                });
            });
        }

        // ----------------------------------------
        public IEnumerable<PlaceholderDefinition> Items { get { return _placeholders; } }

        // ----------------------------------------
        private static PlaceholderDefinition LookupValueOrDefault(Dictionary<string, PlaceholderDefinition> dictionary, string key)
        {
            // TryGetValue throws ArgumentNullException for a null key, so callers must not pass
            // null; an unknown key gives null.
            if (dictionary.TryGetValue(key, out PlaceholderDefinition value))
            {
                return value;
            }

            return null;
        }

        // ----------------------------------------
        public PlaceholderDefinition ByIdOrDefault(string id)
        {
            return LookupValueOrDefault(_placeholdersById, id);
        }

        // ----------------------------------------
        public PlaceholderDefinition ByTextOrDefault(string text)
        {
            return LookupValueOrDefault(_placeholdersByText, text);
        }

        // ----------------------------------------
        public PlaceholderDefinition ByDescriptionOrDefault(string description)
        {
            return LookupValueOrDefault(_placeholdersByDescription, description);
        }

        // ----------------------------------------
        public PlaceholderDefinition ByAnyOrDefault(string name)
        {
            // Tries the id, including id aliases, first and then the description; text keys such
            // as <<S8>> are not consulted.
            return ByIdOrDefault(name) ?? ByDescriptionOrDefault(name);
        }

        // ----------------------------------------
        public IEnumerable<string> IDs { get { return _placeholders.Select(p => p.Id); } }
        /// <summary>
        /// Like IDs, yields one entry per definition and leaves out aliases.
        /// </summary>
        public IEnumerable<string> Descriptions { get { return _placeholders.Select(p => p.Description); } }
    }
}
