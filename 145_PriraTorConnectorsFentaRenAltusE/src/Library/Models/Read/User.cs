/*
 * User details mapped from JSON; C# names differ from keys, for example empId maps to EmployeeId
 * and telNo to TelephoneNumber.
 */
namespace PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read;

using Newtonsoft.Json;

/// <summary>
/// User.cs - User Model
/// </summary>
public class User
{
    /// <summary>
    /// Only userId has NullValueHandling.Ignore, so a null user id is left out when writing while
    /// the other fields are written as null.
    /// </summary>
    [JsonProperty( "userId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore )]
    public string? UserId { get; set; }
    [JsonProperty( "empId" )]
    public string? EmployeeId { get; set; }
    [JsonProperty( "firstName" )]
    public string? FirstName { get; set; }
    [JsonProperty( "middleName" )]
    public string? MiddleName { get; set; }
    [JsonProperty( "lastName" )]
    public string? LastName { get; set; }
    [JsonProperty( "fullName" )]
    public string? FullName { get; set; }
    [JsonProperty( "designation" )]
    public string? Designation { get; set; }
    [JsonProperty( "telNo" )]
    public string? TelephoneNumber { get; set; }
    [JsonProperty( "extNo" )]
    public string? ExtensionNumber { get; set; }
    [JsonProperty( "emailAdd" )]
    public string? EmailAddress { get; set; }
}
