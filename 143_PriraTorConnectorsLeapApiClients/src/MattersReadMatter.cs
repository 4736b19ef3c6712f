using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Microsoft.VisualBasic;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

/// <summary>
/// Full matter as read. All members except Description drop null values on output.
/// </summary>
[DataContract]
public  class MattersReadMatter {
  /// <summary>
  /// Gets or Sets MatterId
  /// </summary>
  [DataMember(Name="matterId", EmitDefaultValue=false)]
  public Guid? MatterId { get; set; }

  /// <summary>
  /// Gets or Sets DefinableTables
  /// </summary>
  [DataMember(Name="definableTables", EmitDefaultValue=false)]
  public List<MattersReadDefinableTable> DefinableTables { get; set; }

  /// <summary>
  /// Gets or Sets Cards
  /// </summary>
  [DataMember(Name="cards", EmitDefaultValue=false)]
  public List<MattersReadCard> Cards { get; set; }

  /// <summary>
  /// Gets or Sets MatterTypeId
  /// </summary>
  [DataMember(Name="matterTypeId", EmitDefaultValue=false)]
  public string MatterTypeId { get; set; }

  /// <summary>
  /// Gets or Sets Deleted
  /// </summary>
  [DataMember(Name="deleted", EmitDefaultValue=false)]
  public bool? Deleted { get; set; }

  /// <summary>
  /// Gets or Sets NoFileCreated
  /// </summary>
  [DataMember(Name="noFileCreated", EmitDefaultValue=false)]
  public bool? NoFileCreated { get; set; }

  /// <summary>
  /// Gets or Sets Financial
  /// </summary>
  [DataMember(Name="financial", EmitDefaultValue=false)]
  public MattersReadFinancial Financial { get; set; }

  /// <summary>
  /// Gets or Sets State
  /// </summary>
  [DataMember(Name="state", EmitDefaultValue=false)]
  public string State { get; set; }

  /// <summary>
  /// Gets or Sets Title
  /// </summary>
  [DataMember(Name="title", EmitDefaultValue=false)]
  public MattersReadTitle Title { get; set; }

  /// <summary>
  /// Gets or Sets Substitution
  /// </summary>
  [DataMember(Name="substitution", EmitDefaultValue=false)]
  public MattersReadSubstitution Substitution { get; set; }

  /// <summary>
  /// Gets or Sets CustomDescription
  /// </summary>
  [DataMember(Name="customDescription", EmitDefaultValue=false)]
  public string CustomDescription { get; set; }

  /// <summary>
  /// Gets or Sets CriticalDates
  /// </summary>
  [DataMember(Name="criticalDates", EmitDefaultValue=false)]
  public List<MattersReadCriticalDate> CriticalDates { get; set; }

  /// <summary>
  /// Gets or Sets _File
  /// </summary>
  [DataMember(Name="file", EmitDefaultValue=false)]
  public MattersReadFile _File { get; set; }

  /// <summary>
  /// Gets or Sets Staff
  /// </summary>
  [DataMember(Name="staff", EmitDefaultValue=false)]
  public MattersReadStaff Staff { get; set; }

  /// <summary>
  /// Gets or Sets InvoiceFixed
  /// </summary>
  [DataMember(Name="invoiceFixed", EmitDefaultValue=false)]
  public bool? InvoiceFixed { get; set; }

  /// <summary>
  /// Gets or Sets InvoiceFixedAmount
  /// </summary>
  [DataMember(Name="invoiceFixedAmount", EmitDefaultValue=false)]
  public double? InvoiceFixedAmount { get; set; }

  /// <summary>
  /// Gets or Sets ReferrerCard
  /// </summary>
  [DataMember(Name="referrerCard", EmitDefaultValue=false)]
  public MattersReadReferrerCard ReferrerCard { get; set; }

  /// <summary>
  /// Gets or Sets TaxFree
  /// </summary>
  [DataMember(Name="taxFree", EmitDefaultValue=false)]
  public bool? TaxFree { get; set; }

  /// <summary>
  /// Gets or Sets Acl
  /// </summary>
  [DataMember(Name="acl", EmitDefaultValue=false)]
  public MattersReadAcl Acl { get; set; }

  /// <summary>
  /// Gets or Sets Archive
  /// </summary>
  [DataMember(Name="archive", EmitDefaultValue=false)]
  public MattersReadArchive Archive { get; set; }

  /// <summary>
  /// Gets or Sets Description
  /// </summary>
  [DataMember(Name="description")]
  public DescriptionLDPVRM Description { get; set; }
}
