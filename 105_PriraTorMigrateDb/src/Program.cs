/*
 * Command-line entry point that either prints usage or validates merge arguments and hands them to
 * DatabaseMerger. Main picks the command from the first argument, ignoring case.
 * ParseAndExecuteMergeOptions scans the remaining arguments and checks the output path with
 * OutputPathIsValid as soon as it reads it. It then maps the merger's bool result to the process
 * exit code.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PriraTor.MigrateDb
{
    class Program
    {
        const int SUCCESS_CODE = 0;
        const int ERROR_CODE = -1;

        public static int Main(string[] args)
        {
            Console.WriteLine($"PriraTor Database Migration Tool");

            using var loggerFactory = LoggerFactory.Create(builder =>
            {
                builder.AddConsole();
            });

            ILogger logger = loggerFactory.CreateLogger("Program");

            // With no arguments at all, the tool exits with the error code without printing usage.
            if (args.Length == 0)
            {
                logger.LogWarning($"No arguments provided");
                return ERROR_CODE;
            }

            if (args[0].ToLower() == "help")
            {
                DisplayHelp();
                return SUCCESS_CODE;
            }


            if (args[0].ToLower() == "merge")
            {
                return ParseAndExecuteMergeOptions(args, logger) ? SUCCESS_CODE : ERROR_CODE;
            }

            logger.LogWarning("Unexpected command '{command}' provided", args[0]);

            return ERROR_CODE;
        }

        private static void DisplayHelp()
        {
            var executableName = Path.GetFileName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
            Console.WriteLine($"Usage: {executableName} merge {{path_to_db1}} -o {{output_path}}");
            Console.WriteLine($"   or: {executableName} merge {{path_to_db1}} {{path_to_db2}} -o {{output_path}}");
        }

        private static bool ParseAndExecuteMergeOptions(string[] args, ILogger logger)
        {
            string outputPath = null;
            var inputPaths = new List<string>();
            // Starting at index 1 skips the command word. '-o' may appear anywhere; if it is
            // repeated, each value is checked and the last one wins. For example, 'merge a.db b.db
            // -o out/m.db' gives two input paths and the output 'out/m.db'.
            for (var i = 1; i < args.Length; i++)
            {
                if (args[i] == "-o")
                {
                    i++;
                    // A trailing '-o' with no value becomes an empty string, which
                    // OutputPathIsValid rejects, so the index never runs past the array.
                    outputPath = (args.Length > i) ? args[i] : string.Empty;
                    if (!OutputPathIsValid(outputPath, logger))
                    {
                        return false;
                    }
                }
                else
                {
                    // Any other argument is taken as an input path, and parsing stops at the first
                    // one that is not an existing file.
                    if (File.Exists(args[i]))
                    {
                        inputPaths.Add(args[i]);
                    }
                    else
                    {
                        logger.LogWarning("File '{path}' does not exist", args[i]);
                        return false;
                    }
                }
            }

            // Null means '-o' never appeared, while a dangling '-o' gives an empty string instead.
            if (outputPath == null)
            {
                logger.LogWarning($"Missing output_path flag");
                return false;
            }

            // The paths are compared in lower case, so 'A.db' and 'a.db' count as one distinct
            // value against a count of 2 and are refused. An empty input list, as from 'merge -o
            // out/m.db', passes this check.
            if (inputPaths.Select(v => v.ToLower()).Distinct().Count() < inputPaths.Count)
            {
                logger.LogWarning("Duplicate input paths detected in arguments {args}", String.Join(" ", args));
                return false;
            }

            var merger = new DatabaseMerger(inputPaths, outputPath, logger);
            return merger.Merge();
        }

        private static bool OutputPathIsValid(string path, ILogger logger)
        {
            if (String.IsNullOrWhiteSpace(path))
            {
                logger.LogWarning("Invalid output file provided '{path}'", path);
                return false;
            }

            // A bare file name such as 'm.db' has an empty directory part, which Directory.Exists
            // reports as missing, so the output path must include a directory.
            if (!Directory.Exists(Path.GetDirectoryName(path)))
            {
                logger.LogWarning("Directory '{path}' does not exist", Path.GetDirectoryName(path));
                return false;
            }

            if (File.Exists(path))
            {
                logger.LogWarning("Output file '{path}' already exists", path);
                return false;
            }

            if (Path.GetExtension(path).ToLower() != ".db")
            {
                logger.LogWarning("Output file '{path}' uses the extension '{ext}' instead of '.db'", path, Path.GetExtension(path));
                return false;
            }

            return true;
        }
    }
}
