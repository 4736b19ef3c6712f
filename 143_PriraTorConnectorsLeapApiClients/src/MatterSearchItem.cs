using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Microsoft.VisualBasic;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

/// <summary>
/// Matter search result implementing IMatter. Most JSON names are lower case ("actinguserid",
/// "filenumber"), but "matterId" and "deleteCode" are camelCase. These names match the string
/// values in MatterSearchTerm.TermNameEnum, so both have to be changed together. ResponsibleUserId
/// has no matching term name.
/// </summary>
[DataContract]
public  class MatterSearchItem : IMatter {
  /// <summary>
  /// Gets or Sets MatterId
  /// </summary>
  [DataMember(Name="matterId", EmitDefaultValue=false)]
  public Guid? MatterId { get; set; }

  /// <summary>
  /// Gets or Sets ActingUserId
  /// </summary>
  [DataMember(Name="actinguserid", EmitDefaultValue=false)]
  public Guid? ActingUserId { get; set; }

  /// <summary>
  /// Gets or Sets AssistingUserId
  /// </summary>
  [DataMember(Name="assistinguserid", EmitDefaultValue=false)]
  public Guid? AssistingUserId { get; set; }

  /// <summary>
  /// Gets or Sets CreditUserId
  /// </summary>
  [DataMember(Name="credituserid", EmitDefaultValue=false)]
  public Guid? CreditUserId { get; set; }

  /// <summary>
  /// Gets or Sets ResponsibleUserId
  /// </summary>
  [DataMember(Name="responsibleuserid", EmitDefaultValue=false)]
  public Guid? ResponsibleUserId { get; set; }

  /// <summary>
  /// Gets or Sets FirmId
  /// </summary>
  [DataMember(Name="firmid", EmitDefaultValue=false)]
  public Guid? FirmId { get; set; }

  /// <summary>
  /// Gets or Sets FileNumber
  /// </summary>
  [DataMember(Name="filenumber", EmitDefaultValue=false)]
  public string FileNumber { get; set; }

  /// <summary>
  /// Gets or Sets FirstDescription
  /// </summary>
  [DataMember(Name="firstdesc", EmitDefaultValue=false)]
  public string FirstDescription { get; set; }

  /// <summary>
  /// Gets or Sets FirstDescriptionLong
  /// </summary>
  [DataMember(Name="firstdesclong", EmitDefaultValue=false)]
  public string FirstDescriptionLong { get; set; }

  /// <summary>
  /// Gets or Sets SecondDescription
  /// </summary>
  [DataMember(Name="seconddesc", EmitDefaultValue=false)]
  public string SecondDescription { get; set; }

  /// <summary>
  /// Gets or Sets CustomDescription
  /// </summary>
  [DataMember(Name="customdesc", EmitDefaultValue=false)]
  public string CustomDescription { get; set; }

  /// <summary>
  /// Gets or Sets MatterType
  /// </summary>
  [DataMember(Name="mattertype", EmitDefaultValue=false)]
  public string MatterType { get; set; }

  /// <summary>
  /// Gets or Sets MatterStatus
  /// </summary>
  [DataMember(Name="matterstatus", EmitDefaultValue=false)]
  public string MatterStatus { get; set; }

  /// <summary>
  /// Gets or Sets IsCurrent
  /// </summary>
  [DataMember(Name="iscurrent", EmitDefaultValue=false)]
  public bool? IsCurrent { get; set; }

  /// <summary>
  /// Gets or Sets IsArchived
  /// </summary>
  [DataMember(Name="isarchived", EmitDefaultValue=false)]
  public bool? IsArchived { get; set; }

  /// <summary>
  /// Gets or Sets DeleteCode
  /// </summary>
  [DataMember(Name="deleteCode", EmitDefaultValue=false)]
  public int? DeleteCode { get; set; }

  /// <summary>
  /// Gets or Sets Accessible
  /// </summary>
  [DataMember(Name="accessible", EmitDefaultValue=false)]
  public bool? Accessible { get; set; }

  /// <summary>
  /// Gets or Sets InstructionDate
  /// </summary>
  [DataMember(Name="instructiondate", EmitDefaultValue=false)]
  public DateTime? InstructionDate { get; set; }

  /// <summary>
  /// Gets or Sets State
  /// </summary>
  [DataMember(Name="state", EmitDefaultValue=false)]
  public string State { get; set; }
}
