using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
  /// <summary>
  /// PeopleJson - People object
  /// </summary>
  [DataContract]
  public class PeopleJson
  {
    /// <summary>
    /// person id
    /// </summary>
    /// <value>person id</value>
    [DataMember(Name = @"__id", EmitDefaultValue = false)]
    public string Id { get; set; }

    /// <summary>
    /// user Id
    /// </summary>
    /// <value>user Id</value>
    [DataMember(Name = @"userId", EmitDefaultValue = false)]
    public string UserId { get; set; }

    /// <summary>
    /// firm id, READ-ONLY
    /// </summary>
    /// <value>firm id, READ-ONLY</value>
    [DataMember(Name = @"__firmId", EmitDefaultValue = false)]
    public string FirmId { get; set; }

    /// <summary>
    /// version
    /// </summary>
    /// <value>version</value>
    /// <example>1</example>
    [DataMember(Name = @"version", EmitDefaultValue = false)]
    public int? Version { get; set; }

    /// <summary>
    /// delete code, READ-ONLY
    /// </summary>
    /// <value>delete code, READ-ONLY</value>
    [DataMember(Name = @"deleteCode", EmitDefaultValue = false)]
    public int? DeleteCode { get; set; }

    /// <summary>
    /// class
    /// </summary>
    /// <value>class</value>
    [DataMember(Name = @"__className", EmitDefaultValue = false)]
    public string ClassName { get; set; }

    /// <summary>
    /// list of phones
    /// </summary>
    /// <value>list of phones</value>
    [DataMember(Name = @"phoneNumberList", EmitDefaultValue = false)]
    public List<PhoneNumberJson> PhoneNumberList { get; set; }

    /// <summary>
    /// list of emails and web addresses
    /// </summary>
    /// <value>list of emails and web addresses</value>
    [DataMember(Name = @"webAddressList", EmitDefaultValue = false)]
    public List<WebAddressJson> WebAddressList { get; set; }

    /// <summary>
    /// comments
    /// </summary>
    /// <value>comments</value>
    [DataMember(Name = @"comments", EmitDefaultValue = false)]
    public string Comments { get; set; }

    /// <summary>
    /// Salutation
    /// </summary>
    /// <value>Salutation</value>
    [DataMember(Name = @"salutation", EmitDefaultValue = false)]
    public string Salutation { get; set; }

    /// <summary>
    /// Last Name / Family Name / Surname
    /// </summary>
    /// <value>Last Name / Family Name / Surname</value>
    [DataMember(Name = @"lastName", EmitDefaultValue = false)]
    public string LastName { get; set; }

    /// <summary>
    /// First Names / Given Names - middle name is separated by a space
    /// </summary>
    /// <value>First Names / Given Names - middle name is separated by a space</value>
    [DataMember(Name = @"firstNames", EmitDefaultValue = false)]
    public string FirstNames { get; set; }

    /// <summary>
    /// Date of Birth
    /// </summary>
    /// <value>Date of Birth</value>
    [DataMember(Name = @"dateOfBirth", EmitDefaultValue = false)]
    public string DateOfBirth { get; set; }

    /// <summary>
    /// Place of Birth
    /// </summary>
    /// <value>Place of Birth</value>
    [DataMember(Name = @"placeOfBirth", EmitDefaultValue = false)]
    public string PlaceOfBirth { get; set; }

    /// <summary>
    /// Country of Birth
    /// </summary>
    /// <value>Country of Birth</value>
    [DataMember(Name = @"countryOfBirth", EmitDefaultValue = false)]
    public string CountryOfBirth { get; set; }

    /// <summary>
    /// Date of Death
    /// </summary>
    /// <value>Date of Death</value>
    [DataMember(Name = @"dateOfDeath", EmitDefaultValue = false)]
    public string DateOfDeath { get; set; }

    /// <summary>
    /// Place of Death
    /// </summary>
    /// <value>Place of Death</value>
    [DataMember(Name = @"placeOfDeath", EmitDefaultValue = false)]
    public string PlaceOfDeath { get; set; }

    /// <summary>
    /// Occupation
    /// </summary>
    /// <value>Occupation</value>
    [DataMember(Name = @"occupation", EmitDefaultValue = false)]
    public string Occupation { get; set; }

    /// <summary>
    /// email address - additional emails, use emailList
    /// </summary>
    /// <value>email address - additional emails, use emailList</value>
    [DataMember(Name = @"eMailAddressesText", EmitDefaultValue = false)]
    public string EMailAddressesText { get; set; }

    /// <summary>
    /// Gender
    /// </summary>
    /// <value>Gender</value>
    [DataMember(Name = @"gender", EmitDefaultValue = false)]
    public string Gender { get; set; }

    /// <summary>
    /// Nationality
    /// </summary>
    /// <value>Nationality</value>
    [DataMember(Name = @"nationality", EmitDefaultValue = false)]
    public string Nationality { get; set; }

    /// <summary>
    /// Passport Number
    /// </summary>
    /// <value>Passport Number</value>
    [DataMember(Name = @"passportNumber", EmitDefaultValue = false)]
    public string PassportNumber { get; set; }

    /// <summary>
    /// Passport Name
    /// </summary>
    /// <value>Passport Name</value>
    [DataMember(Name = @"passportName", EmitDefaultValue = false)]
    public string PassportName { get; set; }

    /// <summary>
    /// Maiden Name
    /// </summary>
    /// <value>Maiden Name</value>
    [DataMember(Name = @"maidenName", EmitDefaultValue = false)]
    public string MaidenName { get; set; }

    /// <summary>
    /// Previous Name(s)
    /// </summary>
    /// <value>Previous Name(s)</value>
    [DataMember(Name = @"previousNames", EmitDefaultValue = false)]
    public string PreviousNames { get; set; }

    /// <summary>
    /// Interpreter Language
    /// </summary>
    /// <value>Interpreter Language</value>
    [DataMember(Name = @"interpreterLanguage", EmitDefaultValue = false)]
    public string InterpreterLanguage { get; set; }

    /// <summary>
    /// Special Needs
    /// </summary>
    /// <value>Special Needs</value>
    [DataMember(Name = @"specialNeeds", EmitDefaultValue = false)]
    public string SpecialNeeds { get; set; }

    /// <summary>
    /// Custom 1
    /// </summary>
    /// <value>Custom 1</value>
    [DataMember(Name = @"custom1", EmitDefaultValue = false)]
    public string Custom1 { get; set; }

    /// <summary>
    /// Custom 2
    /// </summary>
    /// <value>Custom 2</value>
    [DataMember(Name = @"custom2", EmitDefaultValue = false)]
    public string Custom2 { get; set; }

    /// <summary>
    /// Custom 3
    /// </summary>
    /// <value>Custom 3</value>
    [DataMember(Name = @"custom3", EmitDefaultValue = false)]
    public string Custom3 { get; set; }

    /// <summary>
    /// Custom 4
    /// </summary>
    /// <value>Custom 4</value>
    [DataMember(Name = @"custom4", EmitDefaultValue = false)]
    public string Custom4 { get; set; }

    /// <summary>
    /// Custom 5
    /// </summary>
    /// <value>Custom 5</value>
    [DataMember(Name = @"custom5", EmitDefaultValue = false)]
    public string Custom5 { get; set; }

    /// <summary>
    /// Custom 6
    /// </summary>
    /// <value>Custom 6</value>
    [DataMember(Name = @"custom6", EmitDefaultValue = false)]
    public string Custom6 { get; set; }

    /// <summary>
    /// Custom 7
    /// </summary>
    /// <value>Custom 7</value>
    [DataMember(Name = @"custom7", EmitDefaultValue = false)]
    public string Custom7 { get; set; }

    /// <summary>
    /// Custom 8
    /// </summary>
    /// <value>Custom 8</value>
    [DataMember(Name = @"custom8", EmitDefaultValue = false)]
    public string Custom8 { get; set; }

    /// <summary>
    /// Custom 9
    /// </summary>
    /// <value>Custom 9</value>
    [DataMember(Name = @"custom9", EmitDefaultValue = false)]
    public string Custom9 { get; set; }

    /// <summary>
    /// Custom 10
    /// </summary>
    /// <value>Custom 10</value>
    [DataMember(Name = @"custom10", EmitDefaultValue = false)]
    public string Custom10 { get; set; }

    /// <summary>
    /// Custom 11
    /// </summary>
    /// <value>Custom 11</value>
    [DataMember(Name = @"custom11", EmitDefaultValue = false)]
    public string Custom11 { get; set; }

    /// <summary>
    /// Custom 12
    /// </summary>
    /// <value>Custom 12</value>
    [DataMember(Name = @"custom12", EmitDefaultValue = false)]
    public string Custom12 { get; set; }

    /// <summary>
    /// Marital Status
    /// </summary>
    /// <value>Marital Status</value>
    [DataMember(Name = @"maritalStatus", EmitDefaultValue = false)]
    public string MaritalStatus { get; set; }
  }
}
