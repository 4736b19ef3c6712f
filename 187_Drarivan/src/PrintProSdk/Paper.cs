/*
 * Wraps the paper sizes, paper bins and colour-management settings of a print worker, which is
 * identified by an IntPtr handle that every object keeps. Nothing is cached: names and counts are
 * asked of the worker each time a property is read, and each worker call's return code goes to
 * ErrorHandler.HandleError with the same handle. The collections build a new wrapper for each
 * index they are asked for. Icm is the exception: a plain holder of settings that is read from, or
 * written to, the worker in one go.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Drarivan.PrintProSdk
{
	/// <summary>One of the paper sizes a printer offers, by its index in the driver's list.</summary>
	public class Paper
	{
		/// <summary>
		/// The handle is only stored; nothing in these classes frees it.
		/// </summary>
		internal IntPtr _worker;
		internal int _num;

		internal Paper(IntPtr WorkerId, int PaperNum)
		{
			_worker = WorkerId;
			_num = PaperNum;
		}

		/// <summary>
		/// The list index, not the driver's paper id; SetPaperSize asks the worker to translate it.
		/// </summary>
		public int Id => _num;

		public virtual string Name
		{
			get
			{
				// The name is read from the worker on every access, and the return code goes to
				// HandleError before the name is returned.
				ErrorHandler.HandleError(_worker, WorkerImports.PP_PaperName(_worker, _num, out string name));
				return name;
			}
		}

		/// <summary>Makes this paper the current paper of the given PrintPro.</summary>
		internal virtual void SetPaperSize(PrintPro _printPro)
		{
			// Two steps: this paper's worker turns the index into the driver's paper id, then that
			// id is set on the given PrintPro's worker, which may be a different handle.
			ErrorHandler.HandleError(_worker, WorkerImports.PP_PaperID(_worker, _num, out int paper_id));
			ErrorHandler.HandleError(_worker, WorkerImports.PP_SetPaperSize(_printPro._worker, paper_id));
		}
	}

	/// <summary>One of the paper bins of a printer, by its index in the driver's list.</summary>
	public class PaperBin
	{
		private readonly IntPtr _worker;

		internal PaperBin(IntPtr WorkerId, int BinNum)
		{
			_worker = WorkerId;
			Id = BinNum;
		}

		/// <summary>
		/// Unlike with Paper, the bin index itself is all that PP_BinName needs; no translation to
		/// a driver id takes place.
		/// </summary>
		public int Id { get; }

		public string Name
		{
			get
			{
				ErrorHandler.HandleError(_worker, WorkerImports.PP_BinName(_worker, Id, out string name));
				return name;
			}
		}
	}

	/// <summary>The paper sizes the current printer offers.</summary>
	public class PaperCollection : IEnumerable<Paper>
	{
		private readonly IntPtr _worker;

		internal PaperCollection(IntPtr WorkerId)
		{
			_worker = WorkerId;
		}

		public int Count
		{
			get
			{
				// Asked of the worker on every read and never cached.
				ErrorHandler.HandleError(_worker, WorkerImports.PP_GetNumPapers(_worker, out int count));
				return count;
			}
		}

		/// <summary>
		/// Builds a Paper for any index without checking it against Count; the index is first used
		/// when a property calls the worker.
		/// </summary>
		public Paper this[int index] => new Paper(_worker, index);

		public IEnumerator<Paper> GetEnumerator()
		{
			// Count is read once, so a list of 3 yields indexes 0, 1 and 2 even if the worker's
			// count changes during the enumeration.
			int count = Count;
			for (int index = 0; index < count; index++)
				yield return this[index];
		}

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	/// <summary>The paper bins of the current printer.</summary>
	public class PaperBinCollection : IEnumerable<PaperBin>
	{
		private readonly IntPtr _worker;

		internal PaperBinCollection(IntPtr WorkerId)
		{
			_worker = WorkerId;
		}

		public int Count
		{
			get
			{
				ErrorHandler.HandleError(_worker, WorkerImports.PP_GetNumBins(_worker, out int count));
				return count;
			}
		}

		public PaperBin this[int index] => new PaperBin(_worker, index);

		public IEnumerator<PaperBin> GetEnumerator()
		{
			// Works like PaperCollection's enumerator: the count is read once, then one new
			// PaperBin is yielded per index.
			int count = Count;
			for (int index = 0; index < count; index++)
				yield return this[index];
		}

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	/// <summary>Image colour management settings of a print job.</summary>
	public class Icm
	{
		public IcmIntent Intent { get; set; }
		public IcmMethod Method { get; set; }
		/// <summary>
		/// The profile names start empty rather than null in a settings object built with new
		/// Icm().
		/// </summary>
		public string MonitorProfileName { get; set; } = string.Empty;
		public string PrinterProfileName { get; set; } = string.Empty;
		public IcmRenderIntent ProfileRenderIntent { get; set; }
		public bool WantProof { get; set; }

		public Icm()
		{
		}

		/// <summary>Reads the current settings of the worker.</summary>
		internal Icm(IntPtr worker, bool selectWhenDone)
		{
			// Each getter's return code goes to HandleError before the next getter runs, and the
			// properties are assigned only after all six reads.
			ErrorHandler.HandleError(worker, WorkerImports.PP_GetIcmIntent(worker, out IcmIntent intent));
			ErrorHandler.HandleError(worker, WorkerImports.PP_GetIcmMethod(worker, out IcmMethod method));
			ErrorHandler.HandleError(worker, WorkerImports.PP_GetIcmMonitorProfileName(worker, out string monitor_profile));
			ErrorHandler.HandleError(worker, WorkerImports.PP_GetIcmPrinterProfileName(worker, out string printer_profile));
			ErrorHandler.HandleError(worker, WorkerImports.PP_GetIcmProfileRenderIntent(worker, out IcmRenderIntent render_intent));
			ErrorHandler.HandleError(worker, WorkerImports.PP_GetIcmWantProof(worker, out bool want_proof));
			Intent = intent;
			Method = method;
			MonitorProfileName = monitor_profile;
			PrinterProfileName = printer_profile;
			ProfileRenderIntent = render_intent;
			WantProof = want_proof;
		}

		/// <summary>A copy of the given settings.</summary>
		internal Icm(Icm other, bool selectWhenDone)
		{
			// A copy made field by field, so later changes to either object do not reach the
			// other.
			Intent = other.Intent;
			Method = other.Method;
			MonitorProfileName = other.MonitorProfileName;
			PrinterProfileName = other.PrinterProfileName;
			ProfileRenderIntent = other.ProfileRenderIntent;
			WantProof = other.WantProof;
		}

		/// <summary>Hands every setting to the worker.</summary>
		internal void SetAllIcmValues(IntPtr worker)
		{
			// Writes all six settings in the order they are read, checking each call's return
			// code. Nothing is skipped for default values, so a new Icm sends zeros and empty
			// profile names.
			ErrorHandler.HandleError(worker, WorkerImports.PP_SetIcmIntent(worker, Intent));
			ErrorHandler.HandleError(worker, WorkerImports.PP_SetIcmMethod(worker, Method));
			ErrorHandler.HandleError(worker, WorkerImports.PP_SetIcmMonitorProfileName(worker, MonitorProfileName));
			ErrorHandler.HandleError(worker, WorkerImports.PP_SetIcmPrinterProfileName(worker, PrinterProfileName));
			ErrorHandler.HandleError(worker, WorkerImports.PP_SetIcmProfileRenderIntent(worker, ProfileRenderIntent));
			ErrorHandler.HandleError(worker, WorkerImports.PP_SetIcmWantProof(worker, WantProof));
		}
	}
}
