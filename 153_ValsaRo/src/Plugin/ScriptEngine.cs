using System.Reflection;
using Microsoft.CodeAnalysis.CSharp.Scripting;
using Microsoft.CodeAnalysis.Scripting;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValsaRo.Plugin
{
    /// <summary>
    /// Compiles and runs C# script text through Roslyn scripting. The Scripts cache is keyed by the
    /// exact code text, so two strings that differ only in whitespace compile separately. The
    /// dictionary is static and has no locking.
    /// </summary>
    public static class ScriptEngine
    {
        public static readonly Dictionary<string, Script> Scripts = new Dictionary<string, Script>();

        private static IEnumerable<Assembly> _references;

        /// <summary>
        /// With use_cache set, each distinct code string is compiled once and reused afterwards.
        /// Without it, every call compiles afresh. .Result blocks the calling thread until the
        /// script finishes and wraps any script exception in an AggregateException.
        /// </summary>
        public static T ExecuteScript<T>(string code, object globals, Type globals_type, bool use_cache)
        {
            if (use_cache)
            {
                if (!Scripts.ContainsKey(code))
                {
                    var script = CSharpScript.Create<T>(code, GetScriptOptions(), globalsType: globals_type);
                    Scripts.Add(code, script);
                }

                // The cached script may have been stored with a different T or through PreCompile,
                // which stores an untyped Script<object> without globals, so it is run untyped (with
                // the globals only where it takes them) and its value cast to T.
                var cachedScript = Scripts[code];
                return (T)cachedScript.RunAsync(cachedScript.GlobalsType == null ? null : globals).Result.ReturnValue;
            }

            var quickScript = CSharpScript.Create<T>(code, GetScriptOptions(), globalsType: globals_type);
            return quickScript.RunAsync(globals).Result.ReturnValue;
        }
        
        /// <summary>
        /// Dictionary.Add throws if this exact code is already cached, so each script may be
        /// precompiled only once. A later ExecuteScript call casts the script's return value to its T.
        /// </summary>
        public static void PreCompile(string code)
        {
            var script = CSharpScript.Create(code, GetScriptOptions());
            script.Compile();
            Scripts.Add(code, script);
        }

        private static ScriptOptions GetScriptOptions()
        {
            if (_references == null)
            {
                // Dynamic assemblies and those with no file location cannot be passed as metadata
                // references, so both kinds are excluded. The query is deferred, so it is
                // enumerated again on each GetScriptOptions call and picks up assemblies loaded
                // since the first call.
                _references = AppDomain.CurrentDomain.GetAssemblies().Where(assembly => !assembly.IsDynamic && assembly.Location != string.Empty);
            }

            return ScriptOptions.Default.WithReferences(_references);
        }
    }
}
