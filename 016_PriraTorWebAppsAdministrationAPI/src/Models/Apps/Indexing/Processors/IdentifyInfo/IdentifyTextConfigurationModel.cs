/*
 * Text-search detection holding a list of search rules, which starts as an empty list.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors.IdentifyInfo;

public class IdentifyTextConfigurationModel : IdentifyInfoConfigurationModel
{
    public List<IdentifyTextSearchModel> SearchConfigurations { get; set; } = new();
}
