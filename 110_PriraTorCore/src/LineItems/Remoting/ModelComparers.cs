/*
 * Decides whether two line item grid configurations are equal, comparing input and output grid
 * documents property by property. Each nested comparer derives from ModelComparer, lists its
 * properties with IncludeProperty in its constructor and is built once and cached by its static
 * Default method. Nested objects and lists are handed to other cached comparers, so a document
 * comparison descends into columns, page stats, data sources, plugin settings and references.
 * Strings, lists and dictionaries are compared by helpers that treat null and empty as equal.
 */
using System;
using System.Collections.Generic;
using PriraTor.Collections;
using PriraTor.Configuration.Comparers;
using PriraTor.Configuration.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.LineItems.Remoting;

/// <summary>
/// Contains comparison methods for the line item grid configuration models.
/// </summary>
internal static class ModelComparers
{
    /// <summary>
    /// Ordinal, case-sensitive comparison after mapping null to empty, so null vs "" is true and
    /// "a" vs "A" is false.
    /// </summary>
    private static bool StringsAreEqualTreatingNullAsEmpty(string x, string y) => string.Equals(x ?? string.Empty, y ?? string.Empty);
    /// <summary>
    /// Uses EqualityComparer&lt;T&gt;.Default for elements, so value types such as decimal and int
    /// compare by value.
    /// </summary>
    private static bool ListsAreEqualTreatingNullAsEmpty<T>(IList<T> x, IList<T> y) => ListsAreEqualTreatingNullAsEmpty(x, y, EqualityComparer<T>.Default.Equals);

    /// <summary>
    /// Order-sensitive comparison that walks both lists by index and uses value_comparer for each
    /// pair; [1, 2] vs [2, 1] is false.
    /// </summary>
    private static bool ListsAreEqualTreatingNullAsEmpty<T>(IList<T> x, IList<T> y, Func<T, T, bool> value_comparer)
    {
        // A null list counts as length 0, so null vs an empty list is equal and neither is
        // indexed.
        var length1 = x?.Count ?? 0;
        var length2 = y?.Count ?? 0;

        // Equal lengths are checked first, so the loop below never indexes past the end of y.
        if (length1 != length2) return false;

        for (var i = 0; i < length1; ++i)
        {
            if (!value_comparer(x[i], y[i])) return false;
        }

        return true;
    }

    /// <summary>
    /// Order-independent comparison that matches values by key; a null dictionary equals an empty
    /// one.
    /// </summary>
    private static bool DictionariesAreEqualTreatingNullAsEmpty<TKey, TValue>(IDictionary<TKey, TValue> x, IDictionary<TKey, TValue> y, Func<TValue, TValue, bool> value_comparer)
    {
        var length = x?.Count ?? 0;
        var length2 = y?.Count ?? 0;

        if (length != length2) return false;

        // Returning here on two empty or null dictionaries keeps x.Keys from being read on a null
        // x; with a nonzero count, both x and y are non-null.
        if (length == 0) return true;

        // Counts are already equal, so if every key of x is found in y with an equal value, y
        // holds no extra keys. For example, {a: "1"} vs {a: null} fails only if "1" differs from
        // the null value, which becomes empty.
        foreach (var key in x.Keys)
        {
            // ContainsKey is checked before y[key] so that a missing key returns false instead of
            // throwing from the indexer.
            if (!y.ContainsKey(key) || !value_comparer(x[key], y[key])) return false;
        }

        return true;
    }

    /// <summary>
    /// String lists are compared element by element with null and empty strings treated as equal,
    /// so [null] equals [""] but not [].
    /// </summary>
    private static bool StringListsAreEqualTreatingNullAsEmpty(IList<string> x, IList<string> y) => ListsAreEqualTreatingNullAsEmpty(x, y, StringsAreEqualTreatingNullAsEmpty);

    /// <summary>
    /// ConnectorSettings is passed where IDictionary&lt;string, string&gt; is expected, so its
    /// entries are compared by key with null and empty values treated as equal.
    /// </summary>
    private static bool ConnectorSettingsAreEqualTreatingNullAsEmpty(ConnectorSettings x, ConnectorSettings y) => DictionariesAreEqualTreatingNullAsEmpty<string, string>(x, y, StringsAreEqualTreatingNullAsEmpty);

    /// <summary>
    /// These helpers forward to the cached comparer for each model type, passing the logger only
    /// for use on the first construction.
    /// </summary>
    private static bool ConnectionProfileReferencesAreEqual(ConnectionProfileReference x, ConnectionProfileReference y, ILogger logger) => ConnectionProfileReferenceComparer.Default(logger).AreEqual(x, y);

