using System.IO;

namespace NorleRio {
    /// <summary>
    /// File helpers used by MessLog.
    /// </summary>
    public static class myFile {
        public static bool Exists(string FileName) {
            return File.Exists(FileName);
        }
        public static void Delete(string FileName) {
            File.Delete(FileName);
        }
    }
}
