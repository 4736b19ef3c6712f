/*
 * Holds the full body of a recurring matter: its name, the matter itself, cards, two kinds of
 * document list, the creation date, fees and cost recoveries.
 */
namespace PriraTor.Connectors.Leap.ApiClients.Models;

using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

[DataContract]
public class RecurringMatterRecurringMatter
{
    [DataMember(Name = "name", EmitDefaultValue = false)]
    public string? Name { get; set; }

    [DataMember(Name = "matter", EmitDefaultValue = false)]
    public RecurringMatter? Matter { get; set; }

    [DataMember(Name = "cards", EmitDefaultValue = false)]
    public List<RecurringMatterCards>? Cards { get; set; }

    /// <summary>
    /// The two lists hold different types: "documentRecords" takes RecurringMatterDocument entries,
    /// while "documents" takes RecurringMatterMatterDocument entries.
    /// </summary>
    [DataMember(Name = "documentRecords", EmitDefaultValue = false)]
    public List<RecurringMatterDocument>? DocumentRecords { get; set; }

    [DataMember(Name = "documents", EmitDefaultValue = false)]
    public List<RecurringMatterMatterDocument>? Documents { get; set; }

    [DataMember(Name = "createDate", EmitDefaultValue = false)]
    public DateTime? CreateDate { get; set; }

    /// <summary>
    /// As with every list here, null drops the key, while an empty list is still sent as an empty
    /// array.
    /// </summary>
    [DataMember(Name = "fees", EmitDefaultValue = false)]
    public List<RecurringMatterFee>? Fees { get; set; }

    [DataMember(Name = "costRecoveries", EmitDefaultValue = false)]
    public List<RecurringMatterCostRecovery>? CostRecoveries { get; set; }
}