    private static bool DataSourceConnectionSettingsAreEqual(DataSourceConnectionSettings x, DataSourceConnectionSettings y, ILogger logger) => DataSourceConnectionSettingsComparer.Default(logger).AreEqual(x, y);

    private static bool GridPageStatsAreEqual(GridPageStats x, GridPageStats y, ILogger logger) => GridPageStatsComparer.Default(logger).AreEqual(x, y);

    private static bool GridInputColumnsAreEqual(GridInputColumnConfiguration x, GridInputColumnConfiguration y, ILogger logger) => GridInputColumnComparer.Default(logger).AreEqual(x, y);

    private static bool GridOutputColumnsAreEqual(GridOutputColumnConfiguration x, GridOutputColumnConfiguration y, ILogger logger) => GridOutputColumnComparer.Default(logger).AreEqual(x, y);

    private static bool PluginSettingsAreEqual(PluginSettings x, PluginSettings y, ILogger logger) => PluginSettingsComparer.Default(logger).AreEqual(x, y);

    private static bool DbSearchColumnsAreEqual(DbSearchColumnConfiguration x, DbSearchColumnConfiguration y, ILogger logger) => DbSearchColumnComparer.Default(logger).AreEqual(x, y);

    private static bool DbSearchesAreEqual(DbSearchConfiguration x, DbSearchConfiguration y, ILogger logger) => DbSearchComparer.Default(logger).AreEqual(x, y);

    /// <summary>
    /// One of the two public entry points; it compares two input grid documents, including their
    /// nested columns, page stats, data source and output document reference.
    /// </summary>
    public static bool GridInputDocumentsAreEqual(GridInputDocumentConfiguration x, GridInputDocumentConfiguration y, ILogger logger) => GridInputDocumentComparer.Default(logger).AreEqual(x, y);

    /// <summary>
    /// The other public entry point; it compares two output grid documents together with every
    /// output column, the column's search setup and its data sources.
    /// </summary>
    public static bool GridOutputDocumentsAreEqual(GridOutputDocumentConfiguration x, GridOutputDocumentConfiguration y, ILogger logger) => GridOutputDocumentComparer.Default(logger).AreEqual(x, y);

    /// <summary>
    /// NamedObjectReference&lt;T&gt; of different T use separate cached comparers, because each
    /// closed generic class has its own static field.
    /// </summary>
    private static bool NamedObjectReferencesAreEqual<T>(NamedObjectReference<T> x, NamedObjectReference<T> y, ILogger logger) => NamedObjectReferenceComparer<T>.Default(logger).AreEqual(x, y);

    /// <summary>
    /// Compares all fourteen page statistics values, with no custom equality function for any of
    /// them.
    /// </summary>
    private class GridPageStatsComparer : ModelComparer<GridPageStats>
    {
        /// <summary>
        /// Cached instance shared by every later call to Default.
        /// </summary>
        private static GridPageStatsComparer _default;

        private GridPageStatsComparer(ILogger logger) : base(logger)
        {
            IncludeProperty(p => p.BottomAverage);
            IncludeProperty(p => p.BottomMax);
            IncludeProperty(p => p.BottomMin);
            IncludeProperty(p => p.LeftAverage);
            IncludeProperty(p => p.LeftMax);
            IncludeProperty(p => p.LeftMin);
            IncludeProperty(p => p.PageFlags);
            IncludeProperty(p => p.ProcessedCount);
            IncludeProperty(p => p.RightAverage);
            IncludeProperty(p => p.RightMax);
            IncludeProperty(p => p.RightMin);
            IncludeProperty(p => p.TopAverage);
            IncludeProperty(p => p.TopMax);
            IncludeProperty(p => p.TopMin);
        }

        public static GridPageStatsComparer Default(ILogger logger)
        {
            // Only the first call constructs the comparer, so the logger of that first call is
            // kept and loggers passed later are ignored.
            return _default ??= new GridPageStatsComparer(logger);
        }
    }

    /// <summary>
    /// For input columns, strings treat null as empty, ReplaceRegexes is compared as an ordered
    /// list of strings and WordLocations as an ordered list of decimals.
    /// </summary>
    private class GridInputColumnComparer : ModelComparer<GridInputColumnConfiguration>
    {
        private static GridInputColumnComparer _default;

