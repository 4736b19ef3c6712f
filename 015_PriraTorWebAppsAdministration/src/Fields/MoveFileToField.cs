/*
 * A field offering a list of named file locations, each with a display name and a location string.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.Fields
{
    public class MoveFileToField : Field
    {
        public List<MoveFileLocation> Locations { get; set; }
    }

    public class MoveFileLocation
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Location { get; set; }
    }
}
