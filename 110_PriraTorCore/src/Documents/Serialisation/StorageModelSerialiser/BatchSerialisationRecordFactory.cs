/*
 * Builds a history record for the current save, stamped with the current instant in ISO form, the
 * application version, the Windows user name and full name, and the machine name.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Environment.Windows;
using NodaTime.Text;

namespace PriraTor.Core.Documents.Serialisation.StorageModelSerialiser;

public static class BatchSerialisationRecordFactory
{
	public static BatchSerialisationRecordStorageModel GenerateCurrentHistory()
	{
		// A null application version is stored as an empty string, and each new record starts with
		// Kept false and an empty KeptReason.
		var history = new BatchSerialisationRecordStorageModel
		{
			Saved = InstantPattern.ExtendedIso.Format(NodaTime.SystemClock.Instance.GetCurrentInstant()),
			Version = ApplicationInstance.ApplicationInfo.FullVersion ?? "",
			UserName = System.Environment.UserName,
			UserFullName = WindowsSystemInfo.Instance.UserFullName,
			MachineName = System.Environment.MachineName,
			Kept = false,
			KeptReason = string.Empty,
		};
		return history;
	}
}
