using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Microsoft.VisualBasic;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

/// <summary>
/// Write-side archive. It has the same keys as MattersReadArchive, and null members are left out of
/// the request.
/// </summary>
[DataContract]
public  class MattersWriteArchive {
  /// <summary>
  /// Gets or Sets IsArchived
  /// </summary>
  [DataMember(Name="isArchived", EmitDefaultValue=false)]
  public bool? IsArchived { get; set; }

  /// <summary>
  /// Gets or Sets ArchiveNumber
  /// </summary>
  [DataMember(Name="archiveNumber", EmitDefaultValue=false)]
  public string ArchiveNumber { get; set; }

  /// <summary>
  /// Gets or Sets ArchiveDate
  /// </summary>
  [DataMember(Name="archiveDate", EmitDefaultValue=false)]
  public DateTime? ArchiveDate { get; set; }

  /// <summary>
  /// Gets or Sets BoxNumber
  /// </summary>
  [DataMember(Name="boxNumber", EmitDefaultValue=false)]
  public string BoxNumber { get; set; }

  /// <summary>
  /// Gets or Sets ArchivedBy
  /// </summary>
  [DataMember(Name="archivedBy", EmitDefaultValue=false)]
  public string ArchivedBy { get; set; }

  /// <summary>
  /// Gets or Sets DateOfDestruction
  /// </summary>
  [DataMember(Name="dateOfDestruction", EmitDefaultValue=false)]
  public DateTime? DateOfDestruction { get; set; }
}
