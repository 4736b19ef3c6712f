/*
 * Resolves placeholders from a set of integration document references: the previous profiled
 * record id, the document id and the document URI. Fixed names are looked up by reference type.
 * The S15(...) forms take a reference name from inside the parentheses and look it up by name in
 * ReplaceDocumentReferencePlaceholder. The references are a public settable property, so a caller
 * can attach or swap them after construction and later lookups use the new set.
 */
using PriraTor.Core.Abstractions.Integrations;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;

namespace PriraTor.Core.Placeholders
{
    public class IntegrationDocumentReferencePlaceholderHandler : IPlaceholderHandler
    {
        /// <summary>
        /// May be null: exact-name lookups then give a ReplaceResult with a null Value, while named
        /// lookups return null.
        /// </summary>
        public IIntegrationDocumentReferences DocumentReferences { get; set; }
        private readonly ILogger _logger;

        // ----------------------------------------
        public IntegrationDocumentReferencePlaceholderHandler(IIntegrationDocumentReferences document_references, ILogger logger)
        {
            DocumentReferences = document_references;
            _logger = logger;
        }

        // ----------------------------------------
        public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
        {
            // S15, (PREVIOUS PROFILED RECORD ID) and DOCID all read the ID-type reference and so
            // give the same value; DOCURI reads the URI-type one.
            switch (uppercase_placeholder_text)
            {
                // ----------------------------------------
                case "S15":
                case "(PREVIOUS PROFILED RECORD ID)":
                    // Both ?. steps turn a missing references object or a missing item into a null
                    // Value instead of an exception.
                    return new ReplaceResult() { Value = DocumentReferences?.ItemByType(IntegrationDocumentReferenceTypes.ID)?.InternalValue };

                // ----------------------------------------
                case "DOCID":
                    return new ReplaceResult() { Value = DocumentReferences?.ItemByType(IntegrationDocumentReferenceTypes.ID)?.InternalValue };


                case "DOCURI":
                    return new ReplaceResult() { Value = DocumentReferences?.ItemByType(IntegrationDocumentReferenceTypes.URI)?.InternalValue };
            }

            // ----------------------------------------
            if (uppercase_placeholder_text.StartsWith("S15("))
            {
                // The original text, not the uppercased copy, is passed on, so the reference name
                // keeps the case it was written in.
                return ReplaceDocumentReferencePlaceholder(DocumentReferences, placeholder_text, "S15(", ")");
            }

            // ----------------------------------------
            if (uppercase_placeholder_text.StartsWith("(PREVIOUS PROFILED RECORD ID)("))
            {
                return ReplaceDocumentReferencePlaceholder(DocumentReferences, placeholder_text, "(PREVIOUS PROFILED RECORD ID)(", ")");
            }

            return null;
        }

        // ----------------------------------------
        private ReplaceResult ReplaceDocumentReferencePlaceholder(IIntegrationDocumentReferences document_references, string formatted_placeholder, string placeholder_prefix, string placeholder_suffix)
        {
            // Returns null when the references are absent, the name is not found or anything
            // throws, so the placeholder counts as not handled here; exceptions are logged first.
            try
            {
                if (document_references != null)
                {
                    var name = PlaceholderFormatter.ExtractFormat(formatted_placeholder, placeholder_prefix, placeholder_suffix);

                    var document_reference = document_references.ItemByName(name);
                    if (document_reference != null)
                    {
                        return new ReplaceResult() { Value = document_reference.InternalValue };
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            return null;
        }

        // ----------------------------------------
        public static IEnumerable<PlaceholderDefinition> GetDefinitions()
        {
            // Publishes only S15; DOCID and DOCURI have no definition here.
            return new[]
            {
                new PlaceholderDefinition("S15", "Previous Profiled Record ID", scopes: PlaceholderScopes.All),
            };
        }
    }
}
