using System;

// The "Sessions" COM object, the root of the API object hierarchy, is
// instantiated via the ProgID passed to the Sessions class constructor.
// If this class is not in the Windows registry then Pathway will not be
// listed (or communicated with).
// The simplest way to search for it is via a command prompt:
//     reg query hkey_classes_root /s /f "Pathway.Sessions"
namespace CalneTix.Pathway
{
    /// <summary>
    /// Wrapper around Pathway COM object "Sessions".
    /// </summary>
    internal class Sessions : IDisposable
    {
        private bool _isDisposed;
        private Type _type;
        private dynamic _instance;

        /// <summary>
        /// Type.GetTypeFromProgID returns null when the ProgID is not registered, and
        /// CreateInstance then throws.
        /// </summary>
        internal Sessions()
        {
            // The "Sessions" is the root of the API object hierarchy.
            _type = Type.GetTypeFromProgID("Pathway.Sessions");
            _instance = Activator.CreateInstance(_type);
        }

        internal int Count
        {
            get
            {
                return _instance.Count;
            }
        }

        internal Application Item(int session_index)
        {
            // Each call wraps the COM item in a new Application object; session_index is 1 based,
            // as CreateSession uses it.
            return new Application(_instance.Item(session_index));
        }

        internal string Add(string database_name)
        {
            // Sessions are always added as this application type against an existing database.
            const string application_type_name = "UNIFACE";
            const bool use_existing_database = true;
            return _instance.Add(application_type_name, database_name, use_existing_database);
        }

        internal Application ItemFromSessionID(string session_id)
        {
            return new Application(_instance.ItemFromSessionID(session_id));
        }

        #region IDisposable

        public void Dispose()
        {
            if (!_isDisposed)
            {
                _instance = null;
                _isDisposed = true;
            }
        }

        #endregion IDisposable
    }
}
