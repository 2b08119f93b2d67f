/*
 * Appends timestamped lines to one text log whose path lives in a static field shared by every
 * call. SetLogFilePath resolves that path and, unless appending, empties the file. WriteLine falls
 * back to the default log when the file is missing, and if writing throws it starts a new log
 * under an altered name.
 */
using System;
using System.IO;

namespace DSShared {
    public static partial class LogFile {
        private static string AppendPath;
        /// <summary>
        /// Null means the current directory; an existing directory gets the default file name;
        /// anything else is used as the file path itself.
        /// </summary>
        public static void SetLogFilePath(string path, bool append = false) {
            if (path == null) {
                AppendPath = Path.Combine(Directory.GetCurrentDirectory(), "dsdecmp-log.txt");
            } else if (Directory.Exists(path)) {
                AppendPath = Path.Combine(path, "dsdecmp-log.txt");
            } else {
                AppendPath = path;
            }
            if (!append) {
                // File.Create truncates an existing file; the empty using block only releases the
                // handle.
                CreateLog();
            }
        }

        private static void CreateLog() {
            using (FileStream stream = File.Create(AppendPath)) {
            }
        }

        public static void WriteLine(string line) {
            string text = null;
            try {
                // Captured before any file work so the fallback log records the same time.
                text = DateTime.Now.ToString();
                if (!File.Exists(AppendPath)) {
                    SetLogFilePath(null);
                }
                using (FileStream stream = File.Open(AppendPath, FileMode.Append, FileAccess.Write)) {
                    using (StreamWriter writer = new StreamWriter(stream)) {
                        writer.WriteLine(text + " | " + line);
                    }
                }
            } catch (Exception) {
                Console.WriteLine("writing log failed.");
                string oldLog = AppendPath;
                // Only the first pass adds the underscore; the loop ends once no file exists at
                // the path or after 100 passes.
                for (int i = 0; File.Exists(AppendPath) && i < 100; i++) {
                    try {
                        // Drops the last four characters as the extension, so "a.txt" becomes
                        // "a_.txt" on the first pass.
                        AppendPath = AppendPath.Remove(AppendPath.Length - 4, 4);
                        if (i == 0) {
                            AppendPath += "_";
                        }
                        AppendPath += ".txt";
                    } catch (Exception) {
                        Console.WriteLine("failed while checking paths for new log.");
                    }
                }
                try {
                    using (FileStream stream2 = File.Create(AppendPath)) {
                        using (StreamWriter writer2 = new StreamWriter(stream2)) {
                            Console.WriteLine("wrote log to " + AppendPath);
                            writer2.WriteLine(text + " | " + line);
                            // Points the reader back to the log holding earlier entries.
                            writer2.WriteLine("Old Log Path was: " + oldLog);
                        }
                    }
                } catch (Exception) {
                    Console.WriteLine("failed while writing new log");
                }
            }
        }
    }
}
