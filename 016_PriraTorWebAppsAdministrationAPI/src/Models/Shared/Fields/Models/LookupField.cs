/*
 * Settings for a lookup field. It refers to a data source and a data query by nullable ids and has
 * a display type. It also carries options for auto-complete, refresh, required results, inline
 * layout, modal size, prefix and suffix symbols, a delimiter and system lookups.
 */
using System;
using System.ComponentModel;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;

public class LookupField : Field
{
    public new const string TypeId = "lookup";

    /// <summary>
    /// The [DefaultValue] here, and on AutoRefresh, Provider and ModalSize below, does not
    /// initialize the property. A new LookupField has AutoRefresh false and Provider and ModalSize
    /// null. The attribute values only apply where the serializer is set to honour them, such as
    /// through Newtonsoft.Json's DefaultValueHandling.
    /// </summary>
    [DefaultValue(LookupFieldDisplayType.TextBox)]
    public LookupFieldDisplayType Display { get; set; }

    [DefaultValue(true)]
    public bool AutoRefresh { get; set; }
    public bool ExcludeExistingValueOnRefresh { get; set; }

    public bool DisplayInline { get; set; }
    public int InlineColumns { get; set; }

    public string CustomCss { get; set; }

    [DefaultValue("System.Data.Odbc")]
    public string Provider { get; set; }

    public bool AutoComplete { get; set; }
    public bool RequireResults { get; set; }
    public string NoResultsValues { get; set; }

    public string Default { get; set; }
    public string SelectedColumns { get; set; }

    public bool AllowValueEdit { get; set; }

    /// <summary>
    /// Both ids are nullable, so a source or query that has not been configured is null.
    /// </summary>
    public Guid? DataSourceId { get; set; }
    public Guid? DataQueryId { get; set; }

    [DefaultValue("lg")]
    public string ModalSize { get; set; }

    public string PrefixSymbol { get; set; }
    public string SuffixSymbol { get; set; }
    public string SearchingPrompt { get; set; }
    public string Delimiter { get; set; }
    public bool ClearSearchOnSelect { get; set; }

    public string SystemLookupType { get; set; }
    public string SystemLookupValue { get; set; }
    public bool AllFieldsRelated { get; set; }
    public bool EvaluateResultPlaceholders { get; set; }
}