        private GridInputColumnComparer(ILogger logger) : base(logger)
        {
            IncludeProperty(p => p.Description, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.DisplayName, StringsAreEqualTreatingNullAsEmpty);
            // FormatType is compared with CellFormatComparer.ValuesAreEqual rather than with a
            // helper of this class.
            IncludeProperty(p => p.FormatType, CellFormatComparer.ValuesAreEqual);
            IncludeProperty(p => p.GridBottomPattern, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.IgnoreRowPattern, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.Name, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.OutputColumnIndex);
            IncludeProperty(p => p.ReplaceRegexes, StringListsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.UseReplaceRegexes);
            IncludeProperty(p => p.ValueValidationText, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.ValueValidationType);
            IncludeProperty(p => p.WordLocations, ListsAreEqualTreatingNullAsEmpty<decimal>);
        }

        public static GridInputColumnComparer Default(ILogger logger)
        {
            return _default ??= new GridInputColumnComparer(logger);
        }
    }

    /// <summary>
    /// Compares every listed setting of an input grid document; nested objects go to their own
    /// cached comparers.
    /// </summary>
    private class GridInputDocumentComparer : ModelComparer<GridInputDocumentConfiguration>
    {
        private static GridInputDocumentComparer _default;

        private GridInputDocumentComparer(ILogger logger) : base(logger)
        {
            IncludeProperty(p => p.AlternativeConnectorId, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.AutoMergeTemplateMode);
            IncludeProperty(p => p.ColumnLocations, ListsAreEqualTreatingNullAsEmpty<decimal>);
            // Columns must match in count and order, and each pair is compared field by field with
            // GridInputColumnComparer.
            IncludeProperty(p => p.Columns, (x, y) => ListsAreEqualTreatingNullAsEmpty(x, y, (x1, y1) => GridInputColumnsAreEqual(x1, y1, logger)));
            IncludeProperty(p => p.ConnectorActionId, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.ConnectorSettings, ConnectorSettingsAreEqualTreatingNullAsEmpty);
            // The lambda captures the logger given to this constructor, so the nested comparer is
            // built with that logger if it does not already exist.
            IncludeProperty(p => p.ConnectionProfileReference, (x, y) => ConnectionProfileReferencesAreEqual(x, y, logger));
            IncludeProperty(p => p.Description, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.FilterTag, StringsAreEqualTreatingNullAsEmpty);
            // The same GridPageStats comparer is used for the first, middle and last page stats.
            IncludeProperty(p => p.FirstPageStats, (x, y) => GridPageStatsAreEqual(x, y, logger));
            IncludeProperty(p => p.GridBottomPattern, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.GridBottomWhitespace);
            IncludeProperty(p => p.GridType);
            IncludeProperty(p => p.IgnoreRowPattern, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.LastPagePattern, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.LastPageStats, (x, y) => GridPageStatsAreEqual(x, y, logger));
            IncludeProperty(p => p.MaxRows);
            IncludeProperty(p => p.MiddlePageStats, (x, y) => GridPageStatsAreEqual(x, y, logger));
            IncludeProperty(p => p.Name, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.DataSource, (x, y) => DataSourceConnectionSettingsAreEqual(x, y, logger));
            // The output document reference is equal when its Name and Uid match with null treated
            // as empty; its type argument picks the cached comparer.
            IncludeProperty(p => p.OutputDocument, (x, y) => NamedObjectReferencesAreEqual(x, y, logger));
            IncludeProperty(p => p.RememberColumns);
            IncludeProperty(p => p.RememberRows);
            // RowDistances is compared in order by value, so the same distances in a different
            // order are not equal.
            IncludeProperty(p => p.RowDistances, ListsAreEqualTreatingNullAsEmpty<int>);
            IncludeProperty(p => p.SkipEndPages);
            IncludeProperty(p => p.SkipStartPages);
            IncludeProperty(p => p.SqlQuery, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.Uid, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.XmlFilePath, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.XmlXPath, StringsAreEqualTreatingNullAsEmpty);
        }

        public static GridInputDocumentComparer Default(ILogger logger)
        {
            return _default ??= new GridInputDocumentComparer(logger);
        }
    }

    /// <summary>
    /// Each of the three property maps is compared by key with null and empty values treated as
    /// equal.
    /// </summary>
    private class PluginSettingsComparer : ModelComparer<PluginSettings>
    {
        private static PluginSettingsComparer _default;

