/*
 * Holds an optional Guid of a batch to open.
 */
using System;

namespace PriraTor.Desktop.UI.Wpf.BatchManager
{
    internal class BatchManagerResult
    {
        public Guid? OpenBatchId { get; set; }
    }
}
