/*
 * Plain data holder with id, name, generated and type text fields.
 */
using System;

namespace PriraTor.WebApps.FileManagement.Bundle.Indexed.Dto
{
    internal class IndexDto
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Generated { get; set; }
        public string Type { get; set; }

    }
}
