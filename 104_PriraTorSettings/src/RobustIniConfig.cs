/*
 * Writes the whole INI content to a sibling temporary file first and only then swaps it into
 * place, so a failed write leaves the existing file untouched. An existing target is swapped in
 * with File.Replace and a backup that is deleted afterward, while a new target is moved into
 * place. Any exception is logged and reported as false.
 */
using System;
using System.IO;
using System.Text;
using Microsoft.Extensions.Logging;

namespace PriraTor.Settings
{
   public class RobustIniConfig : FileBasedIniConfig
   {
      public RobustIniConfig(ILogger logger) : base(logger)
      {
      }

      protected override bool SaveToFile(string file_path, Encoding encoding)
      {
         try
         {
            // ChangeExtension turns settings.ini into settings.~tmp, so two targets differing only
            // in extension share one temporary path.
            var transient = TransientSavePath(file_path);

            using (var writer = new StreamWriter(transient, false, encoding))
            {
               SaveInternal(writer);
            }
            // File.Replace requires the destination to exist, hence the separate move for a first
            // save.
            if (File.Exists(file_path))
            {
               ReplaceWithBackup(file_path, transient);
            }
            else
            {
               File.Move(transient, file_path);
            }

            return true;
         }
         catch (Exception ex)
         {
            _logger.LogError(ex, ex.Message);
            _logger.LogWarning("Error saving settings file '" + file_path + "'");
            return false;
         }
      }

      static void ReplaceWithBackup(string file_path, string transient_path)
      {
         var backup_path = TransientBackupPath(file_path);
         File.Replace(transient_path, file_path, backup_path);
         // The backup only guards the replace itself and is discarded once it succeeds.
         File.Delete(backup_path);
      }

      public static string TransientSavePath(string file_path)
      {
         return Path.ChangeExtension(file_path, ".~tmp");
      }

      public static string TransientBackupPath(string file_path)
      {
         return Path.ChangeExtension(file_path, ".~bak");
      }
   }
}
