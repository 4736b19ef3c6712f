/*
 * A typed list of department entries. XML serialization fills it from repeated elements.
 */
using System.Collections.Generic;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    public class AvailableDepartments : List<AvailableDeptAvailableData>
    {
    }
}
