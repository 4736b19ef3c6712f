/*
 * Holds one RegoPoint match: search and found areas, text, confidence, match percentage and a
 * 180-degree rotation flag.
 */
using System.Drawing;
using PriraTor.Recognition.Barcode;

namespace PriraTor.Kfis.Models;

public class RegoPointMatch
{
    public Rectangle SearchArea { get; set; }

    public string Text { get; set; }
    
    public Rectangle Area { get; set; }
    
    public int Confidence { get; set; }

    public bool IsRotated180 { get; set; }

    public decimal MatchPercentage { get; set; }
}
