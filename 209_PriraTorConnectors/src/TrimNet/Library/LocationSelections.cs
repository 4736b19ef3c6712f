/*
 * Two choices for which locations to select: all, or favourites only.
 */
namespace PriraTor.Connectors.TrimNet.Library
{
	public enum LocationSelections
	{
		SelectAll,
		SelectFavourites
	}
}
