/*
 * Groups an ActionResult with two string arrays, Documents and Indexes.
 */
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.Common;

public class ImportItems
{
    public ActionResult Result { get; set; }

    public string[] Documents { get; set; }
    public string[] Indexes { get; set; }
}
