/*
 * Subclasses AddinScope with a static factory and passes both ControlInfo lookups straight to
 * parentUri with their arguments unchanged.
 */
namespace Mivoza.Pdf.NETStandard
{
	partial class AspectScope : AddinScope
	{
		protected internal AspectScope(IconSite addressPosition, ConfigLayout activeWrapper)
			: base(addressPosition, activeWrapper) { }

		/// <summary>
		/// Returns the new scope typed as IconSite, the same factory signature AssemblyService
		/// uses.
		/// </summary>
		internal static IconSite EditDrive(IconSite addressPosition, ConfigLayout activeWrapper)
		{
			return new AspectScope(addressPosition, activeWrapper);
		}

		internal override ControlInfo CheckSymbol(ControlInfo addressPosition, int activeWrapper)
		{
			return parentUri.CheckSymbol(addressPosition, activeWrapper);
		}

		internal override ControlInfo ListDeployment(ControlInfo addressPosition, int activeWrapper)
		{
			return parentUri.ListDeployment(addressPosition, activeWrapper);
		}
	}
}
