/*
 * Forwards each call to parentUri after passing one int argument through
 * managerPosition.ResolveOptions, so the parent receives the mapped value instead of the caller's
 * own. ControlInfo arguments and all return values pass through unchanged. Instances are created
 * through EditDrive, which returns them typed as IconSite.
 */
namespace Mivoza.Pdf.NETStandard
{
	partial class AssemblyService : AddinScope
	{
		protected internal AssemblyService(IconSite addressPosition, ConfigLayout activeWrapper)
			: base(addressPosition, activeWrapper) { }

		/// <summary>
		/// Same factory shape as AspectScope.EditDrive; only the concrete type it creates differs.
		/// </summary>
		internal static IconSite EditDrive(IconSite addressPosition, ConfigLayout activeWrapper)
		{
			return new AssemblyService(addressPosition, activeWrapper);
		}

		/// <summary>
		/// Only the int is mapped; the ControlInfo reaches the parent as given.
		/// </summary>
		internal override ControlInfo CheckSymbol(ControlInfo addressPosition, int activeWrapper)
		{
			return parentUri.CheckSymbol(addressPosition, managerPosition.ResolveOptions(activeWrapper));
		}

		internal override ControlInfo ListDeployment(ControlInfo addressPosition, int activeWrapper)
		{
			return parentUri.ListDeployment(addressPosition, managerPosition.ResolveOptions(activeWrapper));
		}

		/// <summary>
		/// The result comes back as the parent returns it and is not mapped back through
		/// managerPosition.
		/// </summary>
		internal override int RebuildDevice(int addressPosition)
		{
			return parentUri.RebuildDevice(managerPosition.ResolveOptions(addressPosition));
		}

		internal override int DisconnectXmlFile(int addressPosition)
		{
			return parentUri.DisconnectXmlFile(managerPosition.ResolveOptions(addressPosition));
		}

		internal override int CopyIcon(int addressPosition)
		{
			return parentUri.CopyIcon(managerPosition.ResolveOptions(addressPosition));
		}

		internal override int DisposePath(int addressPosition)
		{
			return parentUri.DisposePath(managerPosition.ResolveOptions(addressPosition));
		}

		internal override int CleanBitmap(int addressPosition)
		{
			return parentUri.CleanBitmap(managerPosition.ResolveOptions(addressPosition));
		}

		internal override int CleanSelection(int addressPosition)
		{
			return parentUri.CleanSelection(managerPosition.ResolveOptions(addressPosition));
		}

		internal override int GenerateAction(int addressPosition)
		{
			return parentUri.GenerateAction(managerPosition.ResolveOptions(addressPosition));
		}

		internal override int PrintFile(int addressPosition)
		{
			return parentUri.PrintFile(managerPosition.ResolveOptions(addressPosition));
		}

		/// <summary>
		/// In the two-int forms only the second argument is mapped; the first reaches the parent
		/// unchanged.
		/// </summary>
		internal override int BatchBuildWindow(int addressPosition, int activeWrapper)
		{
			return parentUri.BatchBuildWindow(addressPosition, managerPosition.ResolveOptions(activeWrapper));
		}

		internal override int LoadCondition(int addressPosition, int activeWrapper)
		{
			return parentUri.LoadCondition(addressPosition, managerPosition.ResolveOptions(activeWrapper));
		}

	}
}
