// The host's part for the Outlook add-in (001), since Outlook does not run here: it loads the add-in
// assembly, creates its add-in class with the Office tools factory and an Outlook application whose
// explorer selects the given items, starts it, asks it for its ribbon markup and calls the markup's
// callbacks by name, as Office does.
using System;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools.Outlook;

namespace OutlookAddIn.Host
{
    public sealed class AddInHost : IServiceProvider
    {
        private readonly Application _application;

        private AddInHost(Application application)
        {
            _application = application;
        }

        public OutlookAddInBase AddIn { get; private set; }
        public IRibbonExtensibility Ribbon { get; private set; }
        public XDocument RibbonMarkup { get; private set; }

        /// <summary>
        /// Loads the add-in class <paramref name="entryPoint"/> of <paramref name="assemblyName"/> (as an add-in's manifest
        /// names them) into an Outlook whose explorer selects <paramref name="selection"/>.
        /// </summary>
        public static AddInHost Load(string assemblyName, string entryPoint, params object[] selection)
        {
            var host = new AddInHost(new Application(new Explorer(new Selection(selection))));
            var addInType = Assembly.Load(assemblyName).GetType(entryPoint, throwOnError: true);
            host.AddIn = (OutlookAddInBase)Activator.CreateInstance(addInType, new Factory(), host);
            host.AddIn.Initialize();
            host.AddIn.OnStartup();
            host.Ribbon = host.AddIn.GetRibbonExtensibility();
            host.RibbonMarkup = XDocument.Parse(host.Ribbon.GetCustomUI("Microsoft.Outlook.Explorer"));
            host.Invoke(host.RibbonMarkup.Root.Attribute("onLoad").Value, new LoadedRibbon());
            return host;
        }

        public object GetService(Type serviceType) => serviceType == typeof(Application) ? _application : null;

        /// <summary>The control of the markup with this id.</summary>
        public Control ControlOf(string id)
        {
            var element = RibbonMarkup.Descendants().Single(e => (string)e.Attribute("id") == id);
            return new Control(id, (string)element.Attribute("tag"), element);
        }

        /// <summary>Calls the callback that the control's <paramref name="attribute"/> names, with the control first.</summary>
        public object Callback(string controlId, string attribute, params object[] args)
        {
            var control = ControlOf(controlId);
            return Invoke(control.Markup.Attribute(attribute).Value, new object[] { control }.Concat(args).ToArray());
        }

        private object Invoke(string callback, params object[] args)
        {
            var method = Ribbon.GetType().GetMethod(callback, BindingFlags.Public | BindingFlags.Instance)
                ?? throw new MissingMethodException(Ribbon.GetType().Name, callback);
            return method.Invoke(Ribbon, args);
        }

        public sealed class Control : IRibbonControl
        {
            internal Control(string id, string tag, XElement markup)
            {
                Id = id;
                Tag = tag;
                Markup = markup;
            }

            public string Id { get; }
            public string Tag { get; }
            internal XElement Markup { get; }
        }

        private sealed class LoadedRibbon : IRibbonUI
        {
        }
    }
}
