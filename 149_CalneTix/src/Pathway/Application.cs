/*
 * Wraps an object handed in at construction and exposes a fixed set of operations on it. Each
 * operation forwards its arguments, in the same order, to the same-named member of that object
 * through dynamic binding, so member lookup and argument matching happen only at run time. Each
 * result comes back as a dynamic value and is converted to the declared int or string return type.
 * After Dispose the wrapped reference is null, so each forwarding call then fails at run time.
 */
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;

namespace CalneTix.Pathway
{
    internal class Application : IDisposable
    {
        
        private Type _type;
        /// <summary>
        /// Held as dynamic so each call below is bound against the object's actual runtime type. It
        /// is null once Dispose has run.
        /// </summary>
        private dynamic _instance;
        private bool _isDisposed;


        /// <summary>
        /// Private, so a wrapper can only be created around an existing instance.
        /// </summary>
        private Application() { }

        internal Application(dynamic instance)
        {
            // A null instance throws here, because GetType is bound on it at run time.
            _type = instance.GetType();
            _instance = instance;
        }

        internal void Minimise()
        {
            _instance.Minimise();
        }

        internal void Maximise()
        {
            _instance.Maximise();
        }

        internal int GetWindowHandle()
        {
            return _instance.GetWindowHandle();
        }

        internal void Quit()
        {
            _instance.Quit();
        }

        internal int SelectEntity(string module_id, string entity_name, int interactive, string primary_key)
        {
            // interactive is a by-value parameter here. Any value the callee writes back through
            // ref stays in this local copy and never reaches the caller.
            return _instance.SelectEntity(module_id, entity_name, ref interactive, primary_key);
        }

        internal int DOCSelect()
        {
            return _instance.DOCSelect();
        }

        public int DOCMetaData(string metadata_type, string module_id, string entity_name, ref int primary_key)
        {
            // The ref is passed straight through, so a primary_key updated by the callee reaches
            // the caller.
            return _instance.DOCMetaData(metadata_type, module_id, entity_name, ref primary_key);
        }

        public int DOCACRRequest(string document_location, ref int name_identity_tpk, string field_list, string list_separator)
        {
            // name_identity_tpk is forwarded by ref, so the caller sees any value the callee
            // writes to it.
            return _instance.DOCACRRequest(document_location, ref name_identity_tpk, field_list, list_separator);
        }

        public int CreateACRRequest(bool interactive, string request_type, string requestor_type, string note, 
            string field_list, string list_separator, string field_separator)
        {
            return _instance.CreateACRRequest(interactive, request_type, requestor_type, note, field_list, list_separator, field_separator);
        }

        internal int GetDatabaseName()
        {
            return _instance.GetDatabaseName();
        }

        internal int GetResult(ref int result_id, out string result_string)
        {
            // result_id and result_string are both forwarded, so the callee's updates to either
            // reach the caller.
            return _instance.GetResult(ref result_id, out result_string);
        }

        internal string GetResultOnly(ref int result_id)
        {
            return _instance.GetResultOnly(ref result_id);
        }

        internal string GetError(ref int result_id)
        {
            return _instance.GetError(ref result_id);
        }

        internal int CreateLink(string LocalApplication, string RoleTypeApplication, string RoleTypeNumber, 
            string ApplicationTPK, string LocalTPK, int Interactive)
        {
            // Interactive is a by-value parameter. As in SelectEntity, a value written back
            // through ref is lost to the caller.
            return _instance.CreateLink(LocalApplication, RoleTypeApplication, RoleTypeNumber, ApplicationTPK, LocalTPK, ref Interactive);
        }

        internal int RetrAllLink(string localApplication, string roleTypeApplication, string roleTypeNumber, string applicationTpk, string applicationEntity)
        {
            return _instance.RetrAllLink(localApplication, roleTypeApplication, roleTypeNumber, applicationTpk, applicationEntity);
        }

        internal int RetrieveLocalLinks(string localApplication, string roleTypeApplication,
            string localTpk, string localEntity, string roleTypeNumber)
        {
            return _instance.RetrieveLocalLinks(localApplication, roleTypeApplication, localTpk, localEntity, roleTypeNumber);
        }

        internal int DeleteLink(string LocalApplication, string RoleTypeApplication, string RoleTypeNumber, string ApplicationTPK, string LocalTPK)
        {
            return _instance.DeleteLink(LocalApplication, RoleTypeApplication, RoleTypeNumber, ApplicationTPK, LocalTPK);
        }
        
        internal int GetItem(out string Target, string List, int Index)
        {
            // Target is assigned by the callee through the forwarded out argument.
            return _instance.GetItem(out Target, List, Index);
        }

        internal int GetItemID(out string Target, string List, string Index)
        {
            return _instance.GetItemID(out Target, List, Index);
        }

        internal int InfoForm(string local_application, string entity, string tpk)
        {
            return _instance.InfoForm(local_application, entity, tpk);
        }

        public void Dispose()
        {
            // The flag makes repeated Dispose calls harmless. Only the reference is dropped; no
            // method is called on the instance.
            if (!_isDisposed)
            {
                _instance = null;
                _isDisposed = true;
            }
        }
    }
}
