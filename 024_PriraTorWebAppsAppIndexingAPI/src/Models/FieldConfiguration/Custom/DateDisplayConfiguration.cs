/*
 * Display settings for a date field: a single metadata definition named after the field, its
 * read-only flag, and a date pattern.
 */
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.API.Contracts.Metadata.Definitions;
using System.Threading;

namespace PriraTor.WebApps.App.Indexing.API.Models.FieldConfiguration.Custom;

public class DateDisplayConfiguration : CustomFieldDisplayConfigurationBase
{
    internal DateDisplayConfiguration(CustomField customField)
    {
        Metadata = new SingleMetadataDefinition {Id = customField.FieldName};

        ReadOnly = customField.ReadOnly;
        // Read from the current thread's culture at construction time, so en-US "M/d/yyyy" becomes
        // "m/d/yyyy".
        DateFormatting = Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern.ToLower();
    }

    public string DateFormatting { get; set; }
}
