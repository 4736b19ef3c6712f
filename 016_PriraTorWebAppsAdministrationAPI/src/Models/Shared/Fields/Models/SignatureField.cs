/*
 * API model of a signature field, holding any existing signature value and whether text signatures
 * are allowed.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models
{
    public class SignatureField : Field
    {
        public const string TypeId = "signature";
        
        public string? ExistingValue { get; set; }
        
        public bool AllowTextSignature { get; set; }
    }
}
