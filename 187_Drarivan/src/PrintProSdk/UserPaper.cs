/*
 * Represents a user paper by number, naming it from that number and applying that number to a
 * PrintPro's worker as its paper size.
 */
using System;

namespace Drarivan.PrintProSdk {
	public class UserPaper : Paper {
		internal UserPaper(IntPtr WorkerId, int PaperNum) : base(WorkerId, PaperNum) {
			_worker = WorkerId;
			_num = PaperNum;
		}

		override public string Name {
			get { return string.Format("UserPaper #{0}", _num); }
		}

		internal override void SetPaperSize(PrintPro _printPro) {
			ErrorHandler.HandleError(_worker, WorkerImports.PP_SetPaperSize(_printPro._worker, _num));
		}
	}
}
