/*
 * Serializable client action kinds with explicit values, independent of declaration order.
 */
using System;

namespace PriraTor.Integrations.Models
{
    [Serializable]
    public enum ClientActionTypes
    {
        /// <summary>
        /// Listed first but numbered 1; JobImportDocument holds 0.
        /// </summary>
        JobBulkImportDocuments = 1,

        JobImportDocument = 0,

        JobOutputDocument = 2,

        KfiBrowse = 3,

        KfiValidation = 4,

        RoutingBulkImportDocuments = 5,

        RoutingOutputDocument = 6,
        
        TableQuery = 7,
        
        UploadDocument = 8,

        DataSourceLookup = 9
    }
}
