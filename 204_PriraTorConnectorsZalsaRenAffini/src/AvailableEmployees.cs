/*
 * A typed list of employee entries. XML serialization fills it from repeated elements.
 */
using System.Collections.Generic;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    public class AvailableEmployees : List<AvailableEmpAvailableData>
    {
    }
}
