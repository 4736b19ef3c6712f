namespace PriraTor.Discovery;

/// <summary>
/// Up yields matches from the end of the text backwards.
/// </summary>
public enum SearchDirections { Up, Down }
