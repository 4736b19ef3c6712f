/*
 * Sends a document's pages to a named printer through PrintUtil, using the application name as the
 * job name. Exceptions are logged and reported as false.
 */
using System;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Printing;

namespace PriraTor.Core.Routing.Output;
using System.Collections.Generic;
using Core.Documents;
using Microsoft.Extensions.Logging;
using System.Linq;

public class PrinterOutput
{
    private readonly ILogger _logger;

    public PrinterOutput(ILogger logger)
    {
        _logger = logger;
    }

    public bool PrintDocument(IReadOnlyList<DocumentPage> pages, string printer_name, IItemProgressFactory item_progress_factory)
    {
        try
        {
            // The using declaration disposes PrintUtil when the try block ends, including when
            // printing throws.
            using var print_util = new PrintUtil(_logger);

            var document_name = $"{ApplicationInstance.ApplicationInfo.ApplicationName} - Document";
            // Each page is printed from its source file path and its page number within that file.
            var print_pages = pages.Select(p => new PrintSourcePage {PageNumber = p.PageReference.PageNumber, Path = p.PageReference.Path}).ToArray();
            return print_util.PrintDocument(print_pages, printer_name, document_name, item_progress_factory);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return false;
        }
    }

}
