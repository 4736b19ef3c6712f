// Stand-in for the Visual Studio Tools for Office runtime (Microsoft.Office.Tools): the add-in base
// class, factories and form-region collections the Outlook add-in (001) uses. Office, which loads
// add-ins through this runtime, does not run here: a host program creates the add-in with a factory
// and a service provider that hands out the host items (the Outlook Application), then calls
// Initialize, OnStartup and GetRibbonExtensibility in the order Office does. There are no form regions.
using System;
using System.Collections.Generic;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;

namespace Microsoft.Office.Tools
{
    public class Factory
    {
        private readonly Ribbon.RibbonFactory _ribbonFactory = new Ribbon.RibbonFactory();

        public Ribbon.RibbonFactory GetRibbonFactory() => _ribbonFactory;
    }
}

namespace Microsoft.Office.Tools.Outlook
{
    public class Factory : Microsoft.Office.Tools.Factory
    {
    }

    public interface IFormRegion
    {
    }

    public abstract class FormRegionCollectionBase : System.Collections.ObjectModel.ReadOnlyCollection<IFormRegion>
    {
        protected FormRegionCollectionBase(IList<IFormRegion> list) : base(list)
        {
        }
    }

    public abstract class OutlookAddInBase
    {
        private readonly IServiceProvider _serviceProvider;

        protected OutlookAddInBase(Factory factory, IServiceProvider serviceProvider, string primaryCookie, string identifier)
        {
            _serviceProvider = serviceProvider;
        }

        public event EventHandler Startup;
        public event EventHandler Shutdown;

        /// <summary>The host item of the given type, from the host's service provider.</summary>
        protected T GetHostItem<T>(Type type, string primaryCookie) => (T)_serviceProvider.GetService(type);

        public virtual void Initialize()
        {
        }

        public void OnStartup() => Startup?.Invoke(this, EventArgs.Empty);

        public void OnShutdown() => Shutdown?.Invoke(this, EventArgs.Empty);

        /// <summary>Office asks for the ribbon object once, after startup.</summary>
        public IRibbonExtensibility GetRibbonExtensibility() => CreateRibbonExtensibilityObject();

        protected virtual IRibbonExtensibility CreateRibbonExtensibilityObject() => null;

        public IList<IFormRegion> GetFormRegions() => new List<IFormRegion>();

        public FormRegionCollectionBase GetFormRegions(Explorer explorer, Type type) =>
            (FormRegionCollectionBase)Activator.CreateInstance(type, new List<IFormRegion>());

        public FormRegionCollectionBase GetFormRegions(Inspector inspector, Type type) =>
            (FormRegionCollectionBase)Activator.CreateInstance(type, new List<IFormRegion>());
    }
}
