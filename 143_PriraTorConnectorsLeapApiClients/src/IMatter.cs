/*
 * Defines the properties of a matter record. The identifier, both flags and the instruction date
 * are nullable, so an implementation can leave them unset instead of holding default values.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

public interface IMatter {
	Guid? MatterId           { get; set; }
	string FileNumber        { get; set; }
	string FirstDescription  { get; set; }
	string SecondDescription { get; set; }
	string CustomDescription { get; set; }
	string MatterStatus      { get; set; }
	bool? IsCurrent          { get; set; }
	bool? IsArchived         { get; set; }
	DateTime? InstructionDate { get; set; }
	string State             { get; set; }
	string MatterType        { get; set; }
}
