/*
 * Writes an XML redaction log to a stream. The RedactionLog root holds the output time, the user
 * and machine names, the total redaction count, and a list of source file locations. For each page
 * it holds the page number, its redaction count, and each redaction's type, back style, bounds,
 * stamp text and redacted text. Any exception is logged and not rethrown, so the caller gets no
 * error signal.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PriraTor.Configuration.Models;
using PriraTor.Core.Documents;
using PriraTor.Xml;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Jobs;

internal class XmlRedactionLogWriter(ILogger logger)
{
    public void Write(Stream stream, IEnumerable<SourceFile> source_files, IEnumerable<PageRedactionInfo> pages)
    {
        try
        {
            var result = new SimpleXmlDocument(logger);
            var root = result.CreateDefaultDocumentNode("RedactionLog");
            
            // Local time is written with quoted literal separators, so the output does not depend
            // on the current culture's date and time separators.
            root.AppendChildNodeWithText("OutputTime", DateTime.Now.ToString("yyyy'-'MM'-'dd HH':'mm':'ss"));
            root.AppendChildNodeWithText("UserName", System.Environment.UserName);
            root.AppendChildNodeWithText("MachineName", System.Environment.MachineName);

            // The total is counted across all pages. pages is enumerated again below, so it must
            // be an enumerable that can be read more than once.
            var total_annotation_count = pages.SelectMany(page => page.Annotations).Count();
            root.AppendChildNodeWithText("TotalRedactionCount", total_annotation_count.ToString());

            var file_node = root.AppendChildNode("SourceFiles");

            foreach (var source_file in source_files)
            {
                // Source files without details are left out of the list.
                if (source_file.SourceDetails != null)
                {
                    var source_node = file_node.AppendChildNode("SourceFile");
                    source_node.AppendChildNodeWithText("Location", source_file.SourceDetails.SourceLocation);
                }
            }
                    
            var page_node = root.AppendChildNode("Pages");

            foreach (var page in pages)
            {
                var page_result_node = page_node.AppendChildNode("Page");

                page_result_node.AppendChildNodeWithText("PageNumber", page.PageNumber.ToString());
                page_result_node.AppendChildNodeWithText("RedactionCount", page.Annotations.Count.ToString());
                    
                var redactions_node = page_result_node.AppendChildNode("Redactions");

                foreach (var annot_info in page.Annotations)
                {
                    var annot_node = redactions_node.AppendChildNode("Redaction");

                    annot_node.AppendChildNodeWithText("RedactionType", annot_info.Type);
                    annot_node.AppendChildNodeWithText("BackStyle", GetBackStyleName(annot_info.BackStyle));
                    // For example, an area with left 10, top 20, right 110 and bottom 70 is
                    // written as "L=10;T=20;R=110;B=70".
                    annot_node.AppendChildNodeWithText("Location", $"L={annot_info.Area.Left};T={annot_info.Area.Top};R={annot_info.Area.Right};B={annot_info.Area.Bottom}");
                    annot_node.AppendChildNodeWithText("StampText", annot_info.ReasonCode);
                    annot_node.AppendChildNodeWithText("RedactedText", annot_info.RedactedText);
                }
            }

            // Disposing this StreamWriter also disposes the caller's stream. Encoding.UTF8 writes
            // a byte order mark first.
            using var stream_writer = new StreamWriter(stream, Encoding.UTF8);
            result.Save(stream_writer, true);
        }
        catch (Exception exc)
        {
            logger.LogError("{ex}", exc);
        }
    }

    /// <summary>
    /// Any back style value not listed here is written as an empty string.
    /// </summary>
    private static string GetBackStyleName(AnnotationBackStyles back_style)
    {
        return back_style switch
        {
            AnnotationBackStyles.Transparent => "Transparent",
            AnnotationBackStyles.Translucent => "Translucent",
            AnnotationBackStyles.Opaque => "Opaque",
            _ => ""
        };
    }
}
