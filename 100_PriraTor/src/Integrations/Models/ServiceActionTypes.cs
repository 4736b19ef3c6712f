/*
 * Serializable service action kinds, numbered 0 to 4 in declaration order.
 */
using System;

namespace PriraTor.Integrations.Models
{
    [Serializable]
    public enum ServiceActionTypes
    {
        DownloadDocument = 0,

        LookupValues = 1,

        BrowseNodes = 2,

        SearchNodes = 3,

        UploadDocument = 4
    }
}
