/*
 * Maps each ConnectorSettingCategories value to the fixed string that the settings store uses as
 * the category segment of connector setting keys.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Integrations.Connectors.Client;
using Microsoft.Extensions.Logging;
using System.Security.Cryptography.X509Certificates;
using PriraTor.Core.Common;

namespace PriraTor.Core.Integrations.Connectors;

internal static class ConnectorSettingCategoryNames
{
    public const string Connection = "Connection";
    public const string ImportDocument = "ImportDocument";
    public const string ImportDocuments = "ImportDocuments";
    /// <summary>
    /// The constant name is plural, but its value, "OutputDocument", is what the keys contain.
    /// Changing any of these strings changes the stored keys, so existing settings would no longer
    /// be found under them.
    /// </summary>
    public const string OutputDocuments = "OutputDocument";
    public const string KfiBrowse = "KfiBrowse";
    public const string DataSourceLookup = "DataSourceLookup";
    public const string ValidateValues = "ValidateValues";
    public const string UploadDocument = "UploadDocument";
    public const string TableQuery = "TableQuery";

    public static string GetName(ConnectorSettingCategories category)
    {
        switch (category)
        {
            case ConnectorSettingCategories.Connection:
                return Connection;

            case ConnectorSettingCategories.ImportDocument:
                return ImportDocument;

            case ConnectorSettingCategories.ImportDocuments:
                return ImportDocuments;

            case ConnectorSettingCategories.OutputDocument:
                return OutputDocuments;

            // The enum member KfiBrowseValue maps to "KfiBrowse", so names here need not match the
            // enum member names.
            case ConnectorSettingCategories.KfiBrowseValue:
                return KfiBrowse;

            case ConnectorSettingCategories.DataSourceLookup:
                return DataSourceLookup;

            case ConnectorSettingCategories.ValidateValues:
                return ValidateValues;

            case ConnectorSettingCategories.UploadDocument:
                return UploadDocument;

            case ConnectorSettingCategories.TableQuery:
                return TableQuery;
        }

        // Any value without a case, such as a cast integer outside the listed members, throws
        // ArgumentException.
        throw new ArgumentException($"Settings category '{category}' is not supported", nameof(category));
    }
}
