/*
 * Per-field session state: the ODBC query, its results, its data table and a rebuilt flag, plus
 * whether to retain a value, and that value's source.
 */
using PriraTor.Kfis.Models;

namespace PriraTor.Kfis.Session
{
    public interface IKfiFieldSession
    {
        bool OdbcLookupWasRebuilt { get; set; }
        System.Data.DataTable OdbcData { get; set; }
        string OdbcSqlQuery { get; set; }
        string[] OdbcSqlResults { get; set; }

        bool Retain { get; set; }
        string RetainedValue { get; set; }
        FieldSourceInformation RetainedValueSourceInformation { get; set; }
    }
}
