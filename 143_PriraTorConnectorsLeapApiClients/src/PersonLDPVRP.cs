using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
  /// <summary>
  /// &gt;&gt; Term: Attribute/Property of &#39;PersonsRead&#39; LDP
  /// </summary>
  [DataContract]
  public class PersonLDPVRP
  {
    /// <summary>
    /// Gets or Sets Gender
    /// </summary>
    [DataMember(Name = @"gender", EmitDefaultValue = false)]
    public PersonLDPVRP.GenderEnum? Gender { get; set; }

    /// <summary>
    /// Desc: Last name
    /// </summary>
    /// <value>Desc: Last name</value>
    /// <example>Smith</example>
    [DataMember(Name = @"lastName", EmitDefaultValue = false)]
    public string LastName { get; set; }

    /// <summary>
    /// Desc: First name
    /// </summary>
    /// <value>Desc: First name</value>
    /// <example>John</example>
    [DataMember(Name = @"firstName", EmitDefaultValue = false)]
    public string FirstName { get; set; }

    /// <summary>
    /// Desc: Birth date
    /// </summary>
    /// <value>Desc: Birth date</value>
    /// <example>2025-06-30</example>
    [DataMember(Name = @"birthDate", EmitDefaultValue = false)]
    public System.DateTime? BirthDate { get; set; }

    /// <summary>
    /// Desc: Birth Place
    /// </summary>
    /// <value>Desc: Birth Place</value>
    /// <example>NYC</example>
    [DataMember(Name = @"birthPlace", EmitDefaultValue = false)]
    public string BirthPlace { get; set; }

    /// <summary>
    /// Desc: Country of birth
    /// </summary>
    /// <value>Desc: Country of birth</value>
    /// <example>US</example>
    [DataMember(Name = @"countryOfBirth", EmitDefaultValue = false)]
    public string CountryOfBirth { get; set; }

    /// <summary>
    /// Desc: Death Place
    /// </summary>
    /// <value>Desc: Death Place</value>
    /// <example>Paradise</example>
    [DataMember(Name = @"deathPlace", EmitDefaultValue = false)]
    public string DeathPlace { get; set; }

    /// <summary>
    /// Desc: Death Date
    /// </summary>
    /// <value>Desc: Death Date</value>
    /// <example>2055-07-18</example>
    [DataMember(Name = @"deathDate", EmitDefaultValue = false)]
    public System.DateTime? DeathDate { get; set; }

    /// <summary>
    /// Desc: Occupation
    /// </summary>
    /// <value>Desc: Occupation</value>
    /// <example>Engineer</example>
    [DataMember(Name = @"occupation", EmitDefaultValue = false)]
    public string Occupation { get; set; }

    /// <summary>
    /// Desc: Passport number
    /// </summary>
    /// <value>Desc: Passport number</value>
    /// <example>ABC78343D</example>
    [DataMember(Name = @"passportNumber", EmitDefaultValue = false)]
    public string PassportNumber { get; set; }

    /// <summary>
    /// Desc: Passport Name
    /// </summary>
    /// <value>Desc: Passport Name</value>
    /// <example>H-G WELLS</example>
    [DataMember(Name = @"passportName", EmitDefaultValue = false)]
    public string PassportName { get; set; }

    /// <summary>
    /// Desc: Maiden name
    /// </summary>
    /// <value>Desc: Maiden name</value>
    /// <example>Muggle</example>
    [DataMember(Name = @"maidenName", EmitDefaultValue = false)]
    public string MaidenName { get; set; }

    /// <summary>
    /// Desc: Previous name
    /// </summary>
    /// <value>Desc: Previous name</value>
    /// <example>Muggle</example>
    [DataMember(Name = @"previousName", EmitDefaultValue = false)]
    public string PreviousName { get; set; }

    /// <summary>
    /// Desc: Language
    /// </summary>
    /// <value>Desc: Language</value>
    /// <example>Somali</example>
    [DataMember(Name = @"language", EmitDefaultValue = false)]
    public string Language { get; set; }

    /// <summary>
    /// Desc: Special needs
    /// </summary>
    /// <value>Desc: Special needs</value>
    /// <example>Speach Delay</example>
    [DataMember(Name = @"specialNeeds", EmitDefaultValue = false)]
    public string SpecialNeeds { get; set; }

    /// <summary>
    /// Desc: Marital status
    /// </summary>
    /// <value>Desc: Marital status</value>
    /// <example>Married</example>
    [DataMember(Name = @"maritalStatus", EmitDefaultValue = false)]
    public string MaritalStatus { get; set; }

    /// <summary>
    /// Desc: Custom field 1
    /// </summary>
    /// <value>Desc: Custom field 1</value>
    [DataMember(Name = @"custom1", EmitDefaultValue = false)]
    public string Custom1 { get; set; }

    /// <summary>
    /// Desc: Custom field 2
    /// </summary>
    /// <value>Desc: Custom field 2</value>
    [DataMember(Name = @"custom2", EmitDefaultValue = false)]
    public string Custom2 { get; set; }

    /// <summary>
    /// Desc: Custom field 3
    /// </summary>
    /// <value>Desc: Custom field 3</value>
    [DataMember(Name = @"custom3", EmitDefaultValue = false)]
    public string Custom3 { get; set; }

    /// <summary>
    /// Desc: Custom field 4
    /// </summary>
    /// <value>Desc: Custom field 4</value>
    [DataMember(Name = @"custom4", EmitDefaultValue = false)]
    public string Custom4 { get; set; }

    /// <summary>
    /// Desc: Custom field 5
    /// </summary>
    /// <value>Desc: Custom field 5</value>
    [DataMember(Name = @"custom5", EmitDefaultValue = false)]
    public string Custom5 { get; set; }

    /// <summary>
    /// Desc: Custom field 6
    /// </summary>
    /// <value>Desc: Custom field 6</value>
    [DataMember(Name = @"custom6", EmitDefaultValue = false)]
    public string Custom6 { get; set; }

    /// <summary>
    /// Desc: Custom field 7
    /// </summary>
    /// <value>Desc: Custom field 7</value>
    [DataMember(Name = @"custom7", EmitDefaultValue = false)]
    public string Custom7 { get; set; }

    /// <summary>
    /// Desc: Custom field 8
    /// </summary>
    /// <value>Desc: Custom field 8</value>
    [DataMember(Name = @"custom8", EmitDefaultValue = false)]
    public string Custom8 { get; set; }

    /// <summary>
    /// Desc: Custom field 9
    /// </summary>
    /// <value>Desc: Custom field 9</value>
    [DataMember(Name = @"custom9", EmitDefaultValue = false)]
    public string Custom9 { get; set; }

    /// <summary>
    /// Desc: Custom field 10
    /// </summary>
    /// <value>Desc: Custom field 10</value>
    [DataMember(Name = @"custom10", EmitDefaultValue = false)]
    public string Custom10 { get; set; }

    /// <summary>
    /// Desc: Custom field 11
    /// </summary>
    /// <value>Desc: Custom field 11</value>
    [DataMember(Name = @"custom11", EmitDefaultValue = false)]
    public string Custom11 { get; set; }

    /// <summary>
    /// Desc: Custom field 12
    /// </summary>
    /// <value>Desc: Custom field 12</value>
    [DataMember(Name = @"custom12", EmitDefaultValue = false)]
    public string Custom12 { get; set; }

    /// <summary>
    /// Desc: Comments
    /// </summary>
    /// <value>Desc: Comments</value>
    /// <example>foo bar</example>
    [DataMember(Name = @"comments", EmitDefaultValue = false)]
    public string Comments { get; set; }

    /// <summary>
    /// Desc: Honorific
    /// </summary>
    /// <value>Desc: Honorific</value>
    /// <example>Dr</example>
    [DataMember(Name = @"salutation", EmitDefaultValue = false)]
    public string Salutation { get; set; }

    /// <summary>
    /// Desc: Nationality
    /// </summary>
    /// <value>Desc: Nationality</value>
    /// <example>American</example>
    [DataMember(Name = @"nationality", EmitDefaultValue = false)]
    public string Nationality { get; set; }

    /// <summary>
    /// Desc: List of web addresses (email address etc)
    /// </summary>
    /// <value>Desc: List of web addresses (email address etc)</value>
    [DataMember(Name = @"webAddresses", EmitDefaultValue = false)]
    public List<PersonsReadWebAddress> WebAddresses { get; set; }

    /// <summary>
    /// Desc: List of phone numbers
    /// </summary>
    /// <value>Desc: List of phone numbers</value>
    [DataMember(Name = @"phoneNumbers", EmitDefaultValue = false)]
    public List<PersonsReadPhoneNumber> PhoneNumbers { get; set; }

    /// <summary>
    /// Desc: Photo url
    /// </summary>
    /// <value>Desc: Photo url</value>
    [DataMember(Name = @"photoFileName", EmitDefaultValue = false)]
    public string PhotoFileName { get; set; }

    /// <summary>
    /// Desc: allows deleted records to be seen by a cloud data provider
    /// </summary>
    /// <value>Desc: allows deleted records to be seen by a cloud data provider</value>
    /// <example>true</example>
    [DataMember(Name = @"deleted", EmitDefaultValue = false)]
    public bool? Deleted { get; set; }

    /// <summary>
    /// Desc: The uniueId for this record
    /// </summary>
    /// <value>Desc: The uniueId for this record</value>
    /// <example>123e4567-e89b-12d3-a456-426614174000</example>
    [DataMember(Name = @"personId", EmitDefaultValue = false)]
    public Guid? PersonId { get; set; }

    /// <summary>
    /// Desc: Email1 type. &lt;ul&gt;&lt;li&gt;Home&lt;/li&gt;&lt;li&gt;Work&lt;/li&gt;&lt;li&gt;Mobile&lt;/li&gt;&lt;li&gt;Other&lt;/li&gt;&lt;li&gt;Fax&lt;/li&gt;&lt;/ul&gt;"
    /// </summary>
    /// <value>Desc: Email1 type. &lt;ul&gt;&lt;li&gt;Home&lt;/li&gt;&lt;li&gt;Work&lt;/li&gt;&lt;li&gt;Mobile&lt;/li&gt;&lt;li&gt;Other&lt;/li&gt;&lt;li&gt;Fax&lt;/li&gt;&lt;/ul&gt;</value>
    /// <example>2</example>
    [DataMember(Name = @"emailType1", EmitDefaultValue = false)]
    public int? EmailType1 { get; set; }

    /// <summary>
    /// Desc: Email2 type
    /// </summary>
    /// <value>Desc: Email2 type</value>
    /// <example>2</example>
    [DataMember(Name = @"emailType2", EmitDefaultValue = false)]
    public int? EmailType2 { get; set; }

    /// <summary>
    /// Desc: Phone1 type
    /// </summary>
    /// <value>Desc: Phone1 type</value>
    /// <example>2</example>
    [DataMember(Name = @"phoneType1", EmitDefaultValue = false)]
    public int? PhoneType1 { get; set; }

    /// <summary>
    /// Desc: Phone2 type
    /// </summary>
    /// <value>Desc: Phone2 type</value>
    /// <example>2</example>
    [DataMember(Name = @"phoneType2", EmitDefaultValue = false)]
    public int? PhoneType2 { get; set; }

    /// <summary>
    /// Desc: Phone3 type
    /// </summary>
    /// <value>Desc: Phone3 type</value>
    /// <example>2</example>
    [DataMember(Name = @"phoneType3", EmitDefaultValue = false)]
    public int? PhoneType3 { get; set; }
    /// <summary>
    /// Gets or Sets Gender
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum GenderEnum
    {
      /// <summary>
      /// Enum Male for "male"
      /// </summary>
      [EnumMember(Value = "male")]
      Male = 1,

      /// <summary>
      /// Enum Female for "female"
      /// </summary>
      [EnumMember(Value = "female")]
      Female = 2,
    }
  }
}
