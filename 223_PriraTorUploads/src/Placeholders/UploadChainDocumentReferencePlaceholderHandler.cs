/*
 * Resolves placeholders of the form S15[upload](reference) to a document reference produced by an
 * earlier upload in a chain, looked up by upload name in a dictionary that can be replaced after
 * construction. GetValue claims only text whose uppercase form starts with "S15[". It parses the
 * bracketed upload name and the optional parenthesised reference name, then reads that reference's
 * InternalValue. A null return means the text is not this handler's or the lookup threw. A null
 * Value means the upload name is unknown, and an empty string means the upload has no matching
 * reference.
 */
using PriraTor.Core.Abstractions.Integrations;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;

namespace PriraTor.Uploads.Placeholders;

public class UploadChainDocumentReferencePlaceholderHandler : IPlaceholderHandler
{
    private readonly ILogger _logger;

    public UploadChainDocumentReferencePlaceholderHandler(IDictionary<string, IIntegrationDocumentReferences> upload_chain_document_references, ILogger logger)
    {
        UploadChainDocumentReferences = upload_chain_document_references;
        _logger = logger;
    }

    public IDictionary<string, IIntegrationDocumentReferences> UploadChainDocumentReferences { get; set; }

    public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
    {
        if (uppercase_placeholder_text.StartsWith("S15["))
        {
            (string upload_name, string reference_name) = ExtractPlaceholderArguments(placeholder_text);

            return GetDocumentReferencePlaceholderValue(upload_name, reference_name);
        }

        return null;
    }

    private static (string upload_name, string reference_name) ExtractPlaceholderArguments(string placeholder_text)
    {
        var upload_name_start_index = placeholder_text.IndexOf('[');

        if (upload_name_start_index < 0)
        {
            throw new PlaceholderSyntaxException();
        }

        // This is the first ']' in the text, so a ']' inside the upload name ends the name early.
        var upload_name_end_index = placeholder_text.IndexOf(']');

        if (upload_name_end_index < 0)
        {
            throw new PlaceholderSyntaxException();
        }

        // For "S15[Scan](Id)", '[' is at 3 and ']' at 8, giving length 4 and upload name "Scan";
        // the remainder "(Id)" then yields reference name "Id".
        var upload_name_length = upload_name_end_index - upload_name_start_index - 1;
        var upload_name = placeholder_text.Substring(upload_name_start_index + 1, upload_name_length);

        var reference_name_str = placeholder_text[(upload_name_end_index + 1)..];

        // Nothing after ']' means no reference name, which selects the Server-typed reference
        // below.
        if (string.IsNullOrEmpty(reference_name_str))
        {
            return (upload_name, null);
        }

        var reference_name_start_index = reference_name_str.IndexOf('(');

        // The remainder must begin with '(' and its first ')' must be its last character, so
        // "x(Id)" or "(Id)x" throws PlaceholderSyntaxException.
        if (reference_name_start_index != 0)
        {
            throw new PlaceholderSyntaxException();
        }

        var reference_name_end_index = reference_name_str.IndexOf(')');

        if (reference_name_end_index != reference_name_str.Length - 1)
        {
            throw new PlaceholderSyntaxException();
        }

        var reference_name_length = reference_name_end_index - reference_name_start_index - 1;
        var reference_name = reference_name_str.Substring(reference_name_start_index + 1, reference_name_length);

        return (upload_name, reference_name);
    }

    private ReplaceResult GetDocumentReferencePlaceholderValue(string upload_name, string reference_name)
    {
        try
        {
            if (UploadChainDocumentReferences.TryGetValue(upload_name, out IIntegrationDocumentReferences document_references))
            {
                // Document references stored as null in the dictionary, or a missing named
                // reference, fall through to an empty string rather than null.
                var document_reference = string.IsNullOrEmpty(reference_name)
                    ? document_references?.ItemByType(IntegrationDocumentReferenceTypes.Server)
                    : document_references?.ItemByName(reference_name);

                return new ReplaceResult
                {
                    Value = document_reference?.InternalValue ?? string.Empty
                };
            }
            else
            {
                _logger.LogWarning($"Could not find document references for chained upload '{upload_name}'");

                return new ReplaceResult
                {
                    Value = null
                };
            }
        }
        catch (Exception ex)
        {
            // Exceptions from the lookup are logged and swallowed, and the method returns null as
            // though the placeholder were unrecognised.
            _logger.LogError("{ex}", ex);
        }

        return null;
    }
}