        private PluginSettingsComparer(ILogger logger) : base(logger)
        {
            IncludeProperty(p => p.Properties, (x, y) => DictionariesAreEqualTreatingNullAsEmpty<string, string>(x, y, StringsAreEqualTreatingNullAsEmpty));
            IncludeProperty(p => p.SystemProperties, (x, y) => DictionariesAreEqualTreatingNullAsEmpty<string, string>(x, y, StringsAreEqualTreatingNullAsEmpty));
            IncludeProperty(p => p.ValidationProperties, (x, y) => DictionariesAreEqualTreatingNullAsEmpty<string, string>(x, y, StringsAreEqualTreatingNullAsEmpty));
        }

        public static PluginSettingsComparer Default(ILogger logger)
        {
            return _default ??= new PluginSettingsComparer(logger);
        }
    }

    /// <summary>
    /// References are compared by Name, Uid and the UseDynamicName flag.
    /// </summary>
    private class ConnectionProfileReferenceComparer : ModelComparer<ConnectionProfileReference>
    {
        private static ConnectionProfileReferenceComparer _default;

        private ConnectionProfileReferenceComparer(ILogger logger) : base(logger)
        {
            IncludeProperty(p => p.Name, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.Uid, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.UseDynamicName);
        }

        public static ConnectionProfileReferenceComparer Default(ILogger logger)
        {
            return _default ??= new ConnectionProfileReferenceComparer(logger);
        }
    }

    /// <summary>
    /// Data source settings compare the connector and action ids, the profile reference, and both
    /// the connection and action setting dictionaries.
    /// </summary>
    private class DataSourceConnectionSettingsComparer : ModelComparer<DataSourceConnectionSettings>
    {
        private static DataSourceConnectionSettingsComparer _default;

        private DataSourceConnectionSettingsComparer(ILogger logger) : base(logger)
        {
            IncludeProperty(p => p.ConnectorId, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.ConnectionProfileReference, (x, y) => ConnectionProfileReferencesAreEqual(x, y, logger));
            IncludeProperty(p => p.ConnectorActionId, StringsAreEqualTreatingNullAsEmpty);
            // Connection and action settings use the same order-independent dictionary comparison
            // as ConnectorSettings.
            IncludeProperty(p => p.ConnectionSettings, ConnectorSettingsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.ActionSettings, ConnectorSettingsAreEqualTreatingNullAsEmpty);
        }

        public static DataSourceConnectionSettingsComparer Default(ILogger logger)
        {
            return _default ??= new DataSourceConnectionSettingsComparer(logger);
        }
    }

    /// <summary>
    /// Search columns compare display and search options; the string fields treat null as empty.
    /// </summary>
    private class DbSearchColumnComparer : ModelComparer<DbSearchColumnConfiguration>
    {
        private static DbSearchColumnComparer _default;

        private DbSearchColumnComparer(ILogger logger) : base(logger)
        {
            IncludeProperty(p => p.AllowSearching);
            IncludeProperty(p => p.ColumnCase);
            IncludeProperty(p => p.ColumnType);
            IncludeProperty(p => p.DisplayName, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.IncludeInOutput);
            IncludeProperty(p => p.Name, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.PreviousOperator, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.PreviousSearch, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.SearchPosition);
            IncludeProperty(p => p.ShowInResults);
            IncludeProperty(p => p.State);
        }

        public static DbSearchColumnComparer Default(ILogger logger)
        {
            return _default ??= new DbSearchColumnComparer(logger);
        }
    }

    /// <summary>
    /// Compares search options and delimiters; its columns go through DbSearchColumnComparer.
    /// </summary>
    private class DbSearchComparer : ModelComparer<DbSearchConfiguration>
    {
        private static DbSearchComparer _default;

        private DbSearchComparer(ILogger logger) : base(logger)
        {
            IncludeProperty(p => p.AllowEditCellValues);
            IncludeProperty(p => p.AllowMultiSelect);
            IncludeProperty(p => p.ColumnDelimiter, StringsAreEqualTreatingNullAsEmpty);
            // Search columns are compared in order, so reordering columns makes two searches
            // unequal.
            IncludeProperty(p => p.Columns, (x, y) => ListsAreEqualTreatingNullAsEmpty(x, y, (x1, y1) => DbSearchColumnsAreEqual(x1, y1, logger)));
            IncludeProperty(p => p.DateDelimiter, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.HideLockedSearchCriteria);
            IncludeProperty(p => p.HideSearchCriteriaAndRunSearch);
            IncludeProperty(p => p.MaxRows);
            IncludeProperty(p => p.ResultsInSearchOrder);
            IncludeProperty(p => p.RowDelimiter, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.SearchTitle, StringsAreEqualTreatingNullAsEmpty);
        }

        public static DbSearchComparer Default(ILogger logger)
        {
            return _default ??= new DbSearchComparer(logger);
        }
    }

