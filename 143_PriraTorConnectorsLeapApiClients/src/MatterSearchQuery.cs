/*
 * Request body for a matter search: its one member is the list of MatterSearchTerm entries,
 * serialized under SearchTerms.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Microsoft.VisualBasic;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

/// <summary>
/// Because EmitDefaultValue is false, a null list is left out of the output rather than written as
/// null.
/// </summary>
[DataContract]
public  class MatterSearchQuery {
  /// <summary>
  /// Gets or Sets SearchTerms
  /// </summary>
  [DataMember(Name="SearchTerms", EmitDefaultValue=false)]
  public List<MatterSearchTerm> SearchTerms { get; set; }
}
