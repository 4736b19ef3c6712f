/*
 * Holds one discovery profile's outcome for a search area: the OCR lines read, every match found,
 * the chosen primary match and a success flag.
 */
using System.Collections.Generic;
using System.Drawing;
using PriraTor.Configuration.Models;
using PriraTor.Recognition.Text;

namespace PriraTor.Discovery
{
    public class DiscoveryProfileResult
    {
        public required DiscoveryProfileConfiguration Profile { get; init; }
        public Rectangle SearchArea { get; init; }

        public OcrLineList OcrLines { get; set; }

        public List<DiscoverResult> Matches { get; } = new List<DiscoverResult>();
        public DiscoverResult PrimaryMatch {get;set;}

        public bool Success { get; set; }
    }
}
