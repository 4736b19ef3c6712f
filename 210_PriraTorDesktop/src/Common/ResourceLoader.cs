using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Threading;

namespace PriraTor.Desktop.Common
{
    internal class ResourceLoader
    {
        private readonly Assembly _currentAssembly;
        private readonly Assembly _satelliteAssembly;

        /// <summary>
        /// The UI culture is read once, when the object is created. A later change to the thread
        /// culture does not affect this object.
        /// </summary>
        public ResourceLoader()
        {
            CultureInfo uiCulture = Thread.CurrentThread.CurrentUICulture;
            _currentAssembly = Assembly.GetExecutingAssembly();

            try
            {
                // A culture with no satellite assembly leaves _satelliteAssembly null, and every
                // lookup then uses the main assembly.
                _satelliteAssembly = _currentAssembly.GetSatelliteAssembly(uiCulture);
            }
            catch (FileNotFoundException)
            {
                // no satellite assembly for this culture - fall back to the current assembly
            }

        }

        public Stream GetResourceStream(string name)
        {
            if (_satelliteAssembly == null)
            {
                return _currentAssembly.GetManifestResourceStream(name);
            }

            try
            {
                // A name missing from the satellite assembly may return null here rather than
                // throw. Both the null result and the exception fall back to the main assembly.
                return _satelliteAssembly.GetManifestResourceStream(name)
                    ?? _currentAssembly.GetManifestResourceStream(name);
            }
            catch (MissingManifestResourceException)
            {
                return _currentAssembly.GetManifestResourceStream(name);
            }
        }

    }
}
