/*
 * Item upload outcome: a success flag, response text and the item id, which is nullable.
 */
using Ardalis.GuardClauses;
using System;

namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class UploadItemResponseModel
    {
        public Guid? ItemId { get; set; }
        public bool Success { get; set; }
        public string Response { get; set; }
    }
}
