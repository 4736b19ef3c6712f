using System.Collections.Generic;

namespace PriraTor.WebApps.Connectors.Sdk.Actions.Browse
{
    /// <summary>The nodes a browse answers with (the AlraVia Content Server connector's browse, 241).</summary>
    public class BrowseNodeList : List<IBrowseNode>
    {
    }
}