    /// <summary>
    /// The widest comparer; each output column's lookup and validation data sources, plugin
    /// settings, search setup and validation texts must all match.
    /// </summary>
    private class GridOutputColumnComparer : ModelComparer<GridOutputColumnConfiguration>
    {
        private static GridOutputColumnComparer _default;

        private GridOutputColumnComparer(ILogger logger) : base(logger)
        {
            IncludeProperty(p => p.AllowCalculations);
            IncludeProperty(p => p.AllowMapping);
            IncludeProperty(p => p.AlternateSource);
            IncludeProperty(p => p.AlternativeEdrms, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.ConnectorBrowseActionId, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.ConnectorSettings, ConnectorSettingsAreEqualTreatingNullAsEmpty);
            // DbSearch is compared with DbSearchComparer, which in turn compares each search
            // column.
            IncludeProperty(p => p.DbSearch, (x, y) => DbSearchesAreEqual(x, y, logger));
            IncludeProperty(p => p.DefaultValue, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.Description, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.DisplayedCheckValue, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.FormatType, CellFormatComparer.ValuesAreEqual);
            IncludeProperty(p => p.Hide);
            IncludeProperty(p => p.IgnoreConfidence);
            IncludeProperty(p => p.AggregateMethod);
            IncludeProperty(p => p.AggregateConcatenationText, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.Name, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.AllowBlankReferences);
            // Lookup and validation data sources share the DataSourceConnectionSettings comparer
            // and its nested profile reference comparison.
            IncludeProperty(p => p.LookupDataSource, (x, y) => DataSourceConnectionSettingsAreEqual(x, y, logger));
            // Plugin settings are equal only when all three property dictionaries match.
            IncludeProperty(p => p.PluginSettings, (x, y) => PluginSettingsAreEqual(x, y, logger));
            IncludeProperty(p => p.ProcessingName, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.ReadOnly);
            IncludeProperty(p => p.ReplaceRegexes, StringListsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.SqlQuery, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.StaticValue, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.TotalValidationQuery, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.TotalValidationText, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.TotalValidationType);
            IncludeProperty(p => p.UseReplaceRegexes);
            IncludeProperty(p => p.ValidationDataSource, (x, y) => DataSourceConnectionSettingsAreEqual(x, y, logger));
            IncludeProperty(p => p.ValueValidationQuery, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.ValueValidationText, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.ValueValidationType);
        }

        public static GridOutputColumnComparer Default(ILogger logger)
        {
            return _default ??= new GridOutputColumnComparer(logger);
        }
    }

    /// <summary>
    /// Compares an output grid document's own fields and, through GridOutputColumnComparer, every
    /// output column in order.
    /// </summary>
    private class GridOutputDocumentComparer : ModelComparer<GridOutputDocumentConfiguration>
    {
        private static GridOutputDocumentComparer _default;

        private GridOutputDocumentComparer(ILogger logger) : base(logger)
        {
            IncludeProperty(p => p.Columns, (x, y) => ListsAreEqualTreatingNullAsEmpty(x, y, (x1, y1) => GridOutputColumnsAreEqual(x1, y1, logger)));
            IncludeProperty(p => p.Description, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.AggregateRows);
            IncludeProperty(p => p.Name, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.Uid, StringsAreEqualTreatingNullAsEmpty);
            // XmlOutputFormat is an ordered list of strings, with null and empty entries treated
            // as equal.
            IncludeProperty(p => p.XmlOutputFormat, StringListsAreEqualTreatingNullAsEmpty);
        }

        public static GridOutputDocumentComparer Default(ILogger logger)
        {
            return _default ??= new GridOutputDocumentComparer(logger);
        }
    }

    /// <summary>
    /// Compares a named reference by Name and Uid only; T affects nothing but which cached instance
    /// is used.
    /// </summary>
    private class NamedObjectReferenceComparer<T> : ModelComparer<NamedObjectReference<T>>
    {
        private static NamedObjectReferenceComparer<T> _default;

        private NamedObjectReferenceComparer(ILogger logger) : base(logger)
        {
            IncludeProperty(p => p.Name, StringsAreEqualTreatingNullAsEmpty);
            IncludeProperty(p => p.Uid, StringsAreEqualTreatingNullAsEmpty);
        }

        public static NamedObjectReferenceComparer<T> Default(ILogger logger)
        {
            // Caching works as in the other comparers, with one instance and one logger kept for
            // each T.
            return _default ??= new NamedObjectReferenceComparer<T>(logger);
        }
    }
}
