/*
 * Checks the static log only through the files it leaves: each test points it at a.txt in a fresh
 * temporary folder, writes, and reads the files back. Each test sets the path first, because the
 * path is static state shared between tests. AssertEntry expects each entry to be a parseable
 * time, then " | ", then the text.
 */
using System;
using System.IO;
using DSShared;
using Xunit;

namespace DSShared.Tests {
    public class LogFileTests {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own empty folder.
        /// </summary>
        private readonly string folder = Directory.CreateTempSubdirectory().FullName;
        private string file => Path.Combine(folder, "a.txt");

        private static void AssertEntry(string entry, string line) {
            // An entry such as "<time> | one" splits into the time and the text; DateTime.Parse
            // throws if the first part is not a time.
            string[] parts = entry.Split(" | ");
            DateTime.Parse(parts[0]);
            Assert.Equal(line, parts[1]);
        }

        [Fact]
        public void SetLogFilePathKeepsContentOnlyWhenAppendingAndPutsTheLogInsideAFolder() {
            File.WriteAllText(file, "old\n");
            LogFile.SetLogFilePath(file, true);
            Assert.Equal("old\n", File.ReadAllText(file));
            // Without the append flag, the existing content is emptied.
            LogFile.SetLogFilePath(file);
            Assert.Equal("", File.ReadAllText(file));
            LogFile.SetLogFilePath(folder);
            Assert.True(File.Exists(Path.Combine(folder, "dsdecmp-log.txt")));
        }

        [Fact]
        public void WriteLineAddsTimedLinesInOrder() {
            LogFile.SetLogFilePath(file);
            LogFile.WriteLine("one");
            LogFile.WriteLine("two");
            string[] lines = File.ReadAllLines(file);
            Assert.Equal(2, lines.Length);
            AssertEntry(lines[0], "one");
            AssertEntry(lines[1], "two");
        }

        [Fact]
        public void WriteLineFallsBackToTheWorkingFolderWhenTheLogIsDeleted() {
            LogFile.SetLogFilePath(file);
            File.Delete(file);
            string working = Directory.GetCurrentDirectory();
            // Runs from the temporary folder so the fallback log is created there and can be read
            // below.
            Directory.SetCurrentDirectory(folder);
            try {
                LogFile.WriteLine("moved");
            } finally {
                Directory.SetCurrentDirectory(working);
            }
            AssertEntry(File.ReadAllLines(Path.Combine(folder, "dsdecmp-log.txt"))[0], "moved");
        }

        [Fact]
        public void WriteLineMovesToANewFileBesideALockedLog() {
            LogFile.SetLogFilePath(file);
            // FileShare.None blocks any other open of the log until this handle is disposed.
            using (File.Open(file, FileMode.Open, FileAccess.Read, FileShare.None)) {
                LogFile.WriteLine("locked");
            }
            LogFile.WriteLine("after");
            string[] lines = File.ReadAllLines(Path.Combine(folder, "a_.txt"));
            // Expects the locked entry, then a line naming the old path, then the later entry, all
            // in a_.txt.
            Assert.Equal(3, lines.Length);
            AssertEntry(lines[0], "locked");
            Assert.Equal("Old Log Path was: " + file, lines[1]);
            AssertEntry(lines[2], "after");
        }
    }
}
