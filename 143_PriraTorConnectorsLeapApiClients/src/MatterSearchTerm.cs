using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

/// <summary>
/// One search filter. Through StringEnumConverter, enum values are written as their EnumMember
/// strings, not as numbers.
/// </summary>
[DataContract]
public  class MatterSearchTerm {
  /// <summary>
  /// Gets or Sets TermOption
  /// </summary>
  [JsonConverter(typeof(StringEnumConverter))]
  public enum TermOptionEnum
  {
    /// <summary>
    /// Enum AllowWildcard for AllowWildcard
    /// </summary>
    [EnumMember(Value = "AllowWildcard")]
    AllowWildcard = 1,
    /// <summary>
    /// Enum ExactMatch for ExactMatch
    /// </summary>
    [EnumMember(Value = "ExactMatch")]
    ExactMatch = 2,
    // The names the Leap connector (146) sends: a wildcard match (Contains), an exact one (Exact, Equals). On the
    // wire they are the members they stand for (see AliasedEnumConverter).
    Contains = AllowWildcard,
    Exact = ExactMatch,
    Equals = ExactMatch  }
  /// <summary>
  /// Gets or Sets TermOption
  /// </summary>
  [DataMember(Name="termOption", EmitDefaultValue=false)]
  [JsonConverter(typeof(AliasedEnumConverter))]
  public TermOptionEnum? TermOption { get; set; }

  /// <summary>
  /// Gets or Sets TermName
  /// </summary>
  [JsonConverter(typeof(StringEnumConverter))]
  public enum TermNameEnum
  {
    /// <summary>
    /// Enum MatterId for matterId
    /// </summary>
    [EnumMember(Value = "matterId")]
    MatterId = 0,
    /// <summary>
    /// Enum ActingUserId for actinguserid
    /// </summary>
    [EnumMember(Value = "actinguserid")]
    ActingUserId = 1,
    /// <summary>
    /// Enum AssistingUserId for assistinguserid
    /// </summary>
    [EnumMember(Value = "assistinguserid")]
    AssistingUserId = 2,
    /// <summary>
    /// Enum CreditUserId for credituserid
    /// </summary>
    [EnumMember(Value = "credituserid")]
    CreditUserId = 3,
    /// <summary>
    /// Enum FirmId for firmid
    /// </summary>
    [EnumMember(Value = "firmid")]
    FirmId = 4,
    /// <summary>
    /// Enum FileNumber for filenumber
    /// </summary>
    [EnumMember(Value = "filenumber")]
    FileNumber = 5,
    /// <summary>
    /// Enum FirstDescription for firstdesc
    /// </summary>
    [EnumMember(Value = "firstdesc")]
    FirstDescription = 6,
    /// <summary>
    /// Enum FirstDescriptionLong for firstdesclong
    /// </summary>
    [EnumMember(Value = "firstdesclong")]
    FirstDescriptionLong = 7,
    /// <summary>
    /// Enum SecondDescription for seconddesc
    /// </summary>
    [EnumMember(Value = "seconddesc")]
    SecondDescription = 8,
    /// <summary>
    /// Enum CustomDescription for customdesc
    /// </summary>
    [EnumMember(Value = "customdesc")]
    CustomDescription = 9,
    /// <summary>
    /// Enum MatterType for mattertype
    /// </summary>
    [EnumMember(Value = "mattertype")]
    MatterType = 10,
    /// <summary>
    /// Enum MatterStatus for matterstatus
    /// </summary>
    [EnumMember(Value = "matterstatus")]
    MatterStatus = 11,
    /// <summary>
    /// Enum IsCurrent for iscurrent
    /// </summary>
    [EnumMember(Value = "iscurrent")]
    IsCurrent = 12,
    /// <summary>
    /// Enum IsArchived for isarchived
    /// </summary>
    [EnumMember(Value = "isarchived")]
    IsArchived = 13,
    /// <summary>
    /// Enum DeleteCode for deleteCode
    /// </summary>
    [EnumMember(Value = "deleteCode")]
    DeleteCode = 14,
    /// <summary>
    /// Enum Accessible for accessible
    /// </summary>
    [EnumMember(Value = "accessible")]
    Accessible = 15,
    /// <summary>
    /// Enum InstructionDate for instructiondate
    /// </summary>
    [EnumMember(Value = "instructiondate")]
    InstructionDate = 16,
    /// <summary>
    /// Enum State for state
    /// </summary>
    [EnumMember(Value = "state")]
    State = 17,
    // The name the Leap connector's (146) client side gives the firm term (it sends the session's firm id); on the
    // wire it is FirmId's "firmid" (see AliasedEnumConverter).
    Firm_Name = FirmId  }
  /// <summary>
  /// Gets or Sets TermName
  /// </summary>
  [DataMember(Name="termName", EmitDefaultValue=false)]
  [JsonConverter(typeof(AliasedEnumConverter))]
  public TermNameEnum? TermName { get; set; }

  /// <summary>
  /// Gets or Sets TermValue
  /// </summary>
  [DataMember(Name="termValue", EmitDefaultValue=false)]
  public string TermValue { get; set; }
}
