using System;

namespace PriraTor.Kfis.Relationships
{
    /// <summary>
    /// Flags recording every way a field is referenced, so one value can hold several, e.g.
    /// Validation | Visibility = 192. None (0) means the field is not referenced.
    /// </summary>
    [Flags]
    public enum FieldReferenceSources
    { 
        None                                            = 0,
        Automation                                      = 1 << 0, //  Configured to be included in automation processing
        CustomExtract                                   = 1 << 1, //  Configured to be included in custom extract(s)
        OdbcLookup                                      = 1 << 2, //  Configured to be included in an ODBC lookup in Data Sources
        PluginBrowse                                    = 1 << 3, //  Configured as an ODBC lookup parameter for a field configured to have a plugin data source
        PreviousValue                                   = 1 << 4, //  Configured as a reusable value (to be reused by a specified field)
        TooltipMessage                                  = 1 << 5, //  The field value is included in the field's tooltip
        Validation                                      = 1 << 6, //  Configured to be included in validation(s)
        Visibility                                      = 1 << 7, //  Configured to be included in visibility rule(s)
        AlternativeIntegrationConnectionProfileReference = 1 << 8, //  Configured to be used as an alternative connection profile reference when using integration
        // Names Core (110) uses; new members.
        FieldReferencedByAfterFetchExpression = 512,
        FieldReferencedByAutoBrowseCriteria = 1024,
        FieldReferencedByCasting = 2048,
        FieldReferencedByOdbcCriteria = 4096,
        FieldReferencedByTooltipMessage = 8192,
        FieldReferencedByValidationExpression = 16384,
        FieldReferencedByVisibilityExpression = 32768,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        FieldValue = 65536,
    }
}
