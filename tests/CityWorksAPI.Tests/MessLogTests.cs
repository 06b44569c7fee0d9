/*
 * Tests MessLog, a buffered log that can also be read as a list of its pending lines. Each test
 * gets its own temporary folder, which Dispose deletes, and reads back the file the log names
 * through GetDtFileName.
 */
using NorleRio;
using System;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace CityWorksAPI.Tests {
    public class MessLogTests : IDisposable {
        /// <summary>
        /// A new GUID for each test instance keeps one test from reading another test's file.
        /// </summary>
        private string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        // MessLog takes Windows-style names; under MONO_IOMAP=all a leading backslash keeps it as given.
        private MessLog NewLog() {
            return new MessLog(Path.Combine(folder, "Test.log").Replace('/', '\\'));
        }

        private string[] Written(MessLog log) {
            // Turns the backslashes back into slashes so File can open the path on a
            // slash-separated system.
            return File.ReadAllLines(log.GetDtFileName().Replace('\\', '/'));
        }

        public void Dispose() {
            if (Directory.Exists(folder)) { Directory.Delete(folder, true); }
        }

        [Fact]
        public void Flush_WritesVersionAndBufferedLines() {
            MessLog log = NewLog();
            log.Add("first");
            log.Flush("second {0}", 2);
            string[] lines = Written(log);
            // There are four lines because the version line and the " - Start Log" line come ahead
            // of the two lines added here.
            Assert.Equal(4, lines.Length);
            Assert.Contains("Version - ", lines[0]);
            Assert.EndsWith(" - Start Log", lines[1]);
            Assert.EndsWith(" - first", lines[2]);
            Assert.EndsWith(" - second 2", lines[3]);
            Assert.Empty(log);
        }

        [Fact]
        public void Add_ReachingMaxItems_WritesBufferAndReturns0() {
            MessLog log = NewLog();
            // With maxItems 3, the second Add already reaches the limit. So Add answers 0, the
            // buffer is empty, and " - two" is the fourth line written.
            log.maxItems = 3;
            Assert.Equal(1, log.Add("one"));
            Assert.Equal(0, log.Add("two"));
            Assert.Empty(log);
            Assert.EndsWith(" - two", Written(log)[3]);
        }

        [Fact]
        public void Add_FromManyThreads_WhileFlushing_LosesNoLine() {
            MessLog log = NewLog();
            log.maxItems = 7;
            // Eight threads add 2000 lines each, while maxItems 7 makes the buffer get written
            // many times during the run.
            Parallel.For(0, 8, t => { for (int i = 0; i < 2000; i++) { log.Add("line"); } });
            log.Flush();
            // 8 × 2000 = 16000 added lines, plus the version and start lines, gives 16002.
            Assert.Equal(2 + 8 * 2000, Written(log).Length);
        }

        [Fact]
        public void AddToLast_AppendsToLastLine() {
            MessLog log = NewLog();
            log.Add("one");
            log.AddToLast(" more");
            // AddToLast changes the last line in place instead of adding one, so Count stays 2 and
            // the joined text sits at index 1.
            Assert.Equal(2, log.Count);
            Assert.EndsWith(" - one more", (string)log[1]);
        }
    }
}
