using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
  /// <summary>
  /// &gt;&gt; Term: attribute/property of readPersonListResponseLDPC
  /// </summary>
  [DataContract]
  public class PersonListItemWithRowVersionLDDE
  {
    /// <summary>
    /// &gt; Desc: row version operator value for this item
    /// </summary>
    /// <value>&gt; Desc: row version operator value for this item</value>
    [DataMember(Name = @"rowVersion", EmitDefaultValue = false)]
    public long? RowVersion { get; set; }

    /// <summary>
    /// &gt; Desc: uinque identifier
    /// </summary>
    /// <value>&gt; Desc: uinque identifier</value>
    [DataMember(Name = @"personId", EmitDefaultValue = false)]
    public Guid? PersonId { get; set; }

    /// <summary>
    /// &gt; Desc: first name
    /// </summary>
    /// <value>&gt; Desc: first name</value>
    [DataMember(Name = @"firstName", EmitDefaultValue = false)]
    public string FirstName { get; set; }

    /// <summary>
    /// &gt; Desc: last name
    /// </summary>
    /// <value>&gt; Desc: last name</value>
    [DataMember(Name = @"lastName", EmitDefaultValue = false)]
    public string LastName { get; set; }

    /// <summary>
    /// &gt; Desc: previous name
    /// </summary>
    /// <value>&gt; Desc: previous name</value>
    [DataMember(Name = @"previousName", EmitDefaultValue = false)]
    public string PreviousName { get; set; }

    /// <summary>
    /// &gt; Desc: birth date
    /// </summary>
    /// <value>&gt; Desc: birth date</value>
    [DataMember(Name = @"birthDate", EmitDefaultValue = false)]
    public string BirthDate { get; set; }

    /// <summary>
    /// &gt; Desc: honorific
    /// </summary>
    /// <value>&gt; Desc: honorific</value>
    [DataMember(Name = @"salutation", EmitDefaultValue = false)]
    public string Salutation { get; set; }

    /// <summary>
    /// &gt; Desc: will be true if this item was deleted by LMS.
    /// </summary>
    /// <value>&gt; Desc: will be true if this item was deleted by LMS.</value>
    [DataMember(Name = @"deleteCode", EmitDefaultValue = false)]
    public bool? DeleteCode { get; set; }

    /// <summary>
    /// &gt; Desc: drivers license number
    /// </summary>
    /// <value>&gt; Desc: drivers license number</value>
    [DataMember(Name = @"driverLicense", EmitDefaultValue = false)]
    public string DriverLicense { get; set; }

    /// <summary>
    /// &gt; Desc: list of emails
    /// </summary>
    /// <value>&gt; Desc: list of emails</value>
    [DataMember(Name = @"emails", EmitDefaultValue = false)]
    public List<string> Emails { get; set; }

    /// <summary>
    /// &gt; Desc: list of phone numbers
    /// </summary>
    /// <value>&gt; Desc: list of phone numbers</value>
    [DataMember(Name = @"contactNumbers", EmitDefaultValue = false)]
    public List<string> ContactNumbers { get; set; }
  }
}
