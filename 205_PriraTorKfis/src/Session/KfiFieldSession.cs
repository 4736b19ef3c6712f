/*
 * Holds one field's per-session state: its retained value and that value's source, plus a cached
 * ODBC query, its results and a data table kept for reuse. The data table is the disposable
 * resource, and both ClearReuseValues and Dispose release it.
 */
using System.Data;
using PriraTor.Configuration.Models;
using PriraTor.Kfis.Models;

namespace PriraTor.Kfis.Session;

public class KfiFieldSession : IKfiFieldSession, IDisposable
{
    private bool _isDisposed;

    public FieldSourceInformation RetainedValueSourceInformation { get; set; } = FieldSourceInformation.None();

    public bool OdbcLookupWasRebuilt { get; set; }

    public string? OdbcSqlQuery { get; set; }

    public string[]? OdbcSqlResults { get; set; }
    public DataTable? OdbcData { get; set; }

    public bool Retain { get; set; }

    public string? RetainedValue { get; set; }

    /// <summary>
    /// Retain settings are copied only when keep_retained_value is true; a retained field then
    /// marks its value's source as automatic with an unknown origin.
    /// </summary>
    public static KfiFieldSession FromKfiField(KfiFieldConfiguration field, bool keep_retained_value)
    {
        var field_session = new KfiFieldSession();

        if (keep_retained_value)
        {
            field_session.Retain = field.Retain;
            field_session.RetainedValue = field.RetainedValue;

            if (field_session.Retain)
            {
                field_session.RetainedValueSourceInformation = FieldSourceInformation.Automatic(AutomaticValueSources.Unknown);
            }
        }

        return field_session;
    }

    /// <summary>
    /// Disposes the cached table before dropping it, and turns retention off.
    /// </summary>
    public void ClearReuseValues()
    {
        OdbcSqlQuery = null;
        OdbcSqlResults = null;
        OdbcData?.Dispose();
        OdbcData = null;

        Retain = false;
        RetainedValue = null;
        RetainedValueSourceInformation = null;
    }

    /// <summary>
    /// _isDisposed makes repeated calls do nothing.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!_isDisposed)
        {
            if (disposing)
            {
                OdbcData?.Dispose();
                OdbcData = null;
            }

            _isDisposed = true;
        }
    }

    public void Dispose()
    {
        // Dispose managed resources
        Dispose(disposing: true);
    }
}
