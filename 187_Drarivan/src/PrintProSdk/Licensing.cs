/*
 * Each setter first stores its values in the internal fields and then passes them to the native
 * worker through WorkerImports. ErrorHandler turns any nonzero worker result into a
 * PrintProException. Because the fields are assigned first, they keep the values even when the
 * worker rejects them.
 */
using System;

namespace Drarivan.PrintProSdk
{
	/// <summary>
	/// Passes the application's unlock values to the worker and keeps them, so a copied printer can
	/// be unlocked with the same values.
	/// </summary>
	public class Licensing
	{
		private readonly IntPtr _worker;
		/// <summary>
		/// These stay zero or null until the matching Set call runs; being internal, they can be
		/// read anywhere in the assembly.
		/// </summary>
		internal uint _code1, _code2, _code3, _code4;
		internal string _solutionName;
		internal string _oemKey;

		internal Licensing(IntPtr worker)
		{
			_worker = worker;
		}

		public EvaluationMode EvaluationMode
		{
			get
			{
				// The result is checked before the mode is returned, so a failed read throws
				// instead of returning a meaningless mode.
				ErrorHandler.HandleError(_worker, WorkerImports.PP_GetEvaluationMode(_worker, out EvaluationMode mode));
				return mode;
			}
			set => ErrorHandler.HandleError(_worker, WorkerImports.PP_SetEvaluationMode(_worker, value));
		}

		public void SetSolutionName(string solutionName)
		{
			_solutionName = solutionName;
			ErrorHandler.HandleError(_worker, WorkerImports.PP_SetSolutionName(_worker, solutionName));
		}

		public void SetSolutionKey(uint key1, uint key2, uint key3, uint key4)
		{
			_code1 = key1; _code2 = key2; _code3 = key3; _code4 = key4;
			ErrorHandler.HandleError(_worker, WorkerImports.PP_SetSolutionKey(_worker, key1, key2, key3, key4));
		}

		public void SetOEMLicenseKey(string oemKey)
		{
			_oemKey = oemKey;
			ErrorHandler.HandleError(_worker, WorkerImports.PP_SetOEMLicenseKey(_worker, oemKey));
		}
	}
}
